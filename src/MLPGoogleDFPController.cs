/*
 * Controls Google DFP interstitial and rewarded-video ads and reports the install conversion on
 * Android. On load, adults who have seen the age gate get a start interstitial requested, and the
 * game-ad budget is read from SmartAds. HandleOnLoadingScreenFinishedAds then drives the flow.
 * Entering the game scene preloads a game interstitial. Returning to the resource loader shows the
 * start ad when coming from the landing scene, or the game ad when coming from the game scene.
 * Each show uses up a per-instance counter. Rewarded-video callbacks are passed on to
 * MLPVideoRewardManager, and after each reward or close the next video is requested.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;
using SimpleJSON;

/// <summary>
/// Clase que se encarga de manejar la trazabilidad de Google DFP.
/// </summary>
public class MLPGoogleDFPController : MLPAnalyticsController
{
	/// <summary>
	/// This flag belongs to each controller instance, so every instance registers its own handlers
	/// on the shared RewardBasedVideoAd, once per instance.
	/// </summary>
	public bool rewardBasedEventHandlersSet;

	private InterstitialAd interstitialStartApp;
	private InterstitialAd interstitialGame;

	/// <summary>
	/// The start interstitial is shown at most once for the life of this instance, because
	/// ShowInterstitialStart decrements this to 0.
	/// </summary>
	int interstitialShownStart = 1;
	/// <summary>
	/// This starts at 1 and is replaced by SmartAds.AdsPerSession in LoadData. Each game
	/// interstitial shown decrements it. Once it reaches 0, game ads are neither requested nor
	/// shown.
	/// </summary>
	int interstitialShownGame = 1;

	/// <summary>
	/// This is set by each request method and read by GetAdRequestWithExtraParameters, so it has to
	/// be assigned before the request is built.
	/// </summary>
	string versionTargeting = string.Empty;


	public MLPGoogleDFPController()
	{

	}

	#region Unity Methods
	protected override void Awake()
	{
		base.Awake();       
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion

	#region Protected Methods
	protected override void LoadData()
	{
        IsEnabled = true;
		MLPAgeGateManager ageGateManager = Singleton<MLPAgeGateManager>.Instance;

		// Primera carga si es mayor de edad.
		if (ageGateManager.GetIsAdult() && ageGateManager.IsShowed)
		{
			Debug.Log("[MLPGoogleDFPController] request interstitial start");

			try
			{
				// If SmartAds is null, this throws before RequestInterstitialStart runs. The catch
				// then logs the error and no start ad is requested.
				interstitialShownGame = Singleton<MLPConfigManager>.Instance.SmartAds.AdsPerSession;
				Debug.Log("[MLPGoogleDFPController] interstitialShownGame: " + interstitialShownGame);
				RequestInterstitialStart();
			}
			catch(Exception e)
			{
				Debug.Log("[MLPGoogleDFPController] erro: " + e);
				Debug.LogException(e);
			}
		}
    }

	public override void LoadRemoteData(JSONNode jsonData)
	{

	}

	/// <summary>
	/// The conversion is reported through JNI. The code gets the current activity's application
	/// context from UnityPlayer and passes it to the DoubleClick conversion reporter's static
	/// method. Like the ad request, it only runs for adults who have seen the age gate.
	/// </summary>
	public override void TrackInstall()
	{
        MLPAgeGateManager ageGateManager = Singleton<MLPAgeGateManager>.Instance;

        // Se trackea la install en Android
        if ( ageGateManager.GetIsAdult() && ageGateManager.IsShowed) 
		{
			Debug.Log("[MLPGoogleDFPController] tracking install");
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject context = jo.Call<AndroidJavaObject>("getApplicationContext");
			AndroidJavaClass pluginClass = new AndroidJavaClass("com.google.ads.conversiontracking.DoubleClickConversionReporter");
			pluginClass.CallStatic("reportWithConversionId", context, "YOUR_CONVERSION_ID", null, null, false);
		}
    }

	public override void TrackEvent(string eventName, params string[] eventParameters)
	{

	}

	public override void TrackEvent(string eventName, float eventValue, params string[] eventParameters)
	{
		
	}

	protected string GetEventString( string eventName, string[] eventParameters )
	{
		string result = eventName;
		
		if(eventName != null && eventParameters != null && eventParameters.Length > 0)
		{
			for( int i = 0; i < eventParameters.Length; ++i )
			{
				result += ":" + eventParameters[i];
			}
		}
		
		return result;
	}
	#endregion

	#region FLOW ADS
	/// <summary>
	/// Scene IDs are compared as ints. Any scene pair not listed here does nothing, and so does a
	/// missing SmartAds config or a non-adult player.
	/// </summary>
	public void HandleOnLoadingScreenFinishedAds(int currentScene, int previousScene)
	{
		if(Singleton<MLPConfigManager>.Instance.SmartAds != null)
		{
			if (Singleton<MLPAgeGateManager>.Instance.GetIsAdult())
			{
				if (currentScene == (int)Scenes.SCENE_RESOURCE_LOADER)
				{
					if(previousScene == (int) Scenes.SCENE_LANDING && Singleton<MLPConfigManager>.Instance.SmartAds.ActivatedStartAd)
					{
						ShowInterstitialStart();
					}
					else if (previousScene == (int)Scenes.SCENE_GAME && Singleton<MLPConfigManager>.Instance.SmartAds.ActivatedGameAd) 
					{
						ShowInterstitialGame();
					}
				}
				else if (currentScene == (int)Scenes.SCENE_GAME)
				{
					// The request is made only while budget remains, so an interstitial is not
					// loaded once the per-session count has been used up.
					if (Singleton<MLPConfigManager>.Instance.SmartAds.ActivatedGameAd && interstitialShownGame > 0) 
					{
						RequestInterstitialGame();
					}
				}
			}
		}
	}

	public void RequestInterstitialStart()
	{
		string unitId = string.Empty;
		versionTargeting = "1004002";

		// The screen diagonal is measured in inches: the pixel diagonal divided by dpi. For
		// example, 1080x1920 at 420 dpi gives about 2203 / 420 ≈ 5.2, which is under 7, so the
		// phone ad unit is used. If dpi is reported as 0, the division gives infinity and the
		// tablet unit is chosen.
		float screenDiagonal = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;

		if(screenDiagonal < 7)
		{
			if(Singleton<MLPConfigManager>.Instance.SmartAds != null)
			{
				unitId = Singleton<MLPConfigManager>.Instance.SmartAds.AdUnit_Phone_Start;
				versionTargeting = Singleton<MLPConfigManager>.Instance.SmartAds.Version_tag_android_phone;
			}
		}
		else
		{
			if(Singleton<MLPConfigManager>.Instance.SmartAds != null)
			{
				unitId = Singleton<MLPConfigManager>.Instance.SmartAds.AdUnit_Tablet_Start;
				versionTargeting = Singleton<MLPConfigManager>.Instance.SmartAds.Version_tag_android_tablet;
			}
		}

		if(Singleton<MLPConfigManager>.Instance.SmartAds != null)
		{
			if(Singleton<MLPConfigManager>.Instance.SmartAds.ActivatedStartAd)
			{
				Debug.Log("[MLPGoogleDFPController] Requesting starting ad");
				// Initialize an InterstitialAd.
				interstitialStartApp = new InterstitialAd(unitId);
				// Create an ad request with extra parameters.
				AdRequest request = GetAdRequestWithExtraParameters();

				if(request!=null)
				{
					// Load the interstitial with the request.
					interstitialStartApp.LoadAd(request);
				}
				else
				{
					Debug.Log ("[MLPGoogleDFPController] El requestStart es null");
				}
			}
			else
			{
				Debug.Log ("[MLPGoogleDFPController] SmartAds: " + Singleton<MLPConfigManager>.Instance.SmartAds);
				Debug.Log ("[MLPGoogleDFPController] SmartAds ActivatedStartAd: " + Singleton<MLPConfigManager>.Instance.SmartAds.ActivatedStartAd);
			}
		}
	}

	public void RequestInterstitialGame()
	{
		string unitId = string.Empty;
		versionTargeting = "1004002";

		float screenDiagonal = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
		
		if(screenDiagonal < 7)
		{
			if(Singleton<MLPConfigManager>.Instance.SmartAds != null)
			{
				unitId = Singleton<MLPConfigManager>.Instance.SmartAds.AdUnit_Phone_Game;
				versionTargeting = Singleton<MLPConfigManager>.Instance.SmartAds.Version_tag_android_phone;
			}
		}
		else
		{
			if(Singleton<MLPConfigManager>.Instance.SmartAds != null)
			{
				unitId = Singleton<MLPConfigManager>.Instance.SmartAds.AdUnit_Tablet_Game;
				versionTargeting = Singleton<MLPConfigManager>.Instance.SmartAds.Version_tag_android_tablet;
			}
		}

		if(Singleton<MLPConfigManager>.Instance.SmartAds != null)
		{
			if(Singleton<MLPConfigManager>.Instance.SmartAds.ActivatedGameAd)
			{
				Debug.Log("[MLPGoogleDFPController] Requesting interstitial ad");
				// Release the previous one, then initialize an InterstitialAd.
				if(interstitialGame != null)
				{
					interstitialGame.Destroy();
				}
				interstitialGame = new InterstitialAd(unitId);
				// Create an ad request with extra parameters.
				AdRequest request = GetAdRequestWithExtraParameters();

				if(request!=null)
				{
					// Load the interstitial with the request.
					interstitialGame.LoadAd(request);
				}
				else
				{
					Debug.Log ("[MLPGoogleDFPController] El requestGame es null");
				}
			}
			else
			{
				Debug.Log ("[MLPGoogleDFPController] SmartAds: " + Singleton<MLPConfigManager>.Instance.SmartAds);
				Debug.Log ("[MLPGoogleDFPController] SmartAds ActivatedGameAd: " + Singleton<MLPConfigManager>.Instance.SmartAds.ActivatedGameAd);
			}
		}
	}


	public void ShowInterstitialGame()
	{
		// Besides the loaded ad and the remaining budget, MLPSmartAdManager must also allow
		// interstitials. If any of these checks fails, the budget is left untouched.
		if (Singleton<MLPSmartAdManager>.Instance.MustShowInterstitials() && interstitialGame != null && interstitialGame.IsLoaded() && interstitialShownGame>0)
		{
			interstitialGame.Show();
			interstitialShownGame--;
		}
	}

	public void ShowInterstitialStart()
	{
		// Unlike the game ad, this check does not ask MLPSmartAdManager, and it does not check the
		// player's age. HandleOnLoadingScreenFinishedAds does the age check before calling it.
		if (interstitialStartApp != null && interstitialStartApp.IsLoaded() && interstitialShownStart>0)
		{
			Debug.Log("[MLPGoogleDFPController] showIntersitial");
			interstitialStartApp.Show();
			interstitialShownStart--;
		}
	}

	/// <summary>
	/// Targeting extras are taken from the current player state when the request is built. For
	/// example, over13 becomes "1" for an adult and "0" otherwise. The version value is whatever
	/// the last request method stored.
	/// </summary>
	protected AdRequest GetAdRequestWithExtraParameters()
	{
		AdRequest.Builder requestBuilder = new AdRequest.Builder();
		requestBuilder.AddExtra("version", versionTargeting);
		requestBuilder.AddExtra("level", Singleton<MLPPlayerManager>.Instance.GetLastCompletedLevelId().ToString());
		requestBuilder.AddExtra("lang", Singleton<MLPPlayerManager>.Instance.GetCurrentSystemLanguage().ToString());
		int over13 = Singleton<MLPAgeGateManager>.Instance.GetIsAdult() ? 1 : 0;
		requestBuilder.AddExtra("over13", over13.ToString());
		requestBuilder.AddExtra("Purchases", Singleton<MLPPlayerManager>.Instance.PurchasesCounter.ToString());

		return requestBuilder.Build();
	}
	#endregion

	#region REWARD BASED VIDEO
	/// <summary>
	/// SmartAds is dereferenced with no null check, so it must be loaded before this runs. This
	/// request carries no targeting extras.
	/// </summary>
	public void RequestRewardBasedVideo()
	{
		Debug.Log("[MLPGoogleDFPController] Request");

		string unitId = Singleton<MLPConfigManager>.Instance.SmartAds.AdUnit_VideoReward;

		RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;
		AdRequest request = new AdRequest.Builder().Build();
		rewardBasedVideo.LoadAd(request, unitId);

		// RewardBasedVideoAd is a singleton, so handlers should only be registered once.
		if (!rewardBasedEventHandlersSet)
		{
			rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
			rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
			rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
			rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
			rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
			rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
			rewardBasedEventHandlersSet = true;
		}
	}
	
	public void ShowRewardVideo()
	{
		RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;
		Debug.Log("[MLPGoogleDFPController] ShowRewardBaseVideo");
		if(rewardBasedVideo.IsLoaded())
		{
			Debug.Log("[MLPGoogleDFPController] ShowRewardBaseVideo with loaded video");
			rewardBasedVideo.Show();
		}
	}
	
	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		string type = args.Type;
		double amount = args.Amount;
		
		Debug.Log("[MLPGoogleDFPController] HandleRewardBasedVideoRewarded: " + type);

		Singleton<MLPVideoRewardManager>.Instance.RaiseOnRewardBasedVideoRewarded(type, amount);

		// Requesting again right after a reward preloads the next video, so ShowRewardVideo has
		// something ready to show.
		RequestRewardBasedVideo();
	}

	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
		Debug.Log("[MLPGoogleDFPController] HandleRewardBasedVideoLoaded");

        Singleton<MLPVideoRewardManager>.Instance.RaiseOnRewardBasedVideoLoaded();
	}
	
	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		string message = args.Message;
		
		Debug.Log("[MLPGoogleDFPController] HandleRewardBasedVideoFailedToLoad: " + message);

        Singleton<MLPVideoRewardManager>.Instance.RaiseOnRewardBasedVideoFailedToLoad(message);
    }
	
	public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
		Debug.Log("HandleRewardBasedVideoOpened: " + args);
		
		Debug.Log("[MLPGoogleDFPController] HandleRewardBasedVideoOpened");

        Singleton<MLPVideoRewardManager>.Instance.RaiseOnRewardBasedVideoOpened();
    }
	
	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
        Singleton<MLPVideoRewardManager>.Instance.RaiseOnRewardBasedVideoClosed();
		
		Debug.Log("[MLPGoogleDFPController] HandleRewardBasedVideoClosed");
		
		// The closed handler also requests a new video, so a video that was closed without a
		// reward still gets replaced.
		RequestRewardBasedVideo();
	}
	
	public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{
		Debug.Log("[MLPGoogleDFPController] HandleRewardBasedVideoStarted: ");

        Singleton<MLPVideoRewardManager>.Instance.RaiseOnRewardBasedVideoStarted();
    }
	
	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
        Debug.Log("[MLPGoogleDFPController] HandleRewardBasedVideoLeftApplication: ");

		Singleton<MLPVideoRewardManager>.Instance.RaiseOnRewardBasedVideoLeftApplication();
    }
	#endregion
}
