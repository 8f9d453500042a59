using System;

/// <summary>
/// A power-up of the store. Its CustomData is the id of the player's item it adds to.
/// </summary>
[Serializable]
public class MLPPowerUpItemData : MLPStoreItemData
{
	#region Methods
	/// <summary>
	/// A copy of the same type. As with the base Clone, isShowedInShop is not copied.
	/// </summary>
	public override MLPStoreItemData Clone()
	{
		MLPPowerUpItemData instance = (MLPPowerUpItemData)MemberwiseClone();
		instance.isShowedInShop = false;
		return instance;
	}
	#endregion
}
