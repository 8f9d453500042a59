/*
 * Drives MLPScoreManager only through the static events it listens to: match rules, combo tiles,
 * power-ups and tile removal, each raised here with tiles built by the helpers. Level picks the
 * level whose star thresholds apply and the game mode, Tiles makes plain coloured tiles, and Combo
 * puts a tile count into a combo tile's AffectedTiles. In these asserts the points depend only on
 * the tile count: 1 or 2 tiles give 80, 3 give 200, 4 give 360 and 5 give 560. Results are read
 * from CurrentScore, CurrentStars, the raised events and the analytics level score.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScoreTests : GameTest
{
	/// <summary>
	/// The level manager is initialised and set before the score manager is fetched, and a new
	/// MLPGameConfig is given the requested mode.
	/// </summary>
	static MLPScoreManager Level(int level, MLPGameMode mode = MLPGameMode.Adventure)
	{
		MLPLevelManager.Instance.Init();
		MLPLevelManager.Instance.SetLevel(level);
		new GameObject("Game").AddComponent<MLPGameConfig>().GameMode = mode;
		return Singleton<MLPScoreManager>.Instance;
	}

	static List<DefaultTile> Tiles(int count)
	{
		List<DefaultTile> tiles = new List<DefaultTile>();
		for (int i = 0; i < count; i++)
		{
			DefaultTile tile = new GameObject("Tile").AddComponent<DefaultTile>();
			// Colours cycle through enum values 1 to 6 and never 0. Index 1 gets value 2, which
			// the first test expects to be Blue.
			tile.TileColor = (TileColorType)(i % 6 + 1);
			tiles.Add(tile);
		}
		return tiles;
	}

	static T Combo<T>(int count) where T : DefaultTile
	{
		T tile = new GameObject("Combo").AddComponent<T>();
		// Combos are scored by how many tiles they reached, so the count given here sets the
		// points.
		tile.AffectedTiles = Tiles(count);
		return tile;
	}

	[Fact]
	public void MatchOfFourOnTheBoardScores360AndTheLevelsStar()
	{
		MLPScoreManager score = Level(2);
		// Starting from 900, the 360 from the match brings the total to 1260, which passes level
		// 2's first star.
		score.AddScore(900);
		float added = 0;
		List<MLPScoreTileData> collected = null;
		MLPScoreManager.OnScoreUpdatedWithTiles += (points, tiles) => { added = points; collected = tiles; };
		List<DefaultTile> match = Tiles(4);
		// Marking one tile a Bomb checks that each tile's type is carried into the
		// MLPScoreTileData handed to listeners.
		match[0].TileType = TileType.Bomb;

		MatchRuleBase.RaiseOnMatchRuleRaised(new MatchRuleBase(), match);

		Assert.Equal(360, added);
		Assert.Equal(1260, score.CurrentScore);
		Assert.Equal(1, score.CurrentStars);
		Assert.Equal(4, collected.Count);
		Assert.Equal(TileType.Bomb, collected[0].TileType);
		Assert.Equal(TileColorType.Blue, collected[1].TileColor);
		// The analytics level score follows the running total, not only the last match.
		Assert.Equal(1260, Singleton<MLPAnalyticsManager>.Instance.AnalyticsData.LevelData.Score);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// A count of 0 scores nothing, yet OnScoreUpdated is still raised once, with 0.
	/// </summary>
	[Theory]
	[InlineData(1, 80)]
	[InlineData(2, 80)]
	[InlineData(3, 200)]
	[InlineData(5, 560)]
	[InlineData(0, 0)]
	public void MatchScoresByItsTileCount(int count, float points)
	{
		MLPScoreManager score = Level(1);
		List<float> raised = new List<float>();
		MLPScoreManager.OnScoreUpdated += raised.Add;

		MatchRuleBase.RaiseOnMatchRuleRaised(new MatchRuleBase(), Tiles(count));

		Assert.Equal(points, score.CurrentScore);
		Assert.Equal(new[] { points }, raised);
	}

	[Fact]
	public void HighestStarReachedWinsAndIsRaisedOnlyWhenItChanges()
	{
		MLPScoreManager score = Level(1);
		List<float> stars = new List<float>();
		MLPScoreManager.OnStarsUpdated += stars.Add;

		// Running total: 80, 1980, 2060, 2140, 3040, 3120, 3200. The first star at level 1 lies at
		// or below 1280, so the jump from 80 passes it. Only 2 and then 3 are raised, so a jump
		// raises just the highest star reached, and an unchanged star raises nothing.
		MatchRuleBase.RaiseOnMatchRuleRaised(new MatchRuleBase(), Tiles(2));
		score.AddScore(1900);
		MatchRuleBase.RaiseOnMatchRuleRaised(new MatchRuleBase(), Tiles(2));
		MatchRuleBase.RaiseOnMatchRuleRaised(new MatchRuleBase(), Tiles(2));
		score.AddScore(900);
		MatchRuleBase.RaiseOnMatchRuleRaised(new MatchRuleBase(), Tiles(2));
		MatchRuleBase.RaiseOnMatchRuleRaised(new MatchRuleBase(), Tiles(2));

		Assert.Equal(3200, score.CurrentScore);
		Assert.Equal(new float[] { 2, 3 }, stars);
	}

	[Fact]
	public void CombosAndPowerUpsScoreTheTilesTheyReached()
	{
		MLPScoreManager score = Level(1);
		List<float> raised = new List<float>();
		// Each event is encoded as points * 10 + tile count, so 2003 means 200 points for 3 tiles.
		// This works only while a combo reaches fewer than 10 tiles.
		MLPScoreManager.OnScoreUpdatedWithTiles += (points, tiles) => raised.Add(points * 10 + tiles.Count);
		BasicPowerUp powerUp = new GameObject("PowerUp").AddComponent<BasicPowerUp>();
		powerUp.affectedTiles = Tiles(1);

		// Every raiser is scored by the same count table as a match, and the power-up's single
		// affected tile gives 80.
		BombTile.RaiseOnComboRaised(Combo<BombTile>(3));
		DestroyLineTile.RaiseOnComboRaised(Combo<DestroyLineTile>(4));
		DestroyTilesByColor.RaiseOnComboRaised(Combo<DestroyTilesByColor>(5));
		MLPSuperCombo.RaiseOnComboRaised(Combo<DefaultTile>(2));
		BasicPowerUp.RaiseOnUsingAnyPowerUp(powerUp);

		Assert.Equal(new float[] { 2003, 3604, 5605, 802, 801 }, raised);
		// 200 + 360 + 560 + 80 + 80 = 1280, which is one star at level 1.
		Assert.Equal(1280, score.CurrentScore);
		Assert.Equal(1, score.CurrentStars);
	}

	[Fact]
	public void RemovedRescueTileAddsItsBonusAndOtherTilesNothing()
	{
		MLPScoreManager score = Level(1);
		List<MLPScoreTileData> collected = null;
		MLPScoreManager.OnScoreUpdatedWithTiles += (points, tiles) => collected = tiles;
		RescueTile rescue = new GameObject("Rescue").AddComponent<RescueTile>();
		rescue.TileType = TileType.Rescue;

		// A removed tile that is not a rescue tile adds nothing and raises no event, so collected
		// stays null.
		DefaultTile.RaiseOnStartTileRemove(Tiles(1)[0], false);
		Assert.Equal(0, score.CurrentScore);
		Assert.Null(collected);

		// The rescue tile is reported as a single tile of type Rescue and is worth 1000.
		DefaultTile.RaiseOnStartTileRemove(rescue, false);
		Assert.Equal(1000, score.CurrentScore);
		Assert.Equal(TileType.Rescue, Assert.Single(collected).TileType);
		Assert.Equal(1000, Singleton<MLPAnalyticsManager>.Instance.AnalyticsData.LevelData.Score);
	}

	/// <summary>
	/// Both modes build 500 + 560 = 1060 at level 1. Init(true) keeps that total in Infinite mode
	/// and Init(false) clears it in Adventure mode.
	/// </summary>
	[Theory]
	[InlineData(MLPGameMode.Adventure, 0)]
	[InlineData(MLPGameMode.Infinite, 1060)]
	public void InitResetsTheScoreOnlyInAdventureMode(MLPGameMode mode, float kept)
	{
		MLPScoreManager score = Level(1, mode);
		score.AddScore(500);
		MatchRuleBase.RaiseOnMatchRuleRaised(new MatchRuleBase(), Tiles(5));
		MLPLevelManager.Instance.SetLevel(15);

		score.Init(mode == MLPGameMode.Infinite);

		Assert.Equal(kept, score.CurrentScore);
		// Stars restart at 0 after Init, whatever score is kept, and a further 560 points earns
		// none at level 15.
		Assert.Equal(0, score.CurrentStars);
		MatchRuleBase.RaiseOnMatchRuleRaised(new MatchRuleBase(), Tiles(5));
		Assert.Equal(0, score.CurrentStars);

		// ResetScore clears both the manager's score and the analytics level score.
		score.ResetScore();
		Assert.Equal(0, score.CurrentScore);
		Assert.Equal(0, Singleton<MLPAnalyticsManager>.Instance.AnalyticsData.LevelData.Score);
	}

	[Fact]
	public void DestroyedScoreManagerScoresNothing()
	{
		// Destroying the manager's GameObject must stop every handler. None of the seven raisers
		// below reaches a score event or throws.
		Object.Destroy(Level(1).gameObject);
		int raised = 0;
		MLPScoreManager.OnScoreUpdated += points => raised++;
		MLPScoreManager.OnScoreUpdatedWithTiles += (points, tiles) => raised++;
		BasicPowerUp powerUp = new GameObject("PowerUp").AddComponent<BasicPowerUp>();

		MatchRuleBase.RaiseOnMatchRuleRaised(new MatchRuleBase(), Tiles(3));
		BombTile.RaiseOnComboRaised(Combo<BombTile>(3));
		DestroyLineTile.RaiseOnComboRaised(Combo<DestroyLineTile>(3));
		DestroyTilesByColor.RaiseOnComboRaised(Combo<DestroyTilesByColor>(3));
		MLPSuperCombo.RaiseOnComboRaised(Combo<DefaultTile>(3));
		BasicPowerUp.RaiseOnUsingAnyPowerUp(powerUp);
		DefaultTile.RaiseOnStartTileRemove(new GameObject("Rescue").AddComponent<RescueTile>(), false);

		Assert.Equal(0, raised);
		Assert.Empty(Host.Exceptions);
	}
}
