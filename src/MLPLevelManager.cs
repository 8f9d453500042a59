using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Holds the adventures and their levels (Resources/Levels/MLPAdventures) and the level being
/// played. A chapter is an adventure's Id; a zone is its position in the adventure.
/// </summary>
public class MLPLevelManager : Singleton<MLPLevelManager>
{
	#region Types
	/// <summary>
	/// The layout of the adventures file.
	/// </summary>
	[Serializable]
	public class MLPAdventuresData
	{
		public List<MLPAdventureData> Adventures;
	}
	#endregion

	#region Constants
	protected const string ADVENTURES_PATH = "Levels/MLPAdventures";
	#endregion

	#region Fields
	public int CurrentLevel;

	/// <summary>
	/// The count of levels of all adventures.
	/// </summary>
	public int TotalLevels;

	protected List<MLPAdventureData> Adventures;
	#endregion

	#region Public Methods
	public void Init()
	{
		TextAsset adventuresAsset = Resources.Load<TextAsset>(ADVENTURES_PATH);
		Adventures = JsonUtility.FromJson<MLPAdventuresData>(adventuresAsset.text).Adventures;
		TotalLevels = 0;
		foreach (MLPAdventureData adventure in Adventures)
		{
			TotalLevels += adventure.NumLevels();
		}
	}

	public void SetLevel(int level)
	{
		CurrentLevel = level;
	}

	/// <summary>
	/// The level of that Id, or null.
	/// </summary>
	public MLPLevelData GetLevelInfo(int levelId)
	{
		foreach (MLPAdventureData adventure in Adventures)
		{
			foreach (MLPAdventureZoneData zone in adventure.Zones)
			{
				MLPLevelData level = zone.Levels.Find(zoneLevel => zoneLevel.Id == levelId);
				if (level != null)
				{
					return level;
				}
			}
		}
		return null;
	}

	public MLPLevelData GetCurrentLevelInfo()
	{
		return GetLevelInfo(CurrentLevel);
	}

	/// <summary>
	/// The count of levels of the chapter's zone at that position (the first is 0).
	/// </summary>
	public int GetLevelsCountForZone(int chapter, int zone)
	{
		return GetAdventure(chapter).Zones[zone].NumLevels;
	}

	/// <summary>
	/// The Id of the chapter's first level.
	/// </summary>
	public int GetFirstLevelIndexForAdventure(int chapter)
	{
		return GetAdventure(chapter).GetFirstLevelIndex();
	}

	/// <summary>
	/// The Id of the adventure holding the level, or -1.
	/// </summary>
	public int GetAdventureForLevel(int level)
	{
		foreach (MLPAdventureData adventure in Adventures)
		{
			if (level >= adventure.GetFirstLevelIndex() && level <= adventure.GetLastLevelIndex())
			{
				return adventure.Id;
			}
		}
		return -1;
	}
	#endregion

	#region Protected Methods
	protected MLPAdventureData GetAdventure(int chapter)
	{
		return Adventures.Find(adventure => adventure.Id == chapter);
	}
	#endregion
}
