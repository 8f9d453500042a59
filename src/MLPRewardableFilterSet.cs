using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The rewards that can be given, by level range (Resources/Reward/MLPRewardableFilterSet and
/// MLPMapRewardableFilterSet).
/// </summary>
public class MLPRewardableFilterSet : ScriptableObject
{
	#region Fields
	public List<MLPRewardableFilterItem> FilterItems;
	#endregion

	#region Public Methods
	/// <summary>
	/// The filter items whose level range holds the level; an empty list when none does.
	/// </summary>
	public List<MLPRewardableFilterItem> GetRewardableFilterItemsPerlevel(int level)
	{
		return FilterItems.FindAll(item => level >= item.MinLevel && level <= item.MaxLevel);
	}
	#endregion
}
