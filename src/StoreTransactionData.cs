using System;

/// <summary>
/// A purchase the platform store made: the product's store id and the signed receipt.
/// </summary>
[Serializable]
public class StoreTransactionData
{
	#region Fields
	public string productIdentifier;
	public string originalJson;
	public string signature;
	#endregion
}
