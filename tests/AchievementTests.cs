/*
 * Drives the achievement manager through the map elements, triggers and game events that feed it,
 * then checks what reaches the Social stub and the Localytics event log. Started builds the
 * manager and can sign it in. Tap creates a named map element and fires its mouse-down handler.
 * Every test begins from the state GameTest resets, so progress, scores and shown screens start
 * empty and sign-in is allowed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AchievementTests : GameTest
{
	/// <summary>
	/// Init comes before Login. When logged is true, one Host.Step runs so the sign-in answer,
	/// which the Social stub defers to the next frame, has arrived before the manager is returned.
	/// </summary>
	static MLPAchievementManager Started(bool logged)
	{
		MLPAchievementManager manager = Singleton<MLPAchievementManager>.Instance;
		manager.Init();
		if (logged)
		{
			manager.Login();
			Host.Step();
		}
		return manager;
	}

	/// <summary>
	/// Only the name differs between taps, so the name alone decides which achievement, if any,
	/// counts the tap.
	/// </summary>
	static void Tap(string name)
	{
		new GameObject(name).AddComponent<MLPMapInteractableElement>().SendMessage("OnMouseDown");
	}

	/// <summary>
	/// Counts the Localytics events whose text starts with the achievement-unlocked event name,
	/// which is the number of unlocks the analytics side recorded.
	/// </summary>
	static int Unlocks()
	{
		return LocalyticsUnity.Localytics.Sent.FindAll(e => e.StartsWith(MLPAnalyticsManager.EVENT_ACHIEVEMENT_UNLOCKED)).Count;
	}

	[Fact]
	public void TriggerEnteredTheSetsTimesUnlocksAndReportsWhileLogged()
	{
		// Auto login is stored as enabled before the splash runs, so reaching the next scene also
		// leaves the manager signed in, as the following assert expects.
		ServeConfig();
		PlayerPrefs.SetInt(MLPAchievementManager.PREF_AUTO_LOGIN, (int)AutoLoginState.Enabled);
		SplashScene();
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().buildIndex != 0));
		Assert.True(Singleton<MLPAchievementManager>.Instance.IsLogged);
		GameObject trigger = new GameObject("Map_ScrollTrigger");
		trigger.AddComponent<MLPAchievementTrigger>();
		Collider2D other = new GameObject("Player").AddComponent<Collider2D>();

		trigger.SendMessage("OnTriggerEnter2D", other);
		trigger.SendMessage("OnTriggerEnter2D", other);
		// Two entries report nothing. The third reports the achievement, so this trigger's
		// achievement needs three entries.
		Assert.Empty(Social.Progress);
		trigger.SendMessage("OnTriggerEnter2D", other);

		// 100 is the full progress reported for an unlocked achievement, and the unlock also
		// appears among the Localytics events under the same id.
		Assert.Equal(100, Social.Progress["CgkIplaceholderEAIQAQ"]);
		Assert.Contains(LocalyticsUnity.Localytics.Sent, e => e.Contains("CgkIplaceholderEAIQAQ"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RecolectCountsEachNameOnceClonesIncludedOnCopies()
	{
		MLPAchievementManager manager = Started(true);
		GameObject balloon = new GameObject("Map_Balloon");
		balloon.AddComponent<MLPMapInteractableElement>();

		// Instantiate names the copies with a (Clone) suffix. Progress of 2 after three balloon
		// taps and one butterfly shows that the copies and the original count as a single name.
		Object.Instantiate(balloon).SendMessage("OnMouseDown");
		Object.Instantiate(balloon).SendMessage("OnMouseDown");
		balloon.SendMessage("OnMouseDown");
		Tap("Map_Butterfly");
		Assert.Equal(2, manager.GetAchievement("map_collector").Current_Progress);
		Assert.Empty(Social.Progress);
		Tap("Map_Flower");

		// Names are kept without the clone suffix and in tap order. The third distinct name
		// completes the collector, which is reported at 100.
		Assert.Equal(new[] { "Map_Balloon", "Map_Butterfly", "Map_Flower" }, manager.GetAchievement("map_collector").Current_GameObjectsNames);
		Assert.Equal(100, Social.Progress["CgkIplaceholderEAIQAg"]);
		// The achievement at index 1 of the set is left at 0 by these taps.
		Assert.Equal(0, manager.Set.achievements[1].Current_Progress);
	}

	/// <summary>
	/// Without the cart, the hat, wand and fireworks give progress 3 and a report. Tapping the cart
	/// after the hat, even as a clone, leaves progress at 1 and nothing reported.
	/// </summary>
	[Theory]
	[InlineData(false, 3)]
	[InlineData(true, 1)]
	public void TouchingTheCartBlocksLittleMagician(bool cart, int progress)
	{
		MLPAchievementManager manager = Started(true);

		Tap("Map_FX_TrixieHat");
		if (cart)
		{
			Tap("Map_FX_TrixieCart(Clone)");
		}
		Tap("Map_FX_TrixieWand");
		Tap("Map_FX_TrixieFireworks");

		Assert.Equal(progress, manager.GetAchievement("little_magician").Current_Progress);
		Assert.Equal(!cart, Social.Progress.ContainsKey("CgkIplaceholderEAIQAw"));
	}

	[Fact]
	public void FailedAutoLoginStoresDisabledAndUnlocksGoUnreported()
	{
		// Sign-in is refused before Init, so the stored auto-login attempt fails.
		Social.SignInAllowed = false;
		PlayerPrefs.SetInt(MLPAchievementManager.PREF_AUTO_LOGIN, (int)AutoLoginState.Enabled);
		MLPAchievementManager manager = Started(false);
		for (int i = 0; i < 3; i++)
		{
			// Each destroyed scroll trigger counts once, so three give progress 3 while signed
			// out.
			Object.Destroy(new GameObject("Map_ScrollTrigger").AddComponent<MLPMapInteractableElementGeneric>().gameObject);
		}
		Assert.Equal(3, manager.GetAchievement("scroll_reader").Current_Progress);
		// The failed auto-login answer arrives with this step, and the manager then stores
		// Disabled.
		Host.Step();
		Assert.Equal(AutoLoginState.Disabled, manager.AutoLogin);
		Assert.False(manager.IsLogged);

		Social.SignInAllowed = true;
		manager.Login();
		Host.Step();
		// After signing in, one more scroll tap leaves progress at 3 with no report and no unlock
		// event. The unlock reached while signed out therefore stays unreported.
		Tap("Map_ScrollTrigger");

		Assert.True(manager.IsLogged);
		Assert.Equal(3, manager.GetAchievement("scroll_reader").Current_Progress);
		Assert.Empty(Social.Progress);
		Assert.Equal(0, Unlocks());
	}

	[Fact]
	public void LoginAndLogoutStoreAutoLoginAndRaiseTheUserEvent()
	{
		MLPAchievementManager manager = Started(false);
		List<bool> logged = new List<bool>();
		MLPAchievementManager.OnUserLogged += logged.Add;
		// With no stored pref the state starts as Undefined. Login stores Enabled and Logout
		// stores Disabled, and the handler sees true and then false.
		Assert.Equal(AutoLoginState.Undefined, manager.AutoLogin);
		Assert.False(manager.IsLogged);

		manager.Login();
		Host.Step();
		Assert.Equal(AutoLoginState.Enabled, manager.AutoLogin);
		Assert.True(manager.IsLogged);

		manager.Logout();
		Assert.Equal(AutoLoginState.Disabled, manager.AutoLogin);
		Assert.False(manager.IsLogged);
		Assert.Equal(new[] { true, false }, logged);
	}

	[Fact]
	public void WonLevelAndEndlessRunReportTheirTotalsAndThePlatformUiOpensWhenLogged()
	{
		Singleton<MLPPlayerManager>.Instance.Init();
		List<MLPLevelResultData> results = Singleton<MLPPlayerManager>.Instance.PlayerData.LevelResults;
		// Only one score per adventure level enters the reported total, here 1500 + 2000 = 3500.
		// The endless-mode result of 700 is left out of it.
		results.Add(new MLPLevelResultData { LevelId = 1, Score = 1000 });
		results.Add(new MLPLevelResultData { LevelId = 1, Score = 1500 });
		results.Add(new MLPLevelResultData { LevelId = 2, Score = 2000 });
		results.Add(new MLPLevelResultData { LevelId = 9, Score = 700, Mode = MLPGameMode.Infinite });
		MLPAchievementManager manager = Started(false);

		// While signed out, both the win report and the achievements screen do nothing.
		Match3BoardGameLogic.RaiseOnWinFinished();
		manager.ShowAchievements();
		Assert.Empty(Social.Scores);
		Assert.Empty(Social.Shown);

		manager.Login();
		Host.Step();
		Match3BoardGameLogic.RaiseOnWinFinished();
		Assert.Equal(3500, Social.Scores["CgkIplaceholderEAIQBA"]);
		MLPInfiniteModeManager.RaiseOnInfiniteModeFinished();
		// The endless finish reports its 700 to the same board. The stub keeps one score per
		// board, so the 3500 is replaced.
		Assert.Equal(700, Social.Scores["CgkIplaceholderEAIQBA"]);
		manager.ShowAchievements();
		manager.ShowLeaderboards();
		Assert.Equal(new[] { "achievements", "leaderboards" }, Social.Shown);
		// GetName answers by platform id, so the internal key map_collector gives an empty string.
		Assert.Equal("Map Collector", manager.GetName("CgkIplaceholderEAIQAg"));
		Assert.Equal(string.Empty, manager.GetName("map_collector"));
	}

	[Fact]
	public void AchievementsDisabledByConfigMakeNoControllerButStillCount()
	{
		// Achievements are switched off in the config before Init. Even with auto login stored,
		// the manager is not active and never signs in, yet local progress still counts.
		Singleton<MLPConfigManager>.Instance.AppConfig = new MLPAppConfig { AchievementsEnabled = false };
		PlayerPrefs.SetInt(MLPAchievementManager.PREF_AUTO_LOGIN, (int)AutoLoginState.Enabled);
		MLPAchievementManager manager = Started(true);

		Tap("Map_Balloon");
		Tap("Map_Butterfly");
		Tap("Map_Flower");

		Assert.False(manager.IsActive);
		Assert.False(manager.IsLogged);
		Assert.Equal(3, manager.GetAchievement("map_collector").Current_Progress);
		Assert.Empty(Social.Progress);
	}

	[Fact]
	public void ScrollBurnsReportsAndIsGoneTwoSecondsLater()
	{
		MLPAchievementManager manager = Started(false);
		GameObject scroll = new GameObject("Map_ScrollTrigger");
		// Built inactive so its fields are set before it wakes, the way a scene would hold them.
		scroll.SetActive(false);
		MLPMapScrollPhysicTrigger trigger = scroll.AddComponent<MLPMapScrollPhysicTrigger>();
		trigger.scrollSprite = Child(scroll, "Sprite").AddComponent<SpriteRenderer>();
		trigger.particlesBurn = Child(scroll, "Burn");
		trigger.particlesBurn.SetActive(false);
		trigger.particlesBurn.transform.localScale = new Vector3(2, 4, 6);
		scroll.SetActive(true);
		GameObject burn = trigger.particlesBurn;

		scroll.SendMessage("OnTriggerEnter2D", new GameObject("Player").AddComponent<Collider2D>());

		Assert.Equal(1, manager.GetAchievement("scroll_reader").Current_Progress);
		Assert.Contains("Actionable_Interaction {\"element\":\"Map_ScrollTrigger\",\"action\":\"\"}", LocalyticsUnity.Localytics.Sent);
		Assert.False(trigger.scrollSprite.enabled);
		Assert.True(burn.activeSelf);
		// The expected 1, 2, 3 is half of the 2, 4, 6 set above, and the burn effect is expected
		// to be detached from the scroll.
		Assert.Equal(new Vector3(1, 2, 3), burn.transform.localScale);
		Assert.Null(burn.transform.parent);
		// Both objects still exist after 58 stepped frames and are gone after 3 more. The == null
		// checks rely on Unity's overloaded equality for destroyed objects.
		Host.RunUntil(() => false, 58);
		Assert.True(scroll != null && burn != null);
		Host.RunUntil(() => false, 3);
		Assert.True(scroll == null && burn == null);
		Assert.Empty(Host.Exceptions);
	}
}
