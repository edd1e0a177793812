using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AdManager : MonoBehaviour
{
	public static AdManager Instance;

	// PlayerPrefs key of the end of the ad-free time bought with purchases (UTC ticks, as text).
	const string AD_FREE_UNTIL_KEY = "AdFreeUntil";

	// An interstitial shows every gamesBetweenAds games.
	public int gamesBetweenAds = 3;
	public int gamesPlayed = 0;

	// Ad-free days each SKU gives when bought: skus[i] gives freeDays[i]; other SKUs give none.
	public string[] skus;
	public int[] freeDays;

	void Awake ()
	{
		Instance = this;
	}

	public void GamePlayed ()
	{
		gamesPlayed++;
		if (gamesPlayed % gamesBetweenAds == 0 && !GameManager.SharedInstance ().HasNoAds && DateTime.UtcNow >= AdFreeUntil ()) {
			AdNetwork.ShowInterstitial ();
		}
	}

	public void AddPurchaseDays (int days)
	{
		DateTime from = AdFreeUntil ();
		if (from < DateTime.UtcNow) {
			from = DateTime.UtcNow;
		}
		PlayerPrefs.SetString (AD_FREE_UNTIL_KEY, from.AddDays (days).Ticks.ToString ());
		PlayerPrefs.Save ();
	}

	public int getFreeDaysPerSku (string sku)
	{
		int index = Array.IndexOf (skus, sku);
		if (index < 0) {
			return 0;
		}
		return freeDays [index];
	}

	DateTime AdFreeUntil ()
	{
		return new DateTime (long.Parse (PlayerPrefs.GetString (AD_FREE_UNTIL_KEY, "0")), DateTimeKind.Utc);
	}
}
