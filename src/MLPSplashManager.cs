/*
 * Runs the splash screen: it shows the splash that matches the screen orientation, starts the
 * game's managers one by one, waits for social login to settle and then moves to the first scene.
 * Start calls Init, which either loads the server configuration first or goes straight to
 * InitManagers. After a config load, work resumes through HandleOnConfigLoaded or through a
 * dismissed config pop-up. InitManagersExtraCoroutine ends by polling CheckLoadFinished until a
 * social handler sets SocialLoadDone or the check limit is reached. OnSplashLoadFinished then
 * picks the first-play flow, the age gate pop-up or the map scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MLPSplashManager : MonoBehaviour 
{
	public const float TIME_BETWEEN_CHECKS = 1.0f; //checks every 1 second till max checks reached
	public const int MAX_CHECKS = 20; //20 seconds in total
	public const string FIRST_PLAY_PREF = "first_play_pref";

	public bool enableServerConfig = true;

	/// <summary>
	/// The social handlers below set this once login has finished or failed, and CheckLoadFinished
	/// polls it.
	/// </summary>
	private bool SocialLoadDone;
	private int CurrentChecks;

	public GameObject splashPortrait;
	public GameObject splashLandscape;

	public GameObject KochabaPrefab;

	protected static DateTime startTime;
	/// <summary>
	/// TimeLog is the only code here that assigns this, so each log shows the time since the
	/// previous TimeLog call.
	/// </summary>
	protected static DateTime lastTime;

	public void Init()
	{
		Singleton<MLPGameTimeManager>.Instance.Init ();

		SocialLoadDone = false;
		CurrentChecks = 0;

		LoadData ();

		LoadRemoteData ();

		PlayerPrefs.DeleteKey ("completed_level_pref");

		// The handler is subscribed before LoadConfig starts, so it is already in place when the
		// loaded event arrives.
		if (enableServerConfig) {
			MLPConfigManager.OnConfigLoaded += HandleOnConfigLoaded;
			StartCoroutine (LoadConfig ());
		} else {
			StartCoroutine(InitManagers());
		}
	}

	void HandleOnConfigLoaded (MLPConfigManager obj)
	{
		// Unsubscribing first keeps a later config load from starting InitManagers again. When
		// ShowUpdateDialog returns true, nothing starts here, and HandleOnPopUpDismissed starts
		// InitManagers once a ConfigLoaded pop-up is dismissed.
		MLPConfigManager.OnConfigLoaded -= HandleOnConfigLoaded;
		if (!Singleton<MLPConfigManager>.Instance.ShowUpdateDialog()) {
			StartCoroutine (InitManagers ());
		}
	}

	private static DateTime GetTime () {
		return DateTime.Now;
	}

	#region MonoBehaviour Methods
	void Awake()
	{
		LoadSplash (Singleton<GM3OrientationManager>.Instance.CurrentOrientation);
		BindEvents ();
	}

	void Start () {
		// FIRST_PLAY_PREF reads -1 until the first-play path of LoadNextScene stores 1, so this
		// marks a first launch.
		int playFirstTime = PlayerPrefs.GetInt (FIRST_PLAY_PREF, -1);
		if (playFirstTime < 0) {
			MLPAnalyticsManager.FlowTracker.FirstStartFlow ("Splash");
		}
		Init ();
	}

	void OnDestroy()
	{
		UnBindEvents ();
	}
	#endregion

	public static void TimeLog (string message)
	{
		DateTime now = GetTime ();
		double ellapsedTime = (now - lastTime).TotalMilliseconds;
		
		Debug.LogWarning ( message + " ( " + ellapsedTime + " ms )" );

		lastTime = now;
	}

	protected void BindEvents()
	{
		// Event distribution
		MLPPopUpManager.OnPopUpDismissed += HandleOnPopUpDismissed;
		MLPSocialManager.OnNetworkInitialized += HandleOnNetworkInitialized;
		MLPSocialManager.OnLoginFailed += HandleOnLoginFailed;
		MLPSocialManager.OnFriendsRetrieved += HandleOnFriendsRetrieved;
		MLPSocialManager.OnGetFriendsFailed += HandleOnGetFriendsFailed;		
		if (Singleton<GM3OrientationManager>.Instance != null) {
						Singleton<GM3OrientationManager>.Instance.OnOrientationChanged += HandlOnOrientationChanged;
				}
	}
	
	protected void UnBindEvents()
	{
		// Event distribution
		MLPPopUpManager.OnPopUpDismissed -= HandleOnPopUpDismissed;
		MLPSocialManager.OnNetworkInitialized -= HandleOnNetworkInitialized;
		MLPSocialManager.OnLoginFailed -= HandleOnLoginFailed;
		MLPSocialManager.OnFriendsRetrieved -= HandleOnFriendsRetrieved;
		MLPSocialManager.OnGetFriendsFailed -= HandleOnGetFriendsFailed;
		if (Singleton<GM3OrientationManager>.Instance != null) {
						Singleton<GM3OrientationManager>.Instance.OnOrientationChanged -= HandlOnOrientationChanged;
				}

	}

	public void LoadSplash (GM3ScreenOrientation orientation)
	{
		Debug.Log ("[MLPPlashManager]orientation = " + orientation);
		// Every orientation other than Landscape shows the portrait splash.
		if (orientation == GM3ScreenOrientation.Landscape) {
			Debug.Log ("[MLPPlashManager] 1 orientation ");
			splashLandscape.SetActive(true);
			splashPortrait.SetActive(false);
		} else
		{
			Debug.Log ("[MLPPlashManager] 2 orientation ");
			splashLandscape.SetActive(false);
			splashPortrait.SetActive(true);
		}
	}

	protected void LoadData()
	{
		
	}
	
	protected void LoadRemoteData()
	{
		
	}

	protected IEnumerator InitManagers()
	{
		// Each WaitForEndOfFrame spreads the manager setups over separate frames.
		yield return null;
		yield return new WaitForEndOfFrame();

		Singleton<MLPLegalAdviceManager>.Instance.IsLinkShowed = false;

		Singleton<MLPOrientationLockChecker>.Instance.Init();

		// Navigation Manager
		Singleton<MLPNavigationManager>.Instance.Init();
		yield return new WaitForEndOfFrame();

		// Tweak Manager
		string tweakData = null;
		if (Singleton<MLPConfigManager>.Instance.TweakSystem != null) {
			tweakData = Singleton<MLPConfigManager>.Instance.TweakSystem.TweakData;
		}

		string mapRewardData = null;
		if (Singleton<MLPConfigManager>.Instance.MapReward != null) {
			mapRewardData = Singleton<MLPConfigManager>.Instance.MapReward.RewardData;
		}

		Singleton<MLPTweakManager>.Instance.Init(tweakData, mapRewardData);
		yield return new WaitForEndOfFrame();

		// Level Manager
		MLPLevelManager.Instance.Init();
		yield return new WaitForEndOfFrame();

		// Player Manager
		Singleton<MLPPlayerManager>.Instance.Init();
		yield return new WaitForEndOfFrame();

		// The two coroutines run side by side. Only the extra one leads to CheckLoadFinished,
		// while the social one just starts login, whose results arrive through the social
		// handlers.
		StartCoroutine(InitManagersExtraCoroutine());

		StartCoroutine(InitSocialManagerCoroutine());

		yield return null;
	}

	protected IEnumerator InitManagersExtraCoroutine()
	{
		//Store
		Singleton<MLPStoreManager>.Instance.Init(true);
		yield return new WaitForEndOfFrame();
		
		// Lives Manager
		Singleton<MLPLivesManager>.Instance.Init();
		yield return new WaitForEndOfFrame();

		// Daily Rewards Manager
		Singleton<MLPDailyRewardManager>.Instance.Init();
		yield return new WaitForEndOfFrame();

		// Languaje Manager
		SmartLocalization.LanguageManager man = SmartLocalization.LanguageManager.Instance;
		yield return new WaitForEndOfFrame();

		// Notifications Manager
		Singleton<MLPNotificationManager>.Instance.Init();
		yield return new WaitForEndOfFrame();
		
		// Age Gate
		Singleton<MLPAgeGateManager>.Instance.Init ();
		yield return new WaitForEndOfFrame();

		// Achievement manager
		Singleton<MLPAchievementManager>.Instance.Init ();
		yield return new WaitForEndOfFrame();

		// Analytics Manager
		Singleton<MLPAnalyticsManager>.Instance.Init();
		yield return new WaitForEndOfFrame();

		// Store verification of recharge purchases
		Singleton<MLPInAppVerification>.Instance.VerifyPendingPurchases();
		yield return new WaitForEndOfFrame();

		// Daily Challenge init
		Singleton<MLPDailyChallengeManager>.Instance.Init();

		CheckLoadFinished ();
	}

	protected IEnumerator InitSocialManagerCoroutine()
	{
		Singleton<MLPSocialManager>.Instance.Init();
		yield return new WaitForEndOfFrame();
	}

	#region Server Side configuration loader
	protected IEnumerator LoadConfig()
	{
		Singleton<MLPConfigManager>.Instance.Init();
		// Waits for the config manager's ParseJson coroutine to finish before this coroutine ends.
		yield return StartCoroutine(Singleton<MLPConfigManager>.Instance.ParseJson("http://config.example/config_v2.json"));
		yield return null;
	}
	#endregion

	protected void LoadNextScene()
	{
		int playFirstTime = PlayerPrefs.GetInt (FIRST_PLAY_PREF, -1);
		if (playFirstTime < 0) {
			MLPAnalyticsManager.FlowTracker.FirstStartFlow ("EndFirstStartFlow");
			// On a first play the game starts at level 1 on the level select screen and stores the
			// flag, so later launches take the map path.
			MLPLevelManager.Instance.SetLevel(1);
			Singleton<MLPLoadingManager>.Instance.SwitchScene((int)Scenes.SCENE_LEVEL_SELECT, false);
			PlayerPrefs.SetInt (FIRST_PLAY_PREF, 1);
		} else {

			// Load reward video
			Singleton<MLPVideoRewardManager>.Instance.LoadRewardVideo();

			// Maintain old functionality
			Singleton<MLPLoadingManager>.Instance.SwitchScene((int)Scenes.SCENE_MAP, false);
		}
	}

	protected void LoadKochaba()
	{
		// Unity appends "(Clone)" to instantiated objects, so the instance is renamed to the
		// prefab name. That lets this lookup find it and keeps a second controller from being
		// created.
		if(GameObject.Find(KochabaPrefab.name) == null)
		{
			GameObject KochavaController = Instantiate(KochabaPrefab);
			KochavaController.name = KochabaPrefab.name;
			Debug.Log("[Kochava] Initialized");
			(Singleton<MLPAnalyticsManager>.Instance.GetController(MLPAnalyticsControllerType.Kochava) as MLPKochavaController).TrackAgeGateComplete(Singleton<MLPAgeGateManager>.Instance.IsAdult);
			(Singleton<MLPAnalyticsManager>.Instance.GetController(MLPAnalyticsControllerType.Facebook) as MLPFacebookAnalyticsController).TrackAgeGateComplete(Singleton<MLPAgeGateManager>.Instance.IsAdult);
		}
	}

	protected void CheckLoadFinished()
	{
		// The counter rises before the test, so with MAX_CHECKS 20 and TIME_BETWEEN_CHECKS 1 there
		// are at most 20 calls, the last about 19 seconds after the first. Invoke names the method
		// by string, so renaming it stops the polling.
		CurrentChecks ++;

		if (SocialLoadDone || CurrentChecks >= MAX_CHECKS) {
			OnSplashLoadFinished();
		} else {
			Invoke("CheckLoadFinished", TIME_BETWEEN_CHECKS);
		}
	}

	private void OnSplashLoadFinished(){
		int playFirstTime = PlayerPrefs.GetInt (FIRST_PLAY_PREF, -1);
		if (playFirstTime < 0) {
			// Show age gate
			MLPUILegalAdvicePopUp.ShowAgeGate = true;
			MLPAnalyticsManager.FlowTracker.FirstStartFlow ("Privacy_Policy");
			MLPAnalyticsManager.LevelTracker.StartApp();
			LoadNextScene();
		} else {
			// If the age gate has not been shown, the legal advice pop-up opens instead of a scene
			// change. HandleOnPopUpDismissed later calls LoadNextScene once the player has agreed
			// and the first submission is done.
			if(!Singleton<MLPAgeGateManager>.Instance.IsShowed)
			{
				MLPUILegalAdvicePopUp.ShowAgeGate = true;
				MLPUIManager.ShowCorrectPopUp(MLPPopUpType.LegalAdvice, MLPPopUpType.LegalAdviceLandscape, true);
			}
			else
			{
				LoadNextScene();
			}
			// The default is 1, so the first launch after the first play stores 2.
			int timesEntered = PlayerPrefs.GetInt("TIMES_ENTERED", 1);
			timesEntered++;
			PlayerPrefs.SetInt("TIMES_ENTERED", timesEntered);
			
			Dictionary<string, string> events = new Dictionary<string, string>();
			events.Add("times_entered", PlayerPrefs.GetInt("TIMES_ENTERED").ToString());
			(Singleton<MLPAnalyticsManager>.Instance.GetController(MLPAnalyticsControllerType.Localytics) as MLPLocalyticsController).TrackEvent("Start_app", events);
		}
	}

	#region Handlers
	protected void HandlOnOrientationChanged(GM3ScreenOrientation newOrientation)
	{
		LoadSplash (newOrientation);
	}
	
	protected void HandleOnPopUpDismissed(MLPUIManager uiManager)
	{
		if(uiManager != null && uiManager.PopUpType == MLPPopUpType.ConfigLoaded && enableServerConfig)
		{
			StartCoroutine(InitManagers());
		}

		// Age gate tracking and the scene change happen only when the player has agreed to the
		// legal advice and one of the two legal advice pop-ups was closed.
		if(Singleton<MLPPlayerManager>.Instance.PlayerData.LegalAdviceAgreed && uiManager != null) {
			if(uiManager.PopUpType == MLPPopUpType.LegalAdvice || uiManager.PopUpType == MLPPopUpType.LegalAdviceLandscape) {
				if(Singleton<MLPAgeGateManager>.Instance.IsAdult) {
					(Singleton<MLPAnalyticsManager>.Instance.GetController(MLPAnalyticsControllerType.Kochava) as MLPKochavaController).TrackAgeGateComplete(Singleton<MLPAgeGateManager>.Instance.IsAdult);
				}
				
				if(Singleton<MLPAgeGateManager>.Instance.IsFirstSubmitted) {
					LoadNextScene();
				}
			}
		}
	}
	#endregion

	#region Social Sync Handlers
	protected void HandleOnNetworkInitialized(MLPSocialNetwork network)
	{
		bool pref_autologin = PlayerPrefs.GetInt("pref_autologin", 0) == 1;
		// With Facebook autologin on, initialisation alone does not end the wait; the later
		// friends or failure callbacks set the flag.
		if(network != MLPSocialNetwork.Facebook || !pref_autologin)
		{
			SocialLoadDone = true;
		}
	}

	protected void HandleOnLoginFailed(MLPSocialNetwork network, string error)
	{
		SocialLoadDone = true;
	}

	protected void HandleOnFriendsRetrieved(MLPSocialNetwork network, List<MLPSocialPlayer> friends)
	{
		SocialLoadDone = true;
		Singleton<MLPSocialManager>.Instance.SyncPlayer(network);
	}

	protected void HandleOnGetFriendsFailed(MLPSocialNetwork network, string error)
	{
		SocialLoadDone = true;
	}
	#endregion
}
