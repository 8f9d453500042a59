using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The daily challenge rewards (Resources/Reward/MLPRewardableChallengeFilterSet): the store item id
/// of day 1, day 2 and so on.
/// </summary>
public class MLPRewardableChallengeFilterSet : ScriptableObject
{
	#region Fields
	public List<string> DayStoreItemIds;
	#endregion

	#region Public Methods
	/// <summary>
	/// The store item of that day (the first day is 1), or null for a day the set does not hold.
	/// </summary>
	public MLPStoreItemData GetRewardableChallengeFilterItemsPerDay(int day)
	{
		MLPStoreItemData result = null;
		if (day >= 1 && day <= DayStoreItemIds.Count)
		{
			result = Singleton<MLPStoreManager>.Instance.GetItem(DayStoreItemIds[day - 1]);
		}
		return result;
	}
	#endregion
}
