using System;
using System.Collections.Generic;

/// <summary>
/// A zone of an adventure and its levels. NumLevels is the count of Levels.
/// </summary>
[Serializable]
public class MLPAdventureZoneData
{
	#region Fields
	public int Id;
	public int NumLevels;
	public List<MLPLevelData> Levels;
	#endregion

	#region Public Methods
	/// <summary>
	/// The stars the player has on the zone's levels (the best result of each, in the adventure).
	/// </summary>
	public int CurrentStars()
	{
		List<MLPLevelResultData> levelResults = Singleton<MLPPlayerManager>.Instance.PlayerData.LevelResults;
		int stars = 0;
		foreach (MLPLevelData level in Levels)
		{
			int levelStars = 0;
			foreach (MLPLevelResultData levelResult in levelResults)
			{
				if (levelResult.Mode == MLPGameMode.Adventure && levelResult.LevelId == level.Id && levelResult.Stars > levelStars)
				{
					levelStars = levelResult.Stars;
				}
			}
			stars += levelStars;
		}
		return stars;
	}

	/// <summary>
	/// Three stars for each level.
	/// </summary>
	public int TotalStars()
	{
		return 3 * Levels.Count;
	}

	/// <summary>
	/// The zone's levels past the player's next level.
	/// </summary>
	public List<MLPLevelData> GetLockedLevels()
	{
		int nextLevelId = Singleton<MLPPlayerManager>.Instance.GetNextLevelId();
		return Levels.FindAll(level => level.Id > nextLevelId);
	}
	#endregion
}
