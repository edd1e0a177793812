/*
 * Wraps a store plugin's in-app purchase calls for the game. It fetches prices for a fixed SKU
 * list and passes them to the shop, runs consumable and non-consumable purchases, and restores
 * earlier purchases. On Android it also posts a purchase's receipt and signature to a remote
 * server for checking. During a purchase the analytics background flag is off; when the purchase
 * completes, the flag is turned back on and the code either runs the caller's handler and hides
 * the buying popup, or shows an error popup. CheckAndroid stores the order id in
 * latestTransaction, and later successful purchases send it as the analytics transaction id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InAppManager : MonoBehaviour {
	/// <summary>
	/// Set by Awake to the most recently woken instance, so other code can reach this component
	/// without holding a reference.
	/// </summary>
	public static InAppManager Instance;
	/// <summary>
	/// The same array is passed as both SKU lists to the plugin in RequestProductData.
	/// </summary>
	string[] skus = {
		"coins_tier1", 
		"coins_tier2", 
		"coins_tier3", 
		"coins_tier4", 
		"coins_tier5", 
		"diamonds_tier1", 
		"diamonds_tier2", 
		"diamonds_tier3", 
		"diamonds_tier4", 
		"diamonds_tier5", 
		"superpower_doublecoins", 
		"superpower_revive", 
		"superpower_removeads", 
		"superpower_unlockpractice", 
		"superpower_doublecoins_discount", 
		"superpower_revive_discount", 
		"superpower_removeads_discount", 
		"superpower_unlockpractice_discount"
	};

	static Action<List<IAPProduct>> productListHandler;
	static Action<string> productIdHandler;

	void Awake()
	{
		Instance = this;
	}

	public void RequestProductData()
	{
		// Each returned product updates the shop's price by product id. The loop is skipped when
		// the list is null, and each update is skipped while no ShopManager exists.
		IAP.requestProductData(skus, skus, productList => {
			if(productList != null)
			{
				for(int i=0;i<productList.Count;i++)
				{
					if(ShopManager.instance != null)
						ShopManager.instance.UpdateCashPrice(productList[i].productId,productList[i].price,productList[i].priceValue,productList[i].currencyCode);
				}
			}
		});
	}
	
	/// <summary>
	/// The Price's sku, currencyCode and value feed both the store call and the analytics hits.
	/// </summary>
	public void PurchaseConsumable(Price price, Action ItemBuyHandler)
	{
		GoogleAnalytics.shouldGoBackground = false;
		
		IAP.purchaseConsumableProduct(price.sku, delegate(bool didSucceed, string error) {
			
			GoogleAnalytics.shouldGoBackground = true;

			if (didSucceed)
			{
				ItemBuyHandler();
				UIManager.HidePopupBuying();

				// A successful purchase also grants ad-free days, looked up by SKU.
				AdManager.Instance.AddPurchaseDays(AdManager.Instance.getFreeDaysPerSku(price.sku));

				// latestTransaction holds whatever order id CheckAndroid last recorded, or is
				// empty if CheckAndroid never ran.
				GoogleAnalytics.Client.SendTransactionHit(latestTransaction, "Store", price.currencyCode, price.value, 0f, 0f);
				GoogleAnalytics.Client.SendItemHit(latestTransaction, price.sku, price.sku, price.value, 1, "Consumable", price.currencyCode);
			}
			else
			{
				UIManager.HidePopupBuying();
				UIManager.ShowPopupBuyingError();

			}
		});

	}

	public void PurchaseNonConsumable(Price price, Action ItemBuyHandler)
	{
		GoogleAnalytics.shouldGoBackground = false;
		
		IAP.purchaseNonconsumableProduct(price.sku, delegate(bool didSucceed, string error) {
			
			GoogleAnalytics.shouldGoBackground = true;
			
			if (didSucceed)
			{
				ItemBuyHandler();
				UIManager.HidePopupBuying();

				AdManager.Instance.AddPurchaseDays(AdManager.Instance.getFreeDaysPerSku(price.sku));

				GoogleAnalytics.Client.SendTransactionHit(latestTransaction, "Store", price.currencyCode, price.value, 0f, 0f);
				GoogleAnalytics.Client.SendItemHit(latestTransaction, price.sku, price.sku, price.value, 1, "NonConsumable", price.currencyCode);
			}
			else
			{
				UIManager.HidePopupBuying();
				UIManager.ShowPopupBuyingError();
				
			}
		});
		
	}

	public void RestoreTransactions()
	{
		// Called once per restored product id; each id is passed to the shop to re-grant its super
		// power.
		IAP.restoreCompletedTransactions(productId => {
			ShopManager.instance.RestoreSuperPower(productId);
		});

	}



	/// ANDROID

	public static string androidKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	public static string verifyAndroidUrl = "http://www.verify-server.example/_val/verifyAndroid.php";
	public static string latestTransaction = string.Empty;
	
	public void CheckAndroid(GooglePurchase purchase, Action<bool,string> _purchaseCompletionAction) 
	{
		// Recorded before the server check, so the order id is kept even if the server rejects the
		// purchase.
		latestTransaction = purchase.orderId;
		
		StartCoroutine(CheckServerAndroid(purchase,_purchaseCompletionAction));
	}
	
	IEnumerator CheckServerAndroid(GooglePurchase purchase, Action<bool,string> _purchaseCompletionAction)
	{
		WWWForm form = new WWWForm();
		form.AddField("receipt",purchase.originalJson);
		form.AddField("signature",purchase.signature);
		form.AddField("publicKey",androidKey);

		WWW w = new WWW(verifyAndroidUrl, form);
		yield return w;
		if (w.error != null)
		{
			if (_purchaseCompletionAction != null)
				_purchaseCompletionAction (true, null);
		}
		else
		{
			// A response body of exactly "nolegit" reports failure to the callback; any other body
			// reports success.
			if (w.text.Equals("nolegit"))
			{
				if (_purchaseCompletionAction != null)
					_purchaseCompletionAction (false, null);
			}
			else
			{
				if (_purchaseCompletionAction != null)
					_purchaseCompletionAction (true, null);
			}
		}
	}
}
