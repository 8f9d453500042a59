using System;
using System.Collections.Generic;

using Billing;

/// <summary>
/// The store controller for Google Play, over the billing plugin. Every answer comes later, as the
/// plugin's callbacks do.
/// </summary>
public class MLPStoreAndroidController : MLPStoreController
{
	#region Public Methods
	public override void Init(string key)
	{
		BillingService.Init(key);
	}

	/// <summary>
	/// Asks for the products by their AndroidStoreId.
	/// </summary>
	public override void RequestProductData(List<MLPInAppStoreItemData> items, Action<List<StoreProductData>> callback)
	{
		List<string> productIds = new List<string>();
		foreach (MLPInAppStoreItemData item in items)
		{
			productIds.Add(item.AndroidStoreId);
		}

		BillingService.QueryProducts(productIds, (List<BillingProduct> billingProducts) =>
		{
			List<StoreProductData> products = null;
			if (billingProducts != null)
			{
				products = new List<StoreProductData>();
				foreach (BillingProduct billingProduct in billingProducts)
				{
					products.Add(new StoreProductData
					{
						productIdentifier = billingProduct.ProductId,
						price = billingProduct.Price,
						priceString = billingProduct.PriceString,
						description = billingProduct.Description
					});
				}
				RaiseOnProductListReceived(products);
			}
			else
			{
				RaiseOnProductListRequestFailed("product list request failed");
			}
			callback(products);
		});
	}

	/// <summary>
	/// Buys the item by its AndroidStoreId. A bought item raises OnPurchaseSuccess (not from a
	/// restore); otherwise OnPurchaseCancelled or OnPurchaseFailed.
	/// </summary>
	public override void PurchaseProduct(MLPInAppStoreItemData item, bool consume, Action<bool, string> callback)
	{
		BillingService.Purchase(item.AndroidStoreId, (BillingResult result, BillingPurchase purchase) =>
		{
			switch (result)
			{
				case BillingResult.Purchased:
					RaiseOnPurchaseSuccess(ToTransaction(purchase), false);
					callback(true, string.Empty);
					break;
				case BillingResult.Cancelled:
					string cancelled = "purchase cancelled: " + item.AndroidStoreId;
					RaiseOnPurchaseCancelled(cancelled);
					callback(false, cancelled);
					break;
				default:
					string failed = "purchase failed: " + item.AndroidStoreId;
					RaiseOnPurchaseFailed(failed);
					callback(false, failed);
					break;
			}
		});
	}

	/// <summary>
	/// The callback gets the owned purchases; then OnRestoreTransactionFinished is raised.
	/// </summary>
	public override void RestorePurchases(Action<List<StoreTransactionData>> callback)
	{
		BillingService.RestorePurchases((List<BillingPurchase> purchases) =>
		{
			List<StoreTransactionData> transactions = new List<StoreTransactionData>();
			foreach (BillingPurchase purchase in purchases)
			{
				transactions.Add(ToTransaction(purchase));
			}
			callback(transactions);
			RaiseOnRestoreTransactionFinished(true, string.Empty);
		});
	}
	#endregion

	#region Protected Methods
	protected StoreTransactionData ToTransaction(BillingPurchase purchase)
	{
		return new StoreTransactionData
		{
			productIdentifier = purchase.ProductId,
			originalJson = purchase.OriginalJson,
			signature = purchase.Signature
		};
	}
	#endregion
}
