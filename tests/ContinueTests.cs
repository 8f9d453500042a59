/*
 * Tests the continue offers on a lost level: which pack is offered, what each pack adds to the
 * board and costs, the daily free continue, and continues paid for by friends. Each test has its
 * own board, whose MovesLeft and TimeLeft the packs raise. LostLevel sets the coins and level, can
 * mark the free continue as used today, and then calls Init. Packs are consumed with
 * UseCurrentContinuePack, and the offer is read with GetCurrentContinuePack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class ContinueTests : GameTest
{
	readonly Match3BoardGameLogic board;
	static MLPPlayerManager Player { get { return Singleton<MLPPlayerManager>.Instance; } }

	public ContinueTests()
	{
		// GameTest's constructor runs before this one and resets the host, so the board survives
		// into the test.
		board = new GameObject("Board").AddComponent<Match3BoardGameLogic>();
	}

	/// <summary>The continues of a lost level, with the coins the player has, the free continue used today or not.</summary>
	static MLPContinueManager LostLevel(int level, float money, bool freeUsedToday, bool endless = false)
	{
		Player.PlayerData.Money = money;
		MLPLevelManager.Instance.SetLevel(level);
		MLPContinueManager continues = Singleton<MLPContinueManager>.Instance;
		if (freeUsedToday)
		{
			// Set before Init, so Init already sees the free continue as used.
			continues.SetLastFreeContinueTime(DateTime.Now);
		}
		continues.Init(endless, endless);
		return continues;
	}

	static string Current(MLPContinueManager continues)
	{
		return continues.GetCurrentContinuePack().StoreItemId;
	}

	[Fact]
	public void APackBoughtWithCoinsAddsItsMovesAndSecondsAndTheNextPackIsOffered()
	{
		MLPContinueManager continues = LostLevel(5, 100, true);
		List<string> applied = new List<string>();
		MLPContinueManager.OnContinuePackApplied += (manager, pack) => applied.Add(pack.StoreItemId);
		// With the free continue used today, the first paid pack is offered.
		Assert.Equal("CP_Moves_10", Current(continues));

		continues.UseCurrentContinuePack();

		// CP_Moves_10 adds 10 moves and 60 seconds and costs 90 of the 100 coins, leaving 10.
		Assert.Equal(new[] { 10, 60 }, new[] { board.MovesLeft, board.TimeLeft });
		Assert.Equal(10, Player.PlayerData.Money);
		Assert.Equal(new[] { "CP_Moves_10" }, applied);
		Assert.Equal(1, Singleton<MLPAnalyticsManager>.Instance.AnalyticsData.LevelData.Continues);
		Assert.Equal("CP_Booster_Pack", Current(continues));
		// Apply called directly adds 2 moves and 30 seconds on top of 10 and 60, giving 12 and 90.
		new MLPContinuePack { StoreItemId = "CP_Moves_10" }.Apply(2, 30);
		Assert.Equal(new[] { 12, 90 }, new[] { board.MovesLeft, board.TimeLeft });
	}

	[Fact]
	public void AFriendsPackFirstInTheListIsOfferedFirst()
	{
		MLPContinueManager continues = LostLevel(5, 0, true);
		// Inserting the friends pack at index 0 makes it the current pack, and CP_Moves_10 becomes
		// the next one.
		continues.ContinuePacks.Insert(0, new MLPContinuePack { StoreItemId = MLPContinuePack.FRIEND_CONTINUE_ID });

		Assert.Equal(MLPContinuePack.FRIEND_CONTINUE_ID, Current(continues));
		Assert.Equal("CP_Moves_10", continues.GetNextContinuePack().StoreItemId);
	}

	[Fact]
	public void TheFreeContinueTimeSavedInOneLanguageIsReadInAnother()
	{
		CultureInfo language = CultureInfo.CurrentCulture;
		try
		{
			// The time is saved under a German culture and read under US English after Host.Reset,
			// so it must be stored independently of culture. The free continue then counts as used
			// and CP_Moves_10 is offered.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Singleton<MLPContinueManager>.Instance.SetLastFreeContinueTime(DateTime.Now);
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			Host.Reset();

			Assert.Equal("CP_Moves_10", Current(LostLevel(5, 0, false)));
		}
		finally
		{
			CultureInfo.CurrentCulture = language;
		}
	}

	/// <summary>
	/// daysAgo of -1 leaves no free continue recorded. Midnight two days ago with a 6-hour gap, and
	/// yesterday with 24 hours, both allow the free pack. Yesterday with 48 hours does not. Today
	/// does not, even with a gap of 0, so the day must differ as well as the hours being met.
	/// </summary>
	[Theory]
	[InlineData(-1, 6, true)]
	[InlineData(2, 6, true)]
	[InlineData(1, 24, true)]
	[InlineData(1, 48, false)]
	[InlineData(0, 0, false)]
	public void TheFreePackIsOfferedFirstOnlyWhenTheDailyFreeContinueAllows(int daysAgo, double minHours, bool free)
	{
		MLPContinueManager continues = Singleton<MLPContinueManager>.Instance;
		if (daysAgo >= 0)
		{
			continues.SetLastFreeContinueTime(DateTime.Today.AddDays(-daysAgo));
		}
		continues.MinHoursBetweenFreeContinues = minHours;

		// LostLevel fetches the same singleton and calls Init again with the values set above.
		continues = LostLevel(5, 0, false);

		Assert.Equal(free ? "CP_Moves_Free" : "CP_Moves_10", Current(continues));
	}

	[Fact]
	public void TheFreeContinueIsUsedOnceADayAndTheLastPackPutsItsBoosterOnTheBoardAgainAndAgain()
	{
		// With nothing recorded, the first pack is the free one, adding 5 moves and 30 seconds at
		// no cost.
		MLPContinueManager continues = LostLevel(5, 400, false);

		continues.UseCurrentContinuePack();
		Assert.Equal(new[] { 5, 30 }, new[] { board.MovesLeft, board.TimeLeft });
		Assert.False(continues.DailyFreeContinue());
		continues.UseCurrentContinuePack();
		// After the free pack and CP_Moves_10, the booster pack comes next and stays the current
		// pack afterwards.
		Assert.Equal("CP_Booster_Pack", continues.GetNextContinuePack().StoreItemId);
		continues.UseCurrentContinuePack();
		continues.UseCurrentContinuePack();

		// Each booster pack adds 5 moves and no seconds and costs 120. Its bomb goes onto the
		// board, not into the player's inventory, which stays at 0.
		Assert.Equal(new[] { 5 + 10 + 5 + 5, 30 + 60 }, new[] { board.MovesLeft, board.TimeLeft });
		Assert.Equal(400 - 90 - 120 - 120, Player.PlayerData.Money);
		Assert.Equal(new[] { "PackItem_Booster_Bomb", "PackItem_Booster_Bomb" }, MLPGameBoostersManager.BoardBoosters.Select(b => b.Id));
		Assert.Equal(0, Player.GetItem("booster_bomb").Amount);
		Assert.Equal("CP_Booster_Pack", Current(continues));
		// After a reset, the free continue used today is remembered, so CP_Moves_10 is offered
		// first.
		Host.Reset();
		Assert.Equal("CP_Moves_10", Current(LostLevel(5, 0, false)));
	}

	[Fact]
	public void OtherPurchasesAndUnaffordablePacksChangeNothing()
	{
		MLPContinueManager continues = LostLevel(5, 60, true);

		// Buying an unrelated booster applies no pack. 60 coins cannot pay the 90 for CP_Moves_10,
		// so the use changes nothing.
		Singleton<MLPStoreManager>.Instance.BuyItem("Booster_Bomb_1");
		continues.UseCurrentContinuePack();

		Assert.Equal(new[] { 0, 0 }, new[] { board.MovesLeft, board.TimeLeft });
		Assert.Equal(0, continues.ContinueCount);
		Assert.Equal("CP_Moves_10", Current(continues));
	}

	[Fact]
	public void AFriendsContinueGivesAMovePerPickedFriendWhoIsNotOfferedAgain()
	{
		for (int i = 0; i < 7; i++)
		{
			FB.Friends.Add(new KeyValuePair<string, string>("f" + i, "Friend " + i));
		}
		// Seven Facebook friends with auto login stored. Init loads them over several frames.
		PlayerPrefs.SetInt(MLPSocialManager.PREF_AUTOLOGIN, 1);
		MLPSocialManager social = Singleton<MLPSocialManager>.Instance;
		social.Init();
		Assert.True(Host.RunUntil(() => social.GetFriends(MLPSocialNetwork.Facebook).Count == 7));
		MLPContinueManager continues = LostLevel(30, 0, true, true);
		continues.InitContinueFriends();
		Func<List<MLPSocialPlayer>, string> ids = friends => string.Join(",", friends.Select(f => f.Id));
		// Only the first five friends are offered in a session.
		Assert.Equal("f0,f1,f2,f3,f4", ids(continues.SessionAvaiablesFriends));

		for (int i = 0; i < 3; i++)
		{
			continues.UpdateFriendList(true);
		}
		continues.UpdateFriendList(false);
		continues.AddContinueFriend(continues.SessionAvaiablesFriends[4]);
		continues.AddContinueFriend(continues.SessionAvaiablesFriends[3]);
		continues.RemoveContinueFriend(continues.SessionAvaiablesFriends[3]);
		continues.ContinueCount = 2;
		continues.UseCurrentContinuePack();

		// The picks end with three moves, one per picked friend, and a continues event carrying 3.
		// ContinueCount goes back to 0.
		Assert.Equal(new[] { 3, 0 }, new[] { board.MovesLeft, board.TimeLeft });
		Assert.Equal(0, continues.ContinueCount);
		Assert.Contains(LocalyticsUnity.Localytics.Sent, e => e.Contains("Discord_Mode_Continues") && e.Contains("\"3\""));
		continues.ResetFriends();
		// ResetFriends drops the three friends who were used, f0, f1 and f4, and refills from the
		// rest. InitContinueFriends brings the first five back.
		Assert.Equal("f2,f3,f5,f6", ids(continues.SessionAvaiablesFriends));
		continues.InitContinueFriends();
		Assert.Equal("f0,f1,f2,f3,f4", ids(continues.SessionAvaiablesFriends));
	}
}
