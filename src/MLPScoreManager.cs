/*
 * Keeps the running score and star count for the current level and announces changes through
 * static events. Awake reads the level's three star thresholds and subscribes to match, combo,
 * power-up and tile-removal events. Most of these hand a tile list to AddScoreForTiles, which
 * prices it with CalculateScoreForMatchIt, adds it to the score, recomputes the stars and reports
 * the gain with the tile kinds. Each write to CurrentScore goes through its setter, so analytics
 * tracking and OnScoreUpdated run on every change.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//helper class to store type of tile
[Serializable]
public class MLPScoreTileData
{
	public TileType TileType;
	public TileColorType TileColor;

	public MLPScoreTileData () { }

	public MLPScoreTileData (TileType tileType, TileColorType tileColor) {
		TileType = tileType;
		TileColor = tileColor;
	}
}

public class MLPScoreManager : Singleton<MLPScoreManager> {
	public const bool INCREMENTAL_COUNTER = false;
	public float currentScore;
	public int CurrentStars;
	public float RescueScorePoints = 1000;

	public static event Action<float> OnScoreUpdated;
	public static event Action<float> OnStarsUpdated;
	public static event Action<float,List<MLPScoreTileData>> OnScoreUpdatedWithTiles;

	/// <summary>
	/// scoreComboCounter holds the value of the last priced group; tilesComboCounter counts tiles
	/// gathered by AddCollectedTile since the last stable board.
	/// </summary>
	private float scoreComboCounter;
	private int tilesComboCounter;
    
	//Tiles collected
	private List<MLPScoreTileData> TilesCollected; 

	//Score thresholds
	private float scoreStar1;
	private float scoreStar2;
	private float scoreStar3;

	#region Properties
	public float CurrentScore
	{
		get
		{
			return currentScore;
		}
		set
		{
			currentScore = value;
			RaiseOnScoreUpdate (currentScore);
		}
	}
	#endregion
	#region Monobehaviour Events
	/// <summary>
	/// Init runs before the subscriptions. MLPLevelManager must already hold a current level,
	/// because the star thresholds are read from it.
	/// </summary>
	void Awake()
	{
		Init ();

		MatchRuleBase.OnMatchRuleRaised += HandleOnMatchRuleRaised;
		MLPSuperCombo.OnComboRaised += HandleOnComboRaised;

		BombTile.OnComboRaised += HandleOnComboRaised;
		DestroyLineTile.OnComboRaised += HandleOnComboRaised;
		DestroyTilesByColor.OnComboRaised += HandleOnComboRaised;

		BasicPowerUp.OnUsingAnyPowerUp += BasicPowerUp_OnUsingAnyPowerUp;

		DefaultTile.OnStartTileRemove += HandleOnStartTileRemove;
	}

	public override void OnDestroy()
	{
		base.OnDestroy ();

		MatchRuleBase.OnMatchRuleRaised -= HandleOnMatchRuleRaised;
		MLPSuperCombo.OnComboRaised -= HandleOnComboRaised;

		BombTile.OnComboRaised -= HandleOnComboRaised;
		DestroyLineTile.OnComboRaised -= HandleOnComboRaised;
		DestroyTilesByColor.OnComboRaised -= HandleOnComboRaised;

		BasicPowerUp.OnUsingAnyPowerUp -= BasicPowerUp_OnUsingAnyPowerUp;
		DefaultTile.OnStartTileRemove -= HandleOnStartTileRemove;
	}
	#endregion

	/// <summary>
	/// The score is reset only in adventure mode, so other modes keep the score they carry in.
	/// Stars and the combo value are reset on every call.
	/// </summary>
	public void Init(bool infiniteMode = false)
	{
		//Initial values
		Debug.Log ("[MLPScoreManager] Init");
		if(MLPGameConfig.Instance != null && MLPGameConfig.Instance.IsAdventureMode())
			this.CurrentScore = 0;

		this.CurrentStars = 0;
		this.scoreComboCounter = 0;

		MLPLevelData info = MLPLevelManager.Instance.GetCurrentLevelInfo ();
		scoreStar1 = info.ScoreStar1;
		scoreStar2 = info.ScoreStar2;
		scoreStar3 = info.ScoreStar3;
	}

	public void ResetScore()
	{
		this.CurrentScore = 0;
		this.CurrentStars = 0;
	}

	public void AddScore(int score)
	{
		this.CurrentScore += score;
	}

	/// <summary>
	/// Example with thresholds 1000, 2000 and 3000: a score of 2500 gives 2 stars and 999 gives 0.
	/// OnStarsUpdated fires only when the count differs from CurrentStars.
	/// </summary>
	public int CalculateStars(float score)
	{
		int stars = 0;
		if (score >= scoreStar3) {
						stars = 3;
				} else if (score >= scoreStar2) {
						stars = 2;
		} else if (score >= scoreStar1) {
						stars = 1;
		}
						
		if (this.CurrentStars != stars) {
						this.CurrentStars = stars;
						RaiseOnStarsUpdate (this.CurrentStars);
				}
				return stars;
		}

	#region Handlers
	void HandleOnMatchRuleRaised (MatchRuleBase rule, List<DefaultTile> tiles)
	{
		AddScoreForTiles (tiles);
	}

	void BasicPowerUp_OnUsingAnyPowerUp (BasicPowerUp powerUp)
	{
		List<DefaultTile> tiles = powerUp.affectedTiles;
		AddScoreForTiles (tiles);
	}
    
	void HandleOnComboRaised (DefaultTile combo)
	{
		List<DefaultTile> tiles = combo.GetAffectedTiles(0);
		AddScoreForTiles (tiles);
	}

	void AddScoreForTiles (List<DefaultTile> affectedTiles)
	{
		// A fresh list on each call means listeners of OnScoreUpdatedWithTiles receive only this
		// event's tiles.
		TilesCollected = new List<MLPScoreTileData>();
		foreach (DefaultTile t in affectedTiles) {

			MLPScoreTileData tile = new MLPScoreTileData(t.TileType, t.TileColor);
			TilesCollected.Add(tile);		
		}
		scoreComboCounter = CalculateScoreForMatchIt(affectedTiles.Count);
		this.CurrentScore = this.CurrentScore + scoreComboCounter;
		this.CalculateStars (CurrentScore);

		Debug.Log ("[Score] counting: " + scoreComboCounter);
		RaiseOnScoreUpdateWithTiles (scoreComboCounter, TilesCollected);
	}

	/// <summary>
	/// Prices every tile gathered since the last reset as one group and reports it. Then it clears
	/// the list and both counters so the next group starts from zero.
	/// </summary>
	void HandleOnStableBoard ()
	{
		scoreComboCounter = CalculateScoreForMatchIt (tilesComboCounter);
		this.CurrentScore = this.CurrentScore + scoreComboCounter;
		this.CalculateStars (CurrentScore);
		RaiseOnScoreUpdateWithTiles (scoreComboCounter, TilesCollected);
		TilesCollected = null;
		scoreComboCounter = 0;
		tilesComboCounter = 0;
	}

	void HandleOnStartTileDestroy (DefaultTile tile, bool arg2)
	{
		AddCollectedTile (tile);
	}

	void HandleOnTileStartDetach (DefaultTile tile)
	{
		AddCollectedTile (tile);
	}

	void HandleOnStartTileRemove (DefaultTile tile, bool arg2)
	{
		// A rescue tile adds a flat bonus instead of the per-tile curve. It is reported with a
		// one-entry tile list.
		if (tile is RescueTile) {
			this.CurrentScore += RescueScorePoints;
			RaiseOnScoreUpdateWithTiles (RescueScorePoints, new List<MLPScoreTileData>{ 
				new MLPScoreTileData (tile.TileType, tile.TileColor) } );
		}
	}
	#endregion

	protected void AddCollectedTile (DefaultTile tile)
	{
		if (tile != null) {
						if (TilesCollected == null) {
				TilesCollected = new List<MLPScoreTileData> ();
						}
	
						MLPScoreTileData tileData = new MLPScoreTileData(tile.TileType, tile.TileColor);
						TilesCollected.Add(tileData);
				tilesComboCounter++;
		}
	}

	/// <summary>
	/// From the third tile on, each step adds 40 more than the step before, and the value for the
	/// last tile is returned. So 1 or 2 tiles give 80, 3 give 200 and 4 give 360. With 0 tiles the
	/// loop is skipped and the result is 0.
	/// </summary>
	public float CalculateScoreForMatchIt(float numberOfTiles)
	{
		List<float> points = new List<float>();
		float tilePoints = 0f;

		for(int limit = 0; limit < numberOfTiles; limit++) {
			if(limit == 0) {
				if(numberOfTiles == 1) {
					tilePoints = 80f;
				} else {
					tilePoints = 0f;
				}
			} else if(limit == 1) {
				tilePoints = 80f;
			} else {
				tilePoints = points[limit-1] + (points[limit-1] - points[limit-2] + 40f);
			}
			points.Add(tilePoints);
		}
		return tilePoints;
	}


	#region Raisers
	private void RaiseOnScoreUpdateWithTiles (float score, List<MLPScoreTileData> tiles)
	{
		if (OnScoreUpdatedWithTiles != null)
		{
			OnScoreUpdatedWithTiles.Invoke (score, tiles);
		}
	}

	private void RaiseOnScoreUpdate (float score)
	{
		Singleton<MLPAnalyticsManager>.Instance.TrackScore(score);

		if (OnScoreUpdated != null) {
						OnScoreUpdated.Invoke (score);
				}
	}

	private void RaiseOnStarsUpdate (float stars)
	{
		if (OnStarsUpdated != null) {
			OnStarsUpdated.Invoke (stars);
						
				}
		}
	#endregion
}
