using System.Collections.Generic;
using System.Globalization;
using Analytics;
using Facebook.Unity;
using GoogleMobileAds.Api;
using LocalyticsUnity;
using UnityEngine;
using Xunit;

public class AnalyticsTests : GameTest
{
	/// <summary>The shipped config loaded as the splash loads it, and the age given at the gate.</summary>
	static MLPSmartAdsConfig Config(int age)
	{
		ServeConfig();
		MLPConfigManager config = Singleton<MLPConfigManager>.Instance;
		// ParseJson runs as a coroutine, so the host is stepped until AppConfig is set or 300
		// frames pass. ServeConfig has pointed http_proxy at the local server that answers this
		// address.
		config.StartCoroutine(config.ParseJson("http://config.example/config_v2.json"));
		Host.RunUntil(() => config.AppConfig != null, 300);
		// The age is stored before the age gate's Init, so Init finds it already given.
		PlayerPrefs.SetInt(MLPAgeGateManager.PREF_AGE, age);
		Singleton<MLPAgeGateManager>.Instance.Init();
		return config.SmartAds;
	}

	static T Controller<T>(MLPAnalyticsControllerType type) where T : class
	{
		// The as cast gives null when the controller is missing or of another type.
		return Singleton<MLPAnalyticsManager>.Instance.GetController(type) as T;
	}

