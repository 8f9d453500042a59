using System;

using SimpleJSON;

using UnityEngine;

/// <summary>
/// A booster of the store. Its CustomData is the id of the player's item it adds to.
/// </summary>
[Serializable]
public class MLPBoosterItemData : MLPStoreItemData
{
	#region Methods
	/// <summary>
	/// A copy of the same type. As with the base Clone, isShowedInShop is not copied.
	/// </summary>
	public override MLPStoreItemData Clone()
	{
		MLPBoosterItemData instance = (MLPBoosterItemData)MemberwiseClone();
		instance.isShowedInShop = false;
		return instance;
	}

	/// <summary>
	/// Reads the base item fields into a booster. A null node yields null.
	/// </summary>
	public new static MLPBoosterItemData FromJson(JSONNode jsonData)
	{
		MLPBoosterItemData result = null;
		MLPStoreItemData storeItemData = MLPStoreItemData.FromJson(jsonData);
		if (storeItemData != null)
		{
			result = new MLPBoosterItemData();
			// Every base field read above is carried over.
			JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(storeItemData), result);
		}
		return result;
	}
	#endregion
}
