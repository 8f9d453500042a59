using System;

/// <summary>
/// An item the player owns (a booster or a power-up) and how many of it.
/// </summary>
[Serializable]
public class MLPItemData
{
	#region Fields
	public string Id;
	public int Amount;
	#endregion

	#region Methods
	/// <summary>
	/// An item with the store item's Id and Amount.
	/// </summary>
	public static MLPItemData CreateItem(MLPStoreItemData storeItem)
	{
		return new MLPItemData
		{
			Id = storeItem.Id,
			Amount = storeItem.Amount
		};
	}
	#endregion
}