	[Theory]
	[InlineData(1080, 1920, "/6499/example/interstitial_phone_start")]
	[InlineData(2048, 2732, "/6499/example/interstitial_tablet_start")]
	public void InitStartsTheControllersAndRequestsTheStartAdByScreenSize(int width, int height, string unit)
	{
		// Setting the Android tablet version tag makes the request extras show which tag was
		// chosen. Wide screens carry it, and a width of 1080 carries the default version value.
		Config(20).Version_tag_android_tablet = "tablet";
		// Logging flags are cleared first, so the assert below proves that Init turned them back
		// on.
		FlurryAndroid.LogEnabled = FlurryIOS.DebugLogEnabled = false;
		Screen.width = width;
		Screen.height = height;
		Singleton<MLPAnalyticsManager>.Instance.Init();
		Singleton<MLPSocialManager>.Instance.Init();
		Host.Step();

		Assert.True(MonoSingleton<Flurry>.Instance.SessionStarted && FlurryAndroid.LogEnabled && FlurryIOS.DebugLogEnabled);
		Assert.Equal("YOUR_FLURRY_ANDROID_API_KEY", MonoSingleton<Flurry>.Instance.AndroidApiKey);
		Assert.Contains("ActivateApp", FB.Sent);
		// Exactly one interstitial is created at start. Its unit is picked by screen size: phone
		// for 1080×1920 and tablet for 2048×2732.
		InterstitialAd ad = Assert.Single(InterstitialAd.Created);
		Assert.Equal(unit, ad.AdUnitId);
		Assert.Equal(width > 1080 ? "tablet" : "1004002", ad.Request.Extras["version"]);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SceneSwitchesShowTheStartAdOnceAndGameAdsUpToTheSessionCap()
	{
		// With a cap of two ads per session plus the start ad, three round trips between scenes 4
		// and 1 produce three interstitials, each shown once.
		Config(20).AdsPerSession = 2;
		// The purchase count appears as the Purchases extra in the request checked below.
		Singleton<MLPPlayerManager>.Instance.PurchasesCounter = 4;
		Singleton<MLPAnalyticsManager>.Instance.Init();
		MLPLoadingManager loading = Singleton<MLPLoadingManager>.Instance;
		Host.Step();
		for (int i = 0; i < 3; i++)
		{
			loading.SwitchScene(4, false);
			Host.Step();
			loading.SwitchScene(1, false);
		}

		Assert.Equal(new[] { 1, 1, 1 }, InterstitialAd.Created.ConvertAll(ad => ad.Shows));
		Assert.Equal("/6499/example/interstitial_phone_game", InterstitialAd.Created[2].AdUnitId);
		// string.Join prints each KeyValuePair as [key, value]. over13 is 1 for the age of 20.
		Assert.Equal("[version, 1004002] [level, 0] [lang, English] [over13, 1] [Purchases, 4]", string.Join(" ", InterstitialAd.Created[2].Request.Extras));
	}

	[Fact]
	public void AChildGetsNoAdsVideosOrEvents()
	{
		Config(8);
		Singleton<MLPAnalyticsManager>.Instance.Init();
		Singleton<MLPVideoRewardManager>.Instance.LoadRewardVideo();
		Singleton<MLPLoadingManager>.Instance.SwitchScene(4, false);
		Controller<MLPKochavaController>(MLPAnalyticsControllerType.Kochava).TrackAgeGateComplete(true);
		Controller<MLPFacebookAnalyticsController>(MLPAnalyticsControllerType.Facebook).TrackTutorialComplete();
		Host.Step();

		Assert.Empty(InterstitialAd.Created);
		Assert.Empty(RewardBasedVideoAd.Instance.Requests);
		Assert.Empty(Kochava.Sent);
		// Facebook may still receive its ActivateApp call, but no other event.
		Assert.All(FB.Sent, e => Assert.StartsWith("ActivateApp", e));
	}

	[Fact]
	public void AnAdultsEventsCarryTheAgeAndThePrice()
	{
		Config(20);
		Singleton<MLPStoreManager>.Instance.Init(true);
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Under the German culture 1.49 would print as 1,49, so the expected dot shows the price
		// is formatted without the current culture. The culture is restored before the next event.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Controller<MLPKochavaController>(MLPAnalyticsControllerType.Kochava).TrackBuyEvent("Coins_Pack_01_a", null);
		Controller<MLPFacebookAnalyticsController>(MLPAnalyticsControllerType.Facebook).TrackBuyEvent("Coins_Pack_01_a", null);
		CultureInfo.CurrentCulture = culture;
		Controller<MLPKochavaController>(MLPAnalyticsControllerType.Kochava).TrackAgeGateComplete(false);

		// Kochava events carry the user's age as a string, and the price given for Coins_Pack_01_a
		// is 1.49.
		Assert.Equal(new[] { "IAP_SUCCESS {\"sum\":\"1.49\",\"user_age\":\"20\"}", "AGE_GATE_COMPLETED {\"is_underage\":\"False\",\"user_age\":\"20\"}" }, Kochava.Sent);
		Assert.StartsWith("LogPurchase {\"amount\":1.49,", Assert.Single(FB.Sent));
	}

	[Fact]
	public void TutorialAndEngagementAreSentOncePerInstallByWhicheverServiceIsFirst()
	{
		Config(20);
		MLPKochavaController kochava = Controller<MLPKochavaController>(MLPAnalyticsControllerType.Kochava);
		MLPFacebookAnalyticsController facebook = Controller<MLPFacebookAnalyticsController>(MLPAnalyticsControllerType.Facebook);
		// Kochava sends the tutorial first, so Facebook's later call sends nothing. Facebook sends
		// engagement first, so the repeat calls from both services send nothing.
		kochava.TrackTutorialComplete();
		facebook.TrackTutorialComplete();
		facebook.TrackPlayerEngaged();
		kochava.TrackPlayerEngaged();
		facebook.TrackPlayerEngaged();

		Assert.Equal(new[] { "TUTORIAL_COMPLETE {\"user_age\":\"20\"}" }, Kochava.Sent);
		Assert.Equal("PLAYER_ENGAGED {\"valueToSum\":1,\"parameters\":{\"user_age\":\"20\"}}", Assert.Single(FB.Sent));
	}

	[Fact]
	public void TrackersReachLocalyticsAndTheTrackedDataFillsIn()
	{
		MLPAnalyticsManager manager = Singleton<MLPAnalyticsManager>.Instance;
		// These static trackers write directly to the Localytics log, in call order, as the first
		// assert lists.
		MLPAnalyticsManager.FlowTracker.FirstStartFlow("Splash");
		MLPAnalyticsManager.LevelTracker.StartApp();
		MLPAnalyticsManager.StoreTracker.TrackBuyLocalytics("Lives_1", MLPAnalyticsManager.StoreTracker.PurchaseState.Failed);
		MLPAnalyticsManager.DiscordModeTracker.ContinuesUsed(2);
		Singleton<MLPStoreManager>.Instance.Init(true);
		MLPStoreItemData item = Singleton<MLPStoreManager>.Instance.GetItem("Lives_1");
		manager.StartStoreItemTrack(item, true, MLPAnalyticsData.MLPStoreAnalyticsData.StoreSource.Live);
		// TrackScore and TrackContinue fill the level data and add nothing to the log. Two
		// continue calls give 2.
		manager.TrackScore(500);
		manager.TrackContinue(null);
		manager.TrackContinue(null);
		MLPAnalyticsData.MLPNextLevelAnalyticsData next = new MLPAnalyticsData.MLPNextLevelAnalyticsData();
		next.UpdateTimesEntered();

		Assert.Equal(new[] { "First_Start_Flow {\"step\":\"Splash\"}", "Start_app {\"times_entered\":\"1\"}", "Store_Purchase {\"item_id\":\"Lives_1\",\"state\":\"Failed\",\"is_virtual\":\"False\"}", "Discord_Mode_Continues {\"continues_used\":\"2\"}" }, Localytics.Sent);
		Assert.Equal(new[] { item }, manager.AnalyticsData.StoreData.StoreItemInfo);
		Assert.True(manager.AnalyticsData.StoreData.IsContinuable);
		Assert.Equal(MLPAnalyticsData.MLPStoreAnalyticsData.StoreSource.Live, manager.AnalyticsData.StoreData.StoreSourceTrack);
		Assert.Equal(500, manager.AnalyticsData.LevelData.Score);
		Assert.Equal(2, manager.AnalyticsData.LevelData.Continues);
		// The next-level data is round-tripped through JSON to check that TimesEntered survives as
		// 1.
		Assert.Equal(1, MLPAnalyticsData.MLPNextLevelAnalyticsData.FromJson(SimpleJSON.JSON.Parse(next.ToJson())).TimesEntered);
	}

	[Fact]
	public void AnAdultsRewardVideoRewardsRestoresSoundAndCountsForTheSession()
	{
		Config(20);
		// Music is off in the settings. After the video, effects are expected back on while music
		// stays off.
		Singleton<MLPPlayerManager>.Instance.PlayerData.Settings.MusicEnabled = false;
		MLPVideoRewardManager videos = Singleton<MLPVideoRewardManager>.Instance;
		SoundManager sound = Singleton<SoundManager>.Instance;
		List<string> raised = new List<string>();
		// The opened handler records both sound flags, so "opened FalseFalse" shows that effects
		// and music are muted while the video plays.
		MLPVideoRewardManager.OnRewardBasedVideoOpened += () => raised.Add("opened " + sound.SoundEffectsEnabled + sound.MusicEnabled);
		MLPVideoRewardManager.OnRewardBasedVideoStarted += () => raised.Add("started");
		MLPVideoRewardManager.OnRewardBasedVideoRewarded += (type, amount) => raised.Add("rewarded " + amount);
		MLPVideoRewardManager.OnRewardBasedVideoClosed += () => raised.Add("closed");
		videos.LoadRewardVideo();
		Host.Step();
		videos.PlayRewardVideo();

		Assert.Equal(new[] { "opened FalseFalse", "started", "rewarded 1", "closed" }, raised);
		Assert.True(sound.SoundEffectsEnabled);
		Assert.False(sound.MusicEnabled);
		Assert.Equal(1, videos.adsShowedInSession);
		// Three reward requests have been made by the end, counting the first load.
		Assert.Equal(3, RewardBasedVideoAd.Instance.Requests.Count);
	}

	[Theory]
	[InlineData(1, true, false, false)]
	[InlineData(2, false, true, false)]
	[InlineData(-1, true, true, true)]
	public void VideosAreOfferedAsTheFlagsAndTheSessionLimitAllow(int perSession, bool continues, bool reward, bool continueReward)
	{
		MLPSmartAdsConfig ads = Config(20);
		// VideosPerSession of 1 is used up by the single play, 2 leaves one more, and -1 places no
		// limit. The continue video is offered only when EnableVideoContinue is on and a video is
		// still allowed.
		ads.VideosPerSession = perSession;
		ads.EnableVideoContinue = continues;
		MLPVideoRewardManager videos = Singleton<MLPVideoRewardManager>.Instance;
		videos.LoadRewardVideo();
		Host.Step();
		videos.PlayRewardVideo();
		// Right after playing, no video is ready. The answer after the next step depends on the
		// session limit.
		Assert.False(videos.IsVideoRewardAvaiable());
		Host.Step();

		Assert.Equal(reward, videos.IsVideoRewardAvaiable());
		Assert.Equal(continueReward, videos.IsVideoRewardContinueAvaiable());
	}

	[Fact]
	public void LeavingChildModeRequestsAVideo()
	{
		Config(8);
		Assert.NotNull(Singleton<MLPVideoRewardManager>.Instance);
		// Submitting an adult age after child mode leads to exactly one reward video request.
		Singleton<MLPAgeGateManager>.Instance.SubmitAge(20);

		Assert.Single(RewardBasedVideoAd.Instance.Requests);
	}

	[Fact]
	public void AVideoWithoutAnAdUnitFailsToLoad()
	{
		// With no ad unit the load fails: the failure handler receives a message and no video
		// becomes available.
		Config(20).AdUnit_VideoReward = null;
		string failure = null;
		MLPVideoRewardManager.OnRewardBasedVideoFailedToLoad += message => failure = message;

		Singleton<MLPVideoRewardManager>.Instance.LoadRewardVideo();
		Host.Step();

		Assert.NotNull(failure);
		Assert.False(Singleton<MLPVideoRewardManager>.Instance.IsVideoRewardAvaiable());
	}
}
