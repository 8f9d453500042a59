using System;
using System.Collections.Generic;

/// <summary>
/// The store items that can be given as a reward on the levels MinLevel to MaxLevel (both included).
/// </summary>
[Serializable]
public class MLPRewardableFilterItem
{
	#region Fields
	public int MinLevel;
	public int MaxLevel;
	public List<string> StoreItemIds;
	#endregion
}
