/*
 * Drives the rate-app manager, the endless-mode level pool in MLPGameModeController and the player
 * manager's save file through GameTest's Host. Each test checks what lasts across a restart: the
 * rate prompt's try count and rated flag, the pool's draws, and the player data that FileManager
 * writes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rate-app prompt, the endless-mode level pool and the player data file.</summary>
public class PlayerJobsTests : GameTest
{
	/// <summary>
	/// Each call builds a new component on a new GameObject, so any count carried from one call to
	/// the next is kept outside the component.
	/// </summary>
	static MLPRateAppManager StartRateApp()
	{
		return new GameObject("RateApp").AddComponent<MLPRateAppManager>();
	}

	[Fact]
	public void RateAppShowsAtTheMinimumLevelThenEveryFewTriesAcrossRestarts()
	{
		MLPRateAppManager rateApp = StartRateApp();
		// Level 5 is below the minimum and 8 shows. Asking again for 8, or for 9 straight after,
		// does not show.
		Assert.False(rateApp.MustShowOnLevel(5));
		Assert.True(rateApp.MustShowOnLevel(8));
		Assert.False(rateApp.MustShowOnLevel(8));
		Assert.False(rateApp.MustShowOnLevel(9));

		Object.Destroy(rateApp.gameObject);
		rateApp = StartRateApp();
		// Trace of the try count: 8 shows, 9 declines, restart, 9 declines, then 9 shows. The
		// tries counted before the restart carry over, and the prompt returns on the third try
		// after it last showed.
		Assert.False(rateApp.MustShowOnLevel(9));
		Assert.True(rateApp.MustShowOnLevel(9));

		bool replied = false;
		rateApp.OnUserRepliedToConversation += () => replied = true;
		// The handler added above must be raised by this call.
		rateApp.userRepliedToConversation("thanks");
		Assert.True(replied);
	}

	[Fact]
	public void RateAppNeverShowsOnceRatedEvenAfterARestart()
	{
		StartRateApp().SetAppRated();
		// The manager built after the reset asks with no earlier prompt, so the rated flag must
		// come back from saved data.
		Host.Reset();

		MLPRateAppManager rateApp = StartRateApp();
		Assert.False(rateApp.MustShowOnLevel(8));
		// Five further tries is more than the three-try gap seen in the first test, yet none of
		// them shows.
		for (int i = 0; i < 5; i++)
		{
			Assert.False(rateApp.MustShowOnLevel(9 + i));
		}
	}

	[Fact]
	public void EndlessPoolAnswersEachLevelFromNineOnceWithItsAdventureAndTheDiscordBoss()
	{
		MLPLevelManager.Instance.Init();
		MLPGameModeController pool = Singleton<MLPGameModeController>.Instance;
		pool.InitLevelsForGameMode(MLPGameMode.Infinite);

		int level, adventure;
		// Asking the infinite pool for an Adventure level answers -1.
		pool.GetNewLevel(MLPGameMode.Adventure, out level, out adventure);
		Assert.Equal(-1, level);

		var answered = new HashSet<int>();
		// The loop draws TotalLevels - 9 times, once per pool level, so a failing HashSet.Add
		// means a level came back twice.
		for (int i = 9; i < MLPLevelManager.Instance.TotalLevels; i++)
		{
			pool.GetNewLevel(MLPGameMode.Infinite, out level, out adventure);
			Assert.InRange(level, 9, MLPLevelManager.Instance.TotalLevels - 1);
			Assert.True(answered.Add(level));
			// Levels 9 to 15 belong to adventure 1 and later ones to adventure 2. Every pooled
			// level uses the boss_discord boss.
			Assert.Equal(level <= 15 ? 1 : 2, adventure);
			Assert.Equal("boss_discord", MLPLevelManager.Instance.GetLevelInfo(level).Boss_ID);
		}
		// Once every level has been drawn, the pool is empty and both outputs are -1.
		pool.GetNewLevel(MLPGameMode.Infinite, out level, out adventure);
		Assert.Equal(-1, level);
		Assert.Equal(-1, adventure);

		// ResetLevelsPlayed refills AvaiableLevels with all TotalLevels - 9 levels.
		pool.ResetLevelsPlayed();
		Assert.Equal(MLPLevelManager.Instance.TotalLevels - 9, pool.AvaiableLevels.Count);
	}

	[Fact]
	public void PlayerDataIsSavedToTheFileAndLoadedOnTheNextStart()
	{
		MLPPlayerManager player = Singleton<MLPPlayerManager>.Instance;
		player.Init();
		Assert.Equal(0, player.PlayerData.Money);
		player.AddMoney(250, true);
		player.PlayerData.Settings.MusicEnabled = false;
		player.PlayerData.LevelResults.Add(new MLPLevelResultData { LevelId = 1, Score = 1500, Stars = 2 });
		player.AddItem(new MLPItemData { Id = "booster_bomb", Amount = 2 });
		player.UnlockPowerUps();

		// The player is fetched again after the reset, so each value below has to be read back
		// from the saved file by Init.
		Host.Reset();
		player = Singleton<MLPPlayerManager>.Instance;
		player.Init();
		Assert.Equal(250, player.PlayerData.Money);
		Assert.False(player.PlayerData.Settings.MusicEnabled);
		// The only result added had LevelId 1, so that is the last completed level.
		Assert.Equal(1, player.GetLastCompletedLevelId());
		Assert.Equal(2, player.GetItem("booster_bomb").Amount);
		Assert.True(player.HasPowerUpsUnlocked());

		// With the save removed, the next Init falls back to the empty defaults.
		FileManager.RemoveData();
		player.Init();
		Assert.Equal(0, player.PlayerData.Money);
	}

	[Fact]
	public void FileKeepsItsRecordsWhateverWasWrittenBefore()
	{
		// Nothing saved reads back as an empty string. A short record written after a
		// 500-character one must not keep the longer one's tail, and null reads back as null.
		Assert.Equal(string.Empty, FileManager.LoadData());
		FileManager.SaveData(new string('x', 500));
		FileManager.SaveData("short");
		Assert.Equal("short", FileManager.LoadData());
		FileManager.SaveData(null);
		Assert.Null(FileManager.LoadData());
	}
}
