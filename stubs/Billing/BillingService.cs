// Stand-in for the Android in-app billing plugin: products, purchases, restore and receipt checks; by default it answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
	/// <summary>
	/// A product of the store listing.
	/// </summary>
	public class BillingProduct
	{
		public string ProductId, Price, PriceString, Description;
	}

	/// <summary>
	/// A purchase and its receipt.
	/// </summary>
	public class BillingPurchase
	{
		public string ProductId, OriginalJson, Signature;
	}

	public enum BillingResult
	{
		Purchased,
		Failed,
		Cancelled
	}

	/// <summary>
	/// What answers billing. The default answers unpaid. Tests may plug in their own (paid) answer; no paid switch lives in stubs/.
	/// </summary>
	public interface IBillingBackend
	{
		List<BillingProduct> QueryProducts(IList<string> productIds);
		BillingResult Purchase(string productId, out BillingPurchase purchase);
		List<BillingPurchase> RestorePurchases();
		bool VerifyPurchase(string publicKey, BillingPurchase purchase);
	}

	/// <summary>
	/// The unpaid answer: no store listing, a purchase fails (item unavailable), nothing to restore, a receipt check fails.
	/// </summary>
	public class UnpaidBillingBackend : IBillingBackend
	{
		public List<BillingProduct> QueryProducts(IList<string> productIds)
		{
			return new List<BillingProduct>();
		}

		public BillingResult Purchase(string productId, out BillingPurchase purchase)
		{
			Debug.Log("[Billing] " + productId + ": item unavailable");
			purchase = null;
			return BillingResult.Failed;
		}

		public List<BillingPurchase> RestorePurchases()
		{
			return new List<BillingPurchase>();
		}

		public bool VerifyPurchase(string publicKey, BillingPurchase purchase)
		{
			return false;
		}
	}

	/// <summary>
	/// The billing service. Answers come on the next frame, from Backend.
	/// </summary>
	public static class BillingService
	{
		public static IBillingBackend Backend = new UnpaidBillingBackend();

		private static string key;

		/// <summary>
		/// Keeps the licence key for VerifyPurchase.
		/// </summary>
		public static void Init(string publicKey)
		{
			key = publicKey;
		}

		public static void QueryProducts(IList<string> productIds, Action<List<BillingProduct>> callback)
		{
			Host.OnNextFrame(() => callback(Backend.QueryProducts(productIds)));
		}

		public static void Purchase(string productId, Action<BillingResult, BillingPurchase> callback)
		{
			Host.OnNextFrame(() =>
			{
				BillingPurchase purchase;
				BillingResult result = Backend.Purchase(productId, out purchase);
				callback(result, purchase);
			});
		}

		public static void RestorePurchases(Action<List<BillingPurchase>> callback)
		{
			Host.OnNextFrame(() => callback(Backend.RestorePurchases()));
		}

		public static bool VerifyPurchase(BillingPurchase purchase)
		{
			return Backend.VerifyPurchase(key, purchase);
		}
	}
}
