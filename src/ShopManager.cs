using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopManager : MonoBehaviour
{
	public static ShopManager instance;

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

	// What the store said each SKU costs.
	public Dictionary<string, Price> prices = new Dictionary<string, Price> ();
	public Dictionary<string, string> priceTexts = new Dictionary<string, string> ();

	void Awake ()
	{
		instance = this;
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
}
