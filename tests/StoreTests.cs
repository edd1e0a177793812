/*
 * Exercises InAppManager and AdManager against the IAP catalogue, the stub receipt server and the
 * ad network counter: price lookup, paid and unpaid purchases, restoring owned skus, Android
 * receipt checks and how often interstitials show. Each call is followed by a frame before its
 * results are read. PlayGames plays and leaves a given number of games, stepping a frame after
 * each start and each return to the menu.
 */
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
	static Price CoinsPrice ()
	{
		return new Price { sku = "coins_tier2", value = 1.99f, currencyCode = "EUR" };
	}

	void PlayGames (int games)
	{
		for (int i = 0; i < games; i++) {
			Play ();
			PlayerLoop.Frame ();
			UIManager.instance.BackToMenu ();
			PlayerLoop.Frame ();
		}
	}

	[Fact]
	public void RequestProductDataGivesTheShopEachCataloguePrice ()
	{
		// An empty catalogue leaves the shop's price map empty; with one product it holds one
		// Price for that sku and the raw store string in priceTexts.
		InAppManager.Instance.RequestProductData ();
		PlayerLoop.Frame ();
		Assert.Empty (ShopManager.instance.prices);
		IAP.AddToCatalogue (new IAPProduct { productId = "coins_tier2", price = "1,99 €", priceValue = 1.99f, currencyCode = "EUR" });
		InAppManager.Instance.RequestProductData ();
		PlayerLoop.Frame ();
		Price price = Assert.Single (ShopManager.instance.prices).Value;
		Assert.Equal (("coins_tier2", 1.99f, "EUR"), (price.sku, price.value, price.currencyCode));
		Assert.Equal ("1,99 €", ShopManager.instance.priceTexts ["coins_tier2"]);
	}

	[Fact]
	public void PaidPurchasesRunTheHandlerAndGiveTheSkusAdFreeDays ()
	{
		IAP.SetPaid (true);
		foreach (string sku in new[] { "coins_tier2", "superpower_revive" })
			IAP.AddToCatalogue (new IAPProduct { productId = sku });
		UIManager.instance.popupBuying.SetActive (true);
		// Right after the call the analytics background flag is still false; after both purchases
		// and their frames it is true.
		InAppManager.Instance.PurchaseConsumable (CoinsPrice (), () => gm.AddCoinsStore (1000));
		Assert.False (GoogleAnalytics.shouldGoBackground);
		PlayerLoop.Frame ();
		InAppManager.Instance.PurchaseNonConsumable (new Price { sku = "superpower_revive", value = 2.99f, currencyCode = "EUR" }, () => gm.HasMedallion = true);
		PlayerLoop.Frame ();
		Assert.True (GoogleAnalytics.shouldGoBackground);
		Assert.Equal (1000, gm.TotalCoins);
		Assert.True (gm.HasMedallion);
		Assert.False (UIManager.instance.popupBuying.activeSelf || UIManager.instance.popupBuyingError.activeSelf);
		// AdFreeUntil is stored as UTC ticks; after these two purchases it lies between 1.99 and 2
		// days ahead.
		TimeSpan adFree = new DateTime (long.Parse (PlayerPrefs.GetString ("AdFreeUntil")), DateTimeKind.Utc) - DateTime.UtcNow;
		Assert.InRange (adFree.TotalDays, 1.99, 2.0);
		// Each purchase logs a transaction hit with store, currency, price and two zeros, then an
		// item hit with the sku as name and code, quantity 1 and its kind. Both use the id read
		// once afterwards, so both purchases must log the same latestTransaction.
		string[] hits = GoogleAnalytics.Client.hits.FindAll (h => h.kind == "transaction" || h.kind == "item").ConvertAll (h => h.ToString ()).ToArray ();
		string id = InAppManager.latestTransaction;
		Assert.Equal (new[] {
			"transaction: " + id + ", Store, EUR, 1.99, 0, 0",
			"item: " + id + ", coins_tier2, coins_tier2, 1.99, 1, Consumable, EUR",
			"transaction: " + id + ", Store, EUR, 2.99, 0, 0",
			"item: " + id + ", superpower_revive, superpower_revive, 2.99, 1, NonConsumable, EUR"
		}, hits);
	}

	[Fact]
	public void UnpaidPurchasesShowTheErrorAndSkipTheHandler ()
	{
		int handled = 0;
		// Neither purchase is paid: no handler runs, the buying popup gives way to the error
		// popup, and no ad-free days or transaction hits are recorded.
		InAppManager.Instance.PurchaseConsumable (CoinsPrice (), () => handled++);
		PlayerLoop.Frame ();
		UIManager.instance.popupBuying.SetActive (true);
		InAppManager.Instance.PurchaseNonConsumable (CoinsPrice (), () => handled++);
		PlayerLoop.Frame ();
		Assert.Equal (0, handled);
		Assert.True (GoogleAnalytics.shouldGoBackground);
		Assert.False (UIManager.instance.popupBuying.activeSelf);
		Assert.True (UIManager.instance.popupBuyingError.activeSelf);
		Assert.False (PlayerPrefs.HasKey ("AdFreeUntil"));
		Assert.DoesNotContain (GoogleAnalytics.Client.hits, h => h.kind == "transaction" || h.kind == "item");
	}

	[Fact]
	public void RestoreGivesBackEachOwnedSuperpowerAndSavesIt ()
	{
		// Restore with nothing owned sets no flag; with the four skus owned it sets all four and
		// saves each as 1, checked together rather than sku by sku.
		InAppManager.Instance.RestoreTransactions ();
		PlayerLoop.Frame ();
		Assert.False (gm.HasMidas || gm.HasMedallion || gm.HasNoAds || gm.HasPractice);
		foreach (string sku in new[] { "superpower_doublecoins", "superpower_revive_discount", "superpower_removeads", "superpower_unlockpractice_discount" })
			IAP.MarkOwned (sku);
		InAppManager.Instance.RestoreTransactions ();
		PlayerLoop.Frame ();
		Assert.True (gm.HasMidas && gm.HasMedallion && gm.HasNoAds && gm.HasPractice);
		foreach (string key in new[] { "HasMidas", "HasMedallion", "HasNoAds", "HasPractice" })
			Assert.Equal (1, PlayerPrefs.GetInt (key));
	}

	[Fact]
	public void ReceiptCheckPostsTheReceiptAndNolegitGivesFalse ()
	{
		// The verify URL is pointed at the stub server's address before the check starts.
		InAppManager.verifyAndroidUrl = StubServer.Start () + "_val/verifyAndroid.php";
		bool? legit = null;
		GooglePurchase purchase = new GooglePurchase { orderId = "GPA.1234-5678", originalJson = "{\"orderId\":\"GPA.1234-5678\"}", signature = "c2lnbmF0dXJl" };
		// latestTransaction takes the order id as soon as the check starts, before any answer.
		InAppManager.Instance.CheckAndroid (purchase, (ok, error) => legit = ok);
		Assert.Equal ("GPA.1234-5678", InAppManager.latestTransaction);
		// The answer is polled frame by frame for up to 15 seconds of wall time, sleeping briefly
		// each pass.
		Stopwatch clock = Stopwatch.StartNew ();
		while (legit == null && clock.Elapsed.TotalSeconds < 15) {
			PlayerLoop.Frame ();
			Thread.Sleep (1);
		}
		// The check reports false for the stub's reply, and the posted form must carry
		// originalJson as receipt, the signature, and androidKey as publicKey.
		Assert.False (legit);
		// The received list is searched under a lock on it, taking the last request to the verify
		// path.
		lock (StubServer.received) {
			StubServer.Request request = StubServer.received.FindLast (r => r.path == "/_val/verifyAndroid.php");
			Assert.Equal (purchase.originalJson, request.fields ["receipt"]);
			Assert.Equal (purchase.signature, request.fields ["signature"]);
			Assert.Equal (InAppManager.androidKey, request.fields ["publicKey"]);
		}
	}

	[Fact]
	public void EveryThirdGameShowsAnAdUnlessNoAdsWasBought ()
	{
		// Two games show no interstitial and the third shows one; with HasNoAds set, three more
		// games add none.
		PlayGames (2);
		Assert.Equal (0, AdNetwork.interstitialsShown);
		PlayGames (1);
		Assert.Equal (1, AdNetwork.interstitialsShown);
		gm.HasNoAds = true;
		PlayGames (3);
		Assert.Equal (1, AdNetwork.interstitialsShown);
	}

	[Fact]
	public void NoAdsWhilePurchaseDaysRemainAfterARestart ()
	{
		// Ad-free days for coins_tier1 are added, then gm is rebuilt so they are read back from
		// storage; three games, enough for an ad otherwise, show none.
		AdManager.Instance.AddPurchaseDays (AdManager.Instance.getFreeDaysPerSku ("coins_tier1"));
		PlayerPrefs.path = PlayerPrefs.path;
		gm = Scene.Build ();
		PlayerLoop.Frame ();
		PlayGames (3);
		Assert.Equal (0, AdNetwork.interstitialsShown);
	}
}
