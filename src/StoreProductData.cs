using System;

/// <summary>
/// A product as the platform store lists it: its store id, price and description.
/// </summary>
[Serializable]
public class StoreProductData
{
	#region Fields
	public string productIdentifier;
	public string price;
	public string priceString;
	public string description;
	#endregion
}
