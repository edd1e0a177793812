// Plain stand-in for the in-app purchase plug-in: the store answers on the next frame, like the real one answers later.
// Its catalogue is empty, nothing is owned and every purchase is refused as unpaid, unless a test's own call says otherwise
// (AddToCatalogue, MarkOwned, SetPaid); nothing else changes them. A SKU not in the catalogue is never sold.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IAP
{
	static List<IAPProduct> catalogue = new List<IAPProduct> ();
	static List<string> owned = new List<string> ();
	static bool paid;

	public static void requestProductData (string[] iosSkus, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		PlayerLoop.Post (() => {
			List<IAPProduct> found = catalogue.FindAll (p => Array.IndexOf (iosSkus, p.productId) >= 0 || Array.IndexOf (androidSkus, p.productId) >= 0);
			completionHandler (found);
		});
	}

	public static void purchaseConsumableProduct (string sku, Action<bool, string> completionHandler)
	{
		Purchase (sku, completionHandler);
	}

	public static void purchaseNonconsumableProduct (string sku, Action<bool, string> completionHandler)
	{
		Purchase (sku, completionHandler);
	}

	public static void restoreCompletedTransactions (Action<string> completionHandler)
	{
		List<string> restored = new List<string> (owned);
		PlayerLoop.Post (() => {
			foreach (string sku in restored)
				completionHandler (sku);
		});
	}

	static void Purchase (string sku, Action<bool, string> completionHandler)
	{
		bool didSucceed = paid && catalogue.Exists (p => p.productId == sku);
		PlayerLoop.Post (() => {
			if (didSucceed)
				completionHandler (true, null);
			else
				completionHandler (false, "Purchase of " + sku + (paid ? " refused: not in the catalogue" : " not paid"));
		});
	}

	// For tests only: puts a product in the store's catalogue.
	public static void AddToCatalogue (IAPProduct product)
	{
		catalogue.Add (product);
	}

	// For tests only: makes the store remember the SKU as bought, so a restore gives it back.
	public static void MarkOwned (string sku)
	{
		if (!owned.Contains (sku))
			owned.Add (sku);
	}

	// For tests only: true makes the following purchases succeed; false (the default) refuses them as unpaid.
	public static void SetPaid (bool isPaid)
	{
		paid = isPaid;
	}

	// For tests only: empty catalogue, nothing owned, unpaid.
	public static void Reset ()
	{
		catalogue.Clear ();
		owned.Clear ();
		paid = false;
	}
}
