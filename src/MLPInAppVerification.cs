using System;
using System.Collections.Generic;

using Billing;

using UnityEngine;

/// <summary>
/// Checks the receipts of in-app purchases. A purchase whose check fails is kept in PlayerPrefs and
/// checked again by VerifyPendingPurchases (the splash does it on every start).
/// </summary>
public class MLPInAppVerification : Singleton<MLPInAppVerification>
{
	#region Types
	/// <summary>
	/// A purchase kept for a later check, with how it was first verified.
	/// </summary>
	[Serializable]
	public class PendingPurchase
	{
		public StoreTransactionData Transaction;
		public bool FromRestore;
		public bool IsRealPurchase;
	}

	/// <summary>
	/// What PlayerPrefs keeps, as JSON.
	/// </summary>
	[Serializable]
	public class PendingPurchaseList
	{
		public List<PendingPurchase> Purchases = new List<PendingPurchase>();
	}
	#endregion

	#region Constants
	protected const string PREF_PENDING_PURCHASES = "pref_pending_purchases";
	#endregion

	#region Events
	/// <summary>
	/// A receipt check passed: the transaction, whether it was a real purchase, the state and whether
	/// it came from a restore.
	/// </summary>
	public static event Action<StoreTransactionData, bool, MLPAnalyticsManager.StoreTracker.PurchaseState, bool> OnPurchaseVerified;
	#endregion

	#region Public Methods
	/// <summary>
	/// Checks the receipt. When it passes, OnPurchaseVerified is raised with Success (and a pending
	/// purchase is no longer kept). When it fails nothing is raised and the purchase is kept for a
	/// later check, unless it is already a pending one.
	/// </summary>
	public void VerifyPurchase(StoreTransactionData transactionData, bool fromRestore, bool isRealPurchase, bool isPending)
	{
		BillingPurchase purchase = new BillingPurchase
		{
			ProductId = transactionData.productIdentifier,
			OriginalJson = transactionData.originalJson,
			Signature = transactionData.signature
		};

		if (BillingService.VerifyPurchase(purchase))
		{
			Debug.Log("[MLPInAppVerification] verified: " + transactionData.productIdentifier);
			if (isPending)
			{
				PendingPurchaseList pending = LoadPendingPurchases();
				pending.Purchases.RemoveAll(kept => kept.Transaction.productIdentifier == transactionData.productIdentifier && kept.Transaction.originalJson == transactionData.originalJson);
				SavePendingPurchases(pending);
			}
			if (OnPurchaseVerified != null)
			{
				OnPurchaseVerified(transactionData, isRealPurchase, MLPAnalyticsManager.StoreTracker.PurchaseState.Success, fromRestore);
			}
		}
		else
		{
			Debug.Log("[MLPInAppVerification] not verified: " + transactionData.productIdentifier);
			if (!isPending)
			{
				PendingPurchaseList pending = LoadPendingPurchases();
				pending.Purchases.Add(new PendingPurchase
				{
					Transaction = transactionData,
					FromRestore = fromRestore,
					IsRealPurchase = isRealPurchase
				});
				SavePendingPurchases(pending);
			}
		}
	}

	/// <summary>
	/// Checks again every kept purchase.
	/// </summary>
	public void VerifyPendingPurchases()
	{
		foreach (PendingPurchase pending in LoadPendingPurchases().Purchases)
		{
			VerifyPurchase(pending.Transaction, pending.FromRestore, pending.IsRealPurchase, true);
		}
	}
	#endregion

	#region Protected Methods
	protected PendingPurchaseList LoadPendingPurchases()
	{
		string json = PlayerPrefs.GetString(PREF_PENDING_PURCHASES, string.Empty);
		return string.IsNullOrEmpty(json) ? new PendingPurchaseList() : JsonUtility.FromJson<PendingPurchaseList>(json);
	}

	protected void SavePendingPurchases(PendingPurchaseList pending)
	{
		PlayerPrefs.SetString(PREF_PENDING_PURCHASES, JsonUtility.ToJson(pending));
	}
	#endregion
}
