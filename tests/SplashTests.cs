/*
 * Starts the splash scene through GameTest's Host and steps it until the active build index moves
 * off 0, then checks which scene follows: 2 on a first launch, and 1 once FIRST_PLAY_PREF is saved
 * and the age gate is passed. ServeConfig and NoConfigServer decide whether the remote config
 * loads. The age-gate and config popups are found with FindObjectOfType and answered by hand so
 * the launch can continue.
 */
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SplashTests : GameTest
{
	/// <summary>
	/// The splash is build index 0, so any other value means the launch has moved on.
	/// </summary>
	static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }

	static T Find<T>() where T : Object
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	[Fact]
	public void FirstLaunchStartsTheManagersAndLoadsLevelSelectAtLevelOne()
	{
		ServeConfig();
		SplashScene();

		Assert.True(Host.RunUntil(() => Scene != 0));

		// A first launch goes to scene 2 at level 1 and sets FIRST_PLAY_PREF to 1 for later
		// launches.
		Assert.Equal(2, Scene);
		Assert.Equal(1, MLPLevelManager.Instance.CurrentLevel);
		Assert.True(MLPUILegalAdvicePopUp.ShowAgeGate);
		Assert.NotNull(Singleton<MLPConfigManager>.Instance.AppConfig);
		Assert.NotNull(Singleton<MLPTweakManager>.Instance.TweakData);
		Assert.Equal(1, PlayerPrefs.GetInt(MLPSplashManager.FIRST_PLAY_PREF, -1));
		Assert.Contains("ActivateApp", Facebook.Unity.FB.Sent);
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(30, true)]
	[InlineData(8, false)]
	public void ReturningLaunchWaitsForTheAgeGateThenLoadsTheMap(int age, bool adult)
	{
		ServeConfig();
		// With FIRST_PLAY_PREF saved this is a returning launch, which waits on the age gate.
		PlayerPrefs.SetInt(MLPSplashManager.FIRST_PLAY_PREF, 1);
		SplashScene();

		Assert.True(Host.RunUntil(() => Find<MLPUILegalAdvicePopUp>() != null));
		// The condition never holds, so this only runs the host up to its limit of 60 to show the
		// splash stays in scene 0 while the popup is open.
		Host.RunUntil(() => false, 60);
		Assert.Equal(0, Scene);
		MLPUILegalAdvicePopUp popUp = Find<MLPUILegalAdvicePopUp>();
		Assert.Equal(MLPPopUpType.LegalAdvice, popUp.PopUpType);

		// Agree is reached by SendMessage with the age as its argument. The theory rows give an
		// adult, 30, and a child, 8.
		popUp.SendMessage("Agree", age);
		Assert.True(Host.RunUntil(() => Scene != 0));

		Assert.Equal(1, Scene);
		Assert.True(Singleton<MLPPlayerManager>.Instance.PlayerData.LegalAdviceAgreed);
		Assert.True(Singleton<MLPAgeGateManager>.Instance.IsShowed);
		// Only the adult run sends the AGE_GATE_COMPLETED event and requests a rewarded video ad.
		Assert.Equal(adult, Kochava.Sent.Exists(e => e.StartsWith("AGE_GATE_COMPLETED")));
		Assert.Equal(adult ? 1 : 0, RewardBasedVideoAd.Instance.Requests.Count);

		// After the reset, the saved agreement takes the next launch to scene 1 with no popup to
		// answer.
		Host.Reset();
		SplashScene();
		Assert.True(Host.RunUntil(() => Scene != 0));
		Assert.Equal(1, Scene);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SplashMatchesTheScreenAndTheLandscapeAgeGateOpensSideways()
	{
		ServeConfig();
		PlayerPrefs.SetInt(MLPSplashManager.FIRST_PLAY_PREF, 1);
		// A screen wider than it is tall counts as landscape for both the splash image and the
		// age-gate popup.
		Screen.width = 1920;
		Screen.height = 1080;
		MLPSplashManager splash = SplashScene();
		Assert.True(splash.splashLandscape.activeSelf);
		Assert.False(splash.splashPortrait.activeSelf);

		Assert.True(Host.RunUntil(() => Find<MLPUILegalAdvicePopUp>() != null));
		Assert.Equal(MLPPopUpType.LegalAdviceLandscape, Find<MLPUILegalAdvicePopUp>().PopUpType);

		Screen.width = 1080;
		Screen.height = 1920;
		// One step after the screen turns portrait the images swap, so the orientation is checked
		// while the splash runs, not only when it starts.
		Host.Step();
		Assert.True(splash.splashPortrait.activeSelf);
		Assert.False(splash.splashLandscape.activeSelf);
	}

	[Fact]
	public void WithoutTheConfigServerAReturningAdultReachesTheMap()
	{
		NoConfigServer();
		PlayerPrefs.SetInt(MLPSplashManager.FIRST_PLAY_PREF, 1);
		// The saved age of 30 lets the launch pass the age gate. Without the config server,
		// TweakSystem and TweakData stay null, but the ad request is still made.
		PlayerPrefs.SetInt(MLPAgeGateManager.PREF_AGE, 30);
		SplashScene();

		Assert.True(Host.RunUntil(() => Scene != 0));

		Assert.Equal(1, Scene);
		Assert.Equal(1, RewardBasedVideoAd.Instance.Requests.Count);
		Assert.Null(Singleton<MLPConfigManager>.Instance.TweakSystem);
		Assert.Null(Singleton<MLPTweakManager>.Instance.TweakData);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void NewerConfigVersionShowsTheUpdatePopupAndWaitsForIt()
	{
		string folder = Directory.CreateTempSubdirectory().FullName;
		// Copies the stub config into a temp folder with "1.4.2" replaced by "1.5.0", so the
		// served config is a newer version.
		string config = File.ReadAllText(Path.Combine(ConfigServerFolder(), "config_v2.json"));
		File.WriteAllText(Path.Combine(folder, "config_v2.json"), config.Replace("\"1.4.2\"", "\"1.5.0\""));
		ServeConfig(folder);
		SplashScene();

		Assert.True(Host.RunUntil(() => Find<MLPUIManager>() != null));
		MLPUIManager popUp = Find<MLPUIManager>();
		Assert.Equal(MLPPopUpType.ConfigLoaded, popUp.PopUpType);
		// While the ConfigLoaded popup is open, no MLPLevelManager exists and the splash stays in
		// scene 0.
		Host.RunUntil(() => false, 60);
		Assert.Null(Find<MLPLevelManager>());
		Assert.Equal(0, Scene);

		// No FIRST_PLAY_PREF is saved, so once the popup closes this proceeds as a first launch
		// and reaches scene 2.
		popUp.ClosePopUp();
		Assert.True(Host.RunUntil(() => Scene != 0));
		Assert.Equal(2, Scene);
	}

	/// <summary>
	/// CallerFilePath fills in this source file's path when compiling, so the stub folder is found
	/// next to the tests folder whatever the working directory.
	/// </summary>
	static string ConfigServerFolder([System.Runtime.CompilerServices.CallerFilePath] string file = "")
	{
		return Path.Combine(Path.GetDirectoryName(file), "..", "stubs", "ConfigServer");
	}
}
