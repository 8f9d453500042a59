using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The store catalogue (Resources/Store/MLPStoreItemsSet), one list for each kind of item.
/// </summary>
public class MLPStoreItemsSet : ScriptableObject
{
	#region Fields
	public bool AutoConsumePurchases;
	public List<MLPStoreItemData> Items;
	public List<MLPBoosterItemData> Boosters;
	public List<MLPPowerUpItemData> PowerUps;
	public List<MLPInAppStoreItemData> InAppItems;
	public List<MLPStoreItemData> Continues;
	#endregion
}
