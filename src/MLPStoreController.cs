using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The bridge between MLPStoreManager and a platform store: it asks for products, purchases and
/// restores, and tells the answers through its events.
/// </summary>
public abstract class MLPStoreController : MonoBehaviour
{
	#region Events
	public event Action<List<StoreProductData>> OnProductListReceived;
	public event Action<string> OnProductListRequestFailed;

	/// <summary>
	/// A purchase succeeded; the bool tells whether it came from a restore.
	/// </summary>
	public event Action<StoreTransactionData, bool> OnPurchaseSuccess;
	public event Action<string> OnPurchaseCancelled;
	public event Action<string> OnPurchaseFailed;

	/// <summary>
	/// A restore ended: whether it worked, and the error otherwise.
	/// </summary>
	public event Action<bool, string> OnRestoreTransactionFinished;
	public event Action<string> OnStoreBillingNotSupported;
	public event Action<string> OnConsumePurchaseFailed;
	#endregion

	#region Public Methods
	/// <summary>
	/// Starts the store with the app's licence key.
	/// </summary>
	public abstract void Init(string key);

	/// <summary>
	/// Asks the store for the listing of the items; the callback gets the products, or null when the
	/// request failed.
	/// </summary>
	public abstract void RequestProductData(List<MLPInAppStoreItemData> items, Action<List<StoreProductData>> callback);

	/// <summary>
	/// Buys the item; the callback gets whether it was bought and the error otherwise.
	/// </summary>
	public abstract void PurchaseProduct(MLPInAppStoreItemData item, bool consume, Action<bool, string> callback);

	/// <summary>
	/// Asks the store for the purchases the player already owns.
	/// </summary>
	public abstract void RestorePurchases(Action<List<StoreTransactionData>> callback);
	#endregion

	#region Raisers
	protected void RaiseOnProductListReceived(List<StoreProductData> products)
	{
		if (OnProductListReceived != null)
		{
			OnProductListReceived(products);
		}
	}

	protected void RaiseOnProductListRequestFailed(string error)
	{
		if (OnProductListRequestFailed != null)
		{
			OnProductListRequestFailed(error);
		}
	}

	protected void RaiseOnPurchaseSuccess(StoreTransactionData transactionData, bool fromRestore)
	{
		if (OnPurchaseSuccess != null)
		{
			OnPurchaseSuccess(transactionData, fromRestore);
		}
	}

	protected void RaiseOnPurchaseCancelled(string error)
	{
		if (OnPurchaseCancelled != null)
		{
			OnPurchaseCancelled(error);
		}
	}

	protected void RaiseOnPurchaseFailed(string error)
	{
		if (OnPurchaseFailed != null)
		{
			OnPurchaseFailed(error);
		}
	}

	protected void RaiseOnRestoreTransactionFinished(bool result, string error)
	{
		if (OnRestoreTransactionFinished != null)
		{
			OnRestoreTransactionFinished(result, error);
		}
	}
	#endregion
}
