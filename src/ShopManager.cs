using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopManager : MonoBehaviour
{
	// What the shop's buttons sell for the bank's coins or diamonds.
	public enum item
	{
		MAGNET,
		BOOST,
		SHIELD,
		COINSX2,
		COINCOLOR,
		MAGNET_IMPROVED,
		BOOST_IMPROVED,
		TEMP_SHIELD_IMPROVED,
		COINSX2_IMPROVED,
		FULL_SHIELD,
		REVIVE,
		BOMB,
		LONDON,
		TOKYO,
		MOSCOW
	}

	public static ShopManager instance;

	// Each item's price, in the order of item: in coins, or in diamonds for the diamond items.
	public int[] itemPrices;
	public List<item> diamondItems = new List<item> ();

	// Powerup upgrades bought in the shop: an improved powerup keeps its raised spawn chance between games.
	public bool magnetImproved = false;
	public bool boostImproved = false;
	public bool tempShieldImproved = false;
	public bool coinsx2PowerupImproved = false;

	// Single-use items in stock.
	public int reviveCount = 0;
	public int bombCount = 0;

	// The world ambients' buy buttons and the buttons that activate them for free once the worlds are unlocked.
	public GameObject[] ambientBuyButtons;
	public GameObject[] ambientFreeButtons;
	// The worlds' pools, in the order of AmbientManager.world.
	public PoolManager[] worldPools;

	// What the store said each SKU costs.
	public Dictionary<string, Price> prices = new Dictionary<string, Price> ();
	public Dictionary<string, string> priceTexts = new Dictionary<string, string> ();
	// The cash buttons' price labels, each named after its SKU.
	public TextMesh[] cashPriceLabels;
	// What coins_tier1 to 5 and diamonds_tier1 to 5 give.
	public int[] storeCoins;
	public int[] storeDiamonds;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		InAppManager.Instance.RequestProductData ();
	}

	public int ReviveCount {
		get {
			return reviveCount;
		}
	}

	public int BombCount {
		get {
			return bombCount;
		}
	}

	public void UpdateCashPrice (string sku, string price, float value, string currencyCode)
	{
		prices [sku] = new Price { sku = sku, value = value, currencyCode = currencyCode };
		priceTexts [sku] = price;
		foreach (TextMesh label in cashPriceLabels) {
			if (label.name == sku) {
				label.text = priceTexts [sku];
			}
		}
	}

	// A cash button: buys its SKU at the store's price, with the buying popup shown while the store answers.
	public void BuyWithCash (string sku)
	{
		GameManager gm = GameManager.SharedInstance ();
		int tier = sku [sku.Length - 1] - '1';
		// The store gave no price for it: nothing to buy.
		if (!prices.ContainsKey (sku))
			return;
		UIManager.instance.popupBuying.SetActive (true);
		if (sku.StartsWith ("coins_tier")) {
			InAppManager.Instance.PurchaseConsumable (prices [sku], () => gm.AddCoinsStore (storeCoins [tier]));
		} else if (sku.StartsWith ("diamonds_tier")) {
			InAppManager.Instance.PurchaseConsumable (prices [sku], () => gm.AddDiamondsStore (storeDiamonds [tier]));
		} else {
			InAppManager.Instance.PurchaseNonConsumable (prices [sku], () => RestoreSuperPower (sku));
		}
	}

	// A shop button: pays the item's price from the bank, if there is enough, and gives the item.
	public void Buy (item bought)
	{
		GameManager gm = GameManager.SharedInstance ();
		int max = gm.maxPowerupLevel;
		// What can't be bought again, in the order of item: a powerup at its last level, or an item owned.
		bool[] owned = { gm.MagnetLevel >= max, gm.BoostLevel >= max, gm.ShieldLevel >= max, gm.Coinsx2Level >= max, gm.CoinColorLevel >= max,
			magnetImproved, boostImproved, tempShieldImproved, coinsx2PowerupImproved, gm.IsFullShieldActive, false, false, gm.HasLondon, gm.HasTokyo, gm.HasMoscow };
		int price = itemPrices [(int)bought];
		bool diamonds = diamondItems.Contains (bought);
		if (owned [(int)bought] || (diamonds ? gm.TotalDiamonds : gm.TotalCoins) < price)
			return;
		if (diamonds) {
			gm.TotalDiamonds -= price;
		} else {
			gm.TotalCoins -= price;
		}
		switch (bought) {
			case item.MAGNET:
				gm.MagnetLevel++;
				break;
			case item.BOOST:
				gm.BoostLevel++;
				break;
			case item.SHIELD:
				gm.ShieldLevel++;
				break;
			case item.COINSX2:
				gm.Coinsx2Level++;
				break;
			case item.COINCOLOR:
				gm.CoinColorLevel++;
				gm.SetCoinColorDistances ();
				break;
			// An improved powerup's spawn chance is raised to 1: sure to spawn after
			// LevelManager.tracksWithoutPowerups tracks without one (GetRandomPowerupType).
			case item.MAGNET_IMPROVED:
				magnetImproved = true;
				gm.curMagnetSpawnProc = 1f;
				break;
			case item.BOOST_IMPROVED:
				boostImproved = true;
				gm.curBoostSpawnProc = 1f;
				break;
			case item.TEMP_SHIELD_IMPROVED:
				tempShieldImproved = true;
				gm.curTempShieldSpawnProc = 1f;
				break;
			case item.COINSX2_IMPROVED:
				coinsx2PowerupImproved = true;
				gm.curCoinsx2PowerupSpawnProc = 1f;
				break;
			case item.FULL_SHIELD:
				gm.HasFullShield = gm.IsFullShieldActive = true;
				break;
			case item.REVIVE:
				reviveCount++;
				break;
			case item.BOMB:
				bombCount++;
				break;
			case item.LONDON:
				gm.HasLondon = true;
				break;
			case item.TOKYO:
				gm.HasTokyo = true;
				break;
			case item.MOSCOW:
				gm.HasMoscow = true;
				break;
		}
		SettingsManager.SaveGameStats (false);
		SettingsManager.SaveInventory (string.Format ("{0}, {1}", name, "Buy"), true);
	}

	public void RestoreSuperPower (string sku)
	{
		GameManager gm = GameManager.SharedInstance ();
		switch (sku) {
			case "superpower_doublecoins":
			case "superpower_doublecoins_discount":
				gm.HasMidas = true;
				break;
			case "superpower_revive":
			case "superpower_revive_discount":
				gm.HasMedallion = true;
				break;
			case "superpower_removeads":
			case "superpower_removeads_discount":
				gm.HasNoAds = true;
				break;
			case "superpower_unlockpractice":
			case "superpower_unlockpractice_discount":
				gm.HasPractice = true;
				break;
		}
		SettingsManager.SaveInventory (string.Format ("{0}, {1}", name, "RestoreSuperPower"), true);
	}

	public void ChangeActivateAmbientFree ()
	{
		bool free = GameManager.SharedInstance ().HasUnlockWorlds;
		foreach (GameObject button in ambientBuyButtons) {
			button.SetActive (!free);
		}
		foreach (GameObject button in ambientFreeButtons) {
			button.SetActive (free);
		}
	}

	// A world's button: changes to a world the player has, from the shop.
	public void ChooseWorld (AmbientManager.world world)
	{
		if (HasWorld (world)) {
			ChangeWorld (world, false);
		}
	}

	// Barcelona always; the others once bought.
	public bool HasWorld (AmbientManager.world world)
	{
		GameManager gm = GameManager.SharedInstance ();
		return new bool[] { true, gm.HasLondon, gm.HasTokyo, gm.HasMoscow } [(int)world];
	}

	// Changes to the world through SetWorld; play goes on with the run there (changeWorldAndPlay).
	public void ChangeWorld (AmbientManager.world world, bool play)
	{
		GameManager gm = GameManager.SharedInstance ();
		AmbientManager ambient = AmbientManager.Instance;
		// The world left behind is hidden; its sea with it (SetGame's ToggleSea).
		ambient.currentSkybox.gameObject.SetActive (false);
		worldPools [(int)ambient.currentWorld].gameObject.SetActive (false);
		PoolManager pool = worldPools [(int)world];
		pool.gameObject.SetActive (true);
		pool.skybox.gameObject.SetActive (true);
		ambient.currentWorld = world;
		ambient.changeWorldAndPlay = play;
		gm.isChangingWorld = true;
		gm.StartCoroutine (gm.SetWorld (pool));
	}
}
