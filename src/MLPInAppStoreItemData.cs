using System;

using SimpleJSON;

using UnityEngine;

/// <summary>
/// A store item bought with real money through the platform store, which knows it by AndroidStoreId.
/// </summary>
[Serializable]
public class MLPInAppStoreItemData : MLPStoreItemData
{
	#region Constants
	protected const string NODE_ANDROID_STORE_ID = "android_store_id";
	#endregion

	#region Fields
	public string AndroidStoreId;
	#endregion

	#region Methods
	/// <summary>
	/// A copy of the same type. As with the base Clone, isShowedInShop is not copied.
	/// </summary>
	public override MLPStoreItemData Clone()
	{
		MLPInAppStoreItemData instance = (MLPInAppStoreItemData)MemberwiseClone();
		instance.isShowedInShop = false;
		return instance;
	}

	public override bool IsInAppItem()
	{
		return true;
	}

	/// <summary>
	/// Reads the base item fields and android_store_id. A null node yields null.
	/// </summary>
	public new static MLPInAppStoreItemData FromJson(JSONNode jsonData)
	{
		MLPInAppStoreItemData result = null;
		MLPStoreItemData storeItemData = MLPStoreItemData.FromJson(jsonData);
		if (storeItemData != null)
		{
			result = new MLPInAppStoreItemData();
			// Every base field read above is carried over.
			JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(storeItemData), result);

			JSONNode androidStoreIdNode = jsonData[NODE_ANDROID_STORE_ID];
			if (androidStoreIdNode != null)
			{
				result.AndroidStoreId = (string)androidStoreIdNode;
			}
		}
		return result;
	}
	#endregion
}
