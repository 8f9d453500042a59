/*
 * Serializable description of one adventure: its ID, its zones, the prefab and music resource
 * names and a star requirement. The methods add up levels and stars over the zones, find a zone by
 * ID, read the first and last level IDs, and gather locked levels. Adventures compare by Id, so a
 * sorted list is in ID order.
 */
using UnityEngine;
using JsonFx.Json;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

[Serializable]
public class MLPAdventureData : IComparable {

	#region Public Members
	public const string ADVENTURES_RES_FOLDER = "Adventures/";
	public const string MUSIC_RES_FOLDER = "Sounds/Music/";

	public int Id;
	public List<MLPAdventureZoneData> Zones;
	public string PrefabAdventure;
	public int MinStars;
	public MLPSoundTrackStatusManager AdventureSoundTrack;
	public string MapBackgroundMusicName;
	#endregion

	public string GetAdventurePath()
	{
		// Gives a Resources path relative to the Adventures folder, for example Adventures/
		// followed by PrefabAdventure.
		return ADVENTURES_RES_FOLDER+PrefabAdventure;
	}
	
	public string GetBackgroundMusicPath()
	{
		return MUSIC_RES_FOLDER + MapBackgroundMusicName;
	}
	#region Public Methods
	
	/// <summary>
	/// Returns 0 when Zones is null.
	/// </summary>
	public int NumLevels()
	{
		int numLevels = 0;
		if(Zones != null)
		{
			foreach(MLPAdventureZoneData zone in Zones)
			{
				numLevels += zone.NumLevels;
			}
		}
		return numLevels;
	}

	/// <summary>
	/// Returns the Id of the last level of the last zone, not its position, or -1 when Zones or
	/// that zone or level is null.
	/// </summary>
	public int GetLastLevelIndex()
	{
		int result = -1;
		if(Zones != null)
		{
			// Get last Zone data
			MLPAdventureZoneData zone = Zones[Zones.Count-1];
			if(zone != null)
			{
				// Uses the zone's NumLevels as the level count, so that count has to match the
				// Levels list.
				MLPLevelData lastLevel = zone.Levels[zone.NumLevels - 1];
				if(lastLevel != null)
				{
					return lastLevel.Id;
				}
			}			
		}
		return result;
	}

	/// <summary>
	/// Same as GetLastLevelIndex but reads the first level of the first zone.
	/// </summary>
	public int GetFirstLevelIndex()
	{
		int result = -1;
		if(Zones != null)
		{
			// Get first Zone data
			MLPAdventureZoneData zone = Zones[0];
			if(zone != null)
			{
				MLPLevelData firstLevel = zone.Levels[0];
				if(firstLevel != null)
				{
					return firstLevel.Id;
				}
			}			
		}
		return result;
	}

	public int CurrentStars()
	{
		int numStars = 0;
		if(Zones != null)
		{
			foreach(MLPAdventureZoneData zone in Zones)
			{
				numStars += zone.CurrentStars();
			}
		}
		return numStars;
	}
	
	public int TotalStars()
	{
		int numStars = 0;
		if(Zones != null)
		{
			foreach(MLPAdventureZoneData zone in Zones)
			{
				numStars += zone.TotalStars();
			}
		}
		return numStars;
	}
	
	/// <summary>
	/// Linear search. The first zone with a matching Id wins, and the result is null when none
	/// matches.
	/// </summary>
	public MLPAdventureZoneData GetZone(int zoneId)
	{
		MLPAdventureZoneData result = null;
		if(Zones != null)
		{
			for (int i = 0, count = Zones.Count; i < count; i++) 
			{
				MLPAdventureZoneData zone = Zones[i];
				if(zone.Id == zoneId)
				{
					result = zone;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Concatenates each zone's locked levels in zone order. When nothing is locked the result is
	/// an empty list, never null.
	/// </summary>
	public List<MLPLevelData> GetLockedLevels()
	{
		List<MLPLevelData> result = new List<MLPLevelData>();
		if(Zones != null)
		{
			foreach(MLPAdventureZoneData zone in Zones)
			{
				List<MLPLevelData> locked = zone.GetLockedLevels();
				if(locked != null)
				{
					if(result == null)
					{
						result = new List<MLPLevelData>();			
					}
					result.AddRange(locked);	
				}			
			}	
		}
		return result;	
	}
	#endregion

	#region IComparable Methods
	/// <summary>
	/// Null and objects of other types count as smaller than this instance, so they sort first.
	/// </summary>
	public int CompareTo(object obj)
	{
		if(obj == null) return 1;
		MLPAdventureData zoneObj = obj as MLPAdventureData;
		if (zoneObj != null)
			return this.Id.CompareTo (zoneObj.Id);
		else
			return 1;
	}
	#endregion
}
