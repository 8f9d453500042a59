/*
 * Tests the adventure map: how saved level results choose the current zone and which zone blockers
 * show, the prefabs loaded under the map, the timed blocker animations, base placement, and the
 * adventure data queries. Saved writes a player file. Map builds an inactive map with zones and
 * their blockers, then activates it and steps once so its start code runs. Blockers encodes each
 * zone's blocker as 1 when active and 0 when not.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
	/// <summary>A player saved with adventure levels 1 to completed done, two stars each.</summary>
	static void Saved(int completed)
	{
		MLPPlayerData player = new MLPPlayerData();
		for (int id = 1; id <= completed; id++)
		{
			player.LevelResults.Add(new MLPLevelResultData { LevelId = id, Stars = 2 });
		}
		// Stores the player as JSON in the save file before any manager is initialised.
		FileManager.SaveData(JsonUtility.ToJson(player));
	}

	/// <summary>The map as the scene holds it: zones with their blockers, started on the first frame.</summary>
	static MLPAdventureConfiguration Map(int zones, int chapter = 1, int initial = -1, string bubbles = "FillTextBubbles_Adventure1")
	{
		MLPLevelManager.Instance.Init();
		Singleton<MLPMapUIManager>.Instance.CurrentChapter = chapter;
		GameObject map = new GameObject("Map");
		// Kept inactive while zones are added, so the configuration finds all of them when the map
		// activates.
		map.SetActive(false);
		MLPAdventureConfiguration config = map.AddComponent<MLPAdventureConfiguration>();
		config.FillTextBubblesPrefab = bubbles;
		config.AnimatedElementsPrefab = "Animated_Adventure1";
		config.InitialAvaiableZones = initial;
		for (int i = 0; i < zones; i++)
		{
			GameObject zone = Child(map, "Zone" + i);
			zone.AddComponent<MLPAdventureZone>().Blocker = Child(zone, "Blocker");
		}
		map.SetActive(true);
		Host.Step();
		return config;
	}

	static string Blockers(MLPAdventureConfiguration config)
	{
		return string.Concat(config.AdventureZones.Select(zone => zone.Blocker.activeSelf ? "1" : "0"));
	}

	static void RunTo(float seconds)
	{
		Host.RunUntil(() => Time.time >= seconds);
	}

	[Fact]
	public void SavedPlayerOpensTheMapWithTheRightBlockersAndPrefabs()
	{
		Saved(7);
		MLPAdventureConfiguration config = Map(3);

		// Each zone holds 5 levels. Seven completed levels place the player in zone 1 (levels
		// 6–10), so only zone 2's blocker remains.
		Assert.Equal(new[] { 5, 5, 5 }, config.AdventureZones.Select(zone => zone.NumLevels));
		Assert.Equal(1, config.CurrentZone);
		Assert.Equal("001", Blockers(config));
		// The two prefabs load over several frames and arrive as children 3 and 4, after the three
		// zones.
		Assert.True(Host.RunUntil(() => config.transform.childCount == 5, 20));
		Assert.Equal(new[] { "FillTextBubbles_Adventure1(Clone)", "Animated_Adventure1(Clone)" }, Enumerable.Range(3, 2).Select(i => config.transform.GetChild(i).name));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AnEmptyPrefabNameIsSkippedAndTheNextPrefabStillLoads()
	{
		// An empty bubbles name loads nothing, so only the animated prefab follows the three
		// zones.
		MLPAdventureConfiguration config = Map(3, bubbles: "");

		Assert.True(Host.RunUntil(() => config.transform.childCount == 4, 20));
		Assert.Equal("Animated_Adventure1(Clone)", config.transform.GetChild(3).name);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// In chapter 1, nine done gives zone 1 and fifteen done moves past the last zone, to 3. In
	/// chapter 2, whose levels start at 16, seventeen done stays in zone 0. An initial value of 2
	/// opens two zones with nothing done, and no zones gives an empty string.
	/// </summary>
	[Theory]
	[InlineData(1, 0, 3, -1, 0, "011")]
	[InlineData(1, 9, 3, -1, 1, "001")]
	[InlineData(1, 15, 3, -1, 3, "000")]
	[InlineData(2, 17, 2, -1, 0, "01")]
	[InlineData(1, 0, 3, 2, 0, "001")]
	[InlineData(1, 4, 0, -1, 0, "")]
	public void CurrentZoneFollowsTheZonesLevelRanges(int chapter, int completed, int zones, int initial, int current, string blockers)
	{
		Saved(completed);
		MLPAdventureConfiguration config = Map(zones, chapter, initial);

		Assert.Equal(current, config.CurrentZone);
		Assert.Equal(blockers, Blockers(config));
	}

	[Fact]
	public void WhiteCloudsTriggerTheirAnimationThenHide()
	{
		GameObject zone = new GameObject("Zone");
		MLPAdventureZoneBlockerWhiteClouds clouds = zone.AddComponent<MLPAdventureZoneBlockerWhiteClouds>();
		clouds.Blocker = Child(zone, "Blocker");
		Animator animator = Child(clouds.Blocker, "Clouds").AddComponent<Animator>();
		// The trigger is expected at 2 s and the blocker is hidden one second later, at 3 s. The
		// zone without an animator child keeps its blocker.
		clouds.offsetToStartOutAnimation = 2;
		clouds.timeToDismiss = 1;
		MLPAdventureZoneBlockerWhiteClouds still = new GameObject("Still").AddComponent<MLPAdventureZoneBlockerWhiteClouds>();
		still.Blocker = Child(still.gameObject, "Blocker");

		clouds.UnlockZone();
		still.UnlockZone();
		RunTo(1.9f);
		Assert.Null(animator.LastTrigger);
		RunTo(2.1f);
		Assert.Equal("ACTION_TRIGGER_1", animator.LastTrigger);
		RunTo(2.9f);
		Assert.True(clouds.Blocker.activeSelf);
		RunTo(3.1f);
		Assert.False(clouds.Blocker.activeSelf);
		RunTo(6);
		Assert.True(still.Blocker.activeSelf);
	}

	[Fact]
	public void RainbowDashUnlocksOnItsSecondEnable()
	{
		GameObject zone = new GameObject("Zone");
		// Starting inactive makes the first SetActive(true) the first enable, which leaves the
		// extra blocker off.
		zone.SetActive(false);
		MLPAdventureZoneBlockerThrowRainbowDashAndClearWhiteClouds dash = zone.AddComponent<MLPAdventureZoneBlockerThrowRainbowDashAndClearWhiteClouds>();
		dash.Blocker = Child(zone, "Blocker");
		GameObject extra = Child(zone, "Extra");
		extra.SetActive(false);
		dash.blokersToActivate = new List<GameObject> { extra };
		dash.animatorsToPlay = new List<Animator> { extra.AddComponent<Animator>() };
		dash.offsetToStartOutAnimationList = 0.5f;
		dash.timeToDismissList = 1;
		zone.SetActive(true);
		RunTo(3);
		Assert.False(extra.activeSelf);

		// On the second enable the extra blocker shows. Its trigger comes 0.5 s later, near 3.5 s,
		// and it hides 1 s after that, near 4.5 s, while the main blocker stays.
		zone.SetActive(false);
		zone.SetActive(true);
		Assert.True(extra.activeSelf);
		RunTo(3.4f);
		Assert.Null(dash.animatorsToPlay[0].LastTrigger);
		RunTo(3.6f);
		Assert.Equal("ACTION_TRIGGER_1", dash.animatorsToPlay[0].LastTrigger);
		RunTo(4.4f);
		Assert.True(extra.activeSelf);
		RunTo(4.6f);
		Assert.False(extra.activeSelf);
		Assert.True(dash.Blocker.activeSelf);

		// A third enable leaves the extra blocker off.
		zone.SetActive(false);
		zone.SetActive(true);
		RunTo(8);
		Assert.False(extra.activeSelf);
	}

	[Fact]
	public void BasesTakeLevelIdsFromTheFirstLevelNumber()
	{
		MLPAdventureConfiguration config = new GameObject("Map").AddComponent<MLPAdventureConfiguration>();
		config.MapBasePrefab = Host.Prefab("Base").AddComponent<MLPMapBase>();
		config.BaseIconsPrefab = Host.Prefab("Icons").transform;
		for (int i = 0; i < 3; i++)
		{
			Host.Prefab("Icon" + i).transform.parent = config.BaseIconsPrefab;
		}
		// Three icon children give three bases, numbered 16, 17 and 18 from FirstLevelNumber, each
		// placed under its icon.
		config.FirstLevelNumber = 16;

		config.InitBases();

		MLPMapBase[] bases = config.GetComponentsInChildren<MLPMapBase>();
		Assert.Equal(new[] { 16, 17, 18 }, bases.Select(b => b.LevelId));
		Assert.Equal(new[] { "Icon0", "Icon1", "Icon2" }, bases.Select(b => b.transform.parent.name));
	}

	[Fact]
	public void AdventureDataAnswersLevelsStarsAndLockedLevels()
	{
		Saved(12);
		List<MLPLevelResultData> results = Singleton<MLPPlayerManager>.Instance.PlayerData.LevelResults;
		// Two extra results for level 3 and an endless result for level 16 test which results
		// count toward stars.
		results.Add(new MLPLevelResultData { LevelId = 3, Stars = 3 });
		results.Add(new MLPLevelResultData { LevelId = 3, Stars = 1 });
		results.Add(new MLPLevelResultData { LevelId = 16, Stars = 3, Mode = MLPGameMode.Infinite });
		List<MLPAdventureData> adventures = JsonUtility.FromJson<MLPLevelManager.MLPAdventuresData>(Resources.Load<TextAsset>("Levels/MLPAdventures").text).Adventures;
		// Reversing and then sorting shows that Sort orders adventures by Id.
		adventures.Reverse();
		adventures.Sort();
		MLPAdventureData first = adventures[0], second = adventures[1];

		Assert.Equal(new[] { 1, 2 }, adventures.Select(a => a.Id));
		// CompareTo(null) returns 1, so any adventure sorts after null.
		Assert.Equal(1, first.CompareTo(null));
		// Adventure 1 holds levels 1 to 15, and adventure 2 ends at 25.
		Assert.Equal(new[] { 15, 1, 15, 25 }, new[] { first.NumLevels(), first.GetFirstLevelIndex(), first.GetLastLevelIndex(), second.GetLastLevelIndex() });
		Assert.Equal(6, first.GetZone(1).Levels[0].Id);
		Assert.Null(first.GetZone(7));
		// Twelve levels at 2 stars, plus one more for level 3's best of 3, give 25 of 45 (15
		// levels × 3). Adventure 2 has 0 of 30 because the endless result is ignored.
		Assert.Equal(new[] { 25, 45, 0, 30 }, new[] { first.CurrentStars(), first.TotalStars(), second.CurrentStars(), second.TotalStars() });
		// With 12 levels done, level 13 is open and only 14 and 15 are locked.
		Assert.Equal(new[] { 14, 15 }, first.GetLockedLevels().Select(l => l.Id));
		Assert.Equal(Enumerable.Range(16, 10), second.GetLockedLevels().Select(l => l.Id));
	}
}
