using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The continue packs offered when a level is lost (Resources/Continues/MLPContinuesSet and
/// MLPInfiniteModeContinuesSet), by level range, in the order they are offered.
/// </summary>
public class MLPContinuesSet : ScriptableObject
{
	#region Fields
	public List<MLPContinuesLevelRange> LevelRanges;
	#endregion

	#region Public Methods
	/// <summary>
	/// A new list of the packs of the first range holding the level; an empty list when none does.
	/// </summary>
	public List<MLPContinuePack> GetContinuePacks(int level)
	{
		MLPContinuesLevelRange range = LevelRanges.Find(levelRange => level >= levelRange.MinLevel && level <= levelRange.MaxLevel);
		return range != null ? new List<MLPContinuePack>(range.ContinuePacks) : new List<MLPContinuePack>();
	}
	#endregion
}

/// <summary>
/// The continue packs of the levels MinLevel to MaxLevel (both included).
/// </summary>
[Serializable]
public class MLPContinuesLevelRange
{
	public int MinLevel;
	public int MaxLevel;
	public List<MLPContinuePack> ContinuePacks;
}
