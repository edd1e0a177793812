// The services part of the scene: sound, settings and saves, stats and missions, shop, ads, leaderboards and the in-app store.
using UnityEngine;
using System.Collections.Generic;

public static partial class Scene
{
	/// <summary>
	/// Each service gets its own object and component with its fields filled in; only the audio,
	/// settings and collectable managers are stored on gm.
	/// </summary>
	static void BuildServices (GameManager gm)
	{
		GameObject audioObject = new GameObject ("AudioManager");
		AudioManager audioManager = audioObject.AddComponent<AudioManager> ();
		// AudioManager.GetSource puts each AudioSource it creates under the holder that matches
		// the sound type, so sound effects and music stay apart under these two children.
		GameObject sfxObject = new GameObject ("SFX");
		sfxObject.transform.parent = audioObject.transform;
		GameObject musicObject = new GameObject ("MUSIC");
		musicObject.transform.parent = audioObject.transform;
		audioManager.sfxHolder = sfxObject.transform;
		audioManager.musicHolder = musicObject.transform;
		audioManager.powerupBoostMG1 = new AudioClip ("powerup_boost_mg1", 10f);
		audioManager.powerupBoostMG2 = new AudioClip ("powerup_boost_mg2", 10f);
		audioManager.powerupBoostMG4 = new AudioClip ("powerup_boost_mg4", 10f);
		audioManager.powerupShield = new AudioClip ("powerup_shield", 10f);
		audioManager.powerupMagnet = new AudioClip ("powerup_magnet", 10f);
		audioManager.jingleNewRecord = new AudioClip ("jingle_new_record", 4f);
		audioManager.jingleEndGame = new AudioClip ("jingle_end_game", 3f);
		audioManager.revive = new AudioClip ("revive", 1.5f);
		audioManager.coinPickup = new AudioClip ("coin_pickup", 0.3f);
		audioManager.mainMusic = new AudioClip[] { new AudioClip ("main_music_01", 120f), new AudioClip ("main_music_02", 130f) };
		// AudioManager.Start plays menuMusic[menuMusicIndex] looping as music, so each index must
		// point into its array; index 0 picks the first clip.
		audioManager.mainMusicIndex = 0;
		audioManager.menuMusic = new AudioClip[] { new AudioClip ("menu_music_01", 90f) };
		audioManager.menuMusicIndex = 0;
		audioManager.fadeTime = 0.5f;
		audioManager.coinPitch = 1f;
		// AudioManager.Update puts coinPitch back to coinPitchMinMax[0] once a second
		// (coinPitchResetTime) has passed without its timer being reset; in steps of 0.05, ten
		// steps span the range from 1 to 1.5.
		audioManager.coinPitchIncrease = 0.05f;
		audioManager.coinPitchMinMax = new float[] { 1f, 1.5f };
		audioManager.coinPitchResetTime = 1f;
		gm.audioManager = audioManager;

		GameObject settingsObject = new GameObject ("SettingsManager");
		SettingsManager settingsManager = settingsObject.AddComponent<SettingsManager> ();
		settingsManager.isMusicActive = true;
		gm.settingsManager = settingsManager;

		GameObject collectableObject = new GameObject ("CollectableManager");
		CollectableManager collectableManager = collectableObject.AddComponent<CollectableManager> ();
		// Each mission is a name and a count separated by one space, such as a goal of 100 for
		// COINS_PICKED.
		collectableManager.missionPool = new string[] {
			"SCORE 1000",
			"COINS_PICKED 100",
			"CLOSE_CALLS 3",
			"GAMES_STARTED 3",
			"MINIGAME02_PLAYED 2",
			"DEATHS 5"
		};
		collectableManager.maxActiveMissions = 3;
		collectableManager.getNewMissionsOnLevelReset = false;
		gm.collectableManager = collectableManager;

		GameObject shopObject = new GameObject ("ShopManager");
		ShopManager shopManager = shopObject.AddComponent<ShopManager> ();
		string[] worlds = { "London", "Tokyo", "Moscow" };
		// The buy and free arrays are indexed like worlds: entry i of each belongs to worlds[i].
		// At the start only the buy buttons show, because every free button is deactivated.
		shopManager.ambientBuyButtons = new GameObject[worlds.Length];
		shopManager.ambientFreeButtons = new GameObject[worlds.Length];
		for (int i = 0; i < worlds.Length; i++) {
			GameObject buyButton = new GameObject (worlds [i] + "Buy");
			buyButton.transform.parent = shopObject.transform;
			GameObject freeButton = new GameObject (worlds [i] + "Free");
			freeButton.transform.parent = shopObject.transform;
			freeButton.SetActive (false);
			shopManager.ambientBuyButtons [i] = buyButton;
			shopManager.ambientFreeButtons [i] = freeButton;
		}
		shopManager.reviveCount = 0;
		shopManager.bombCount = 0;
		// Powerup levels, upgrades, full shield, revive, bomb and worlds, in the order of ShopManager.item.
		shopManager.itemPrices = new int[] { 500, 500, 500, 500, 1000, 2000, 2000, 2000, 2000, 3000, 3, 3, 5000, 5000, 5000 };
		// REVIVE and BOMB are listed as diamond items, which is why their prices, the two entries
		// of 3, are far below the coin prices around them.
		shopManager.diamondItems = new List<ShopManager.item> { ShopManager.item.REVIVE, ShopManager.item.BOMB };
		// Five coin amounts and five diamond amounts, the same count as the coin and diamond tiers
		// among the SKUs below.
		shopManager.storeCoins = new int[] { 1000, 3000, 7000, 16000, 40000 };
		shopManager.storeDiamonds = new int[] { 5, 15, 35, 80, 200 };
		// The cash buttons' price labels, one for each SKU of the store.
		string[] skus = {
			"coins_tier1", "coins_tier2", "coins_tier3", "coins_tier4", "coins_tier5",
			"diamonds_tier1", "diamonds_tier2", "diamonds_tier3", "diamonds_tier4", "diamonds_tier5",
			"superpower_doublecoins", "superpower_revive", "superpower_removeads", "superpower_unlockpractice",
			"superpower_doublecoins_discount", "superpower_revive_discount", "superpower_removeads_discount", "superpower_unlockpractice_discount"
		};
		// ConvertAll keeps the order of skus, so cashPriceLabels[i] is the label of skus[i]: 18
		// labels under the shop object, each starting with empty text.
		shopManager.cashPriceLabels = System.Array.ConvertAll (skus, sku => InterfaceLabel (shopObject.transform, sku, Vector3.zero, ""));

		GameObject adObject = new GameObject ("AdManager");
		AdManager adManager = adObject.AddComponent<AdManager> ();
		// GamePlayed shows an interstitial on the 3rd, 6th, 9th game and so on, unless ads are
		// removed or bought ad-free time has not run out.
		adManager.gamesBetweenAds = 3;
		// getFreeDaysPerSku finds a SKU's index here and returns freeDays at that index, so both
		// arrays must keep the same length and order. For example, diamonds_tier4 is at index 8
		// and gives 5 days. A SKU that is not listed, such as any superpower SKU, gives 0.
		adManager.skus = new string[] {
			"coins_tier1", "coins_tier2", "coins_tier3", "coins_tier4", "coins_tier5",
			"diamonds_tier1", "diamonds_tier2", "diamonds_tier3", "diamonds_tier4", "diamonds_tier5"
		};
		adManager.freeDays = new int[] { 1, 2, 3, 5, 7, 1, 2, 3, 5, 7 };

		GameObject facebookObject = new GameObject ("FacebookManager");
		FacebookManager facebookManager = facebookObject.AddComponent<FacebookManager> ();
		facebookManager.playerName = "Me";
		// Board, name and score are parallel arrays: entry i of each describes one friend's score.
		// For example, index 4 is a score of 1200 on PRACTICE_BIKE.
		facebookManager.friendBoards = new FacebookManager.Leaderboard[] {
			FacebookManager.Leaderboard.TRIATHLON, FacebookManager.Leaderboard.TRIATHLON, FacebookManager.Leaderboard.TRIATHLON,
			FacebookManager.Leaderboard.PRACTICE_RUN, FacebookManager.Leaderboard.PRACTICE_BIKE, FacebookManager.Leaderboard.PRACTICE_SWIM
		};
		facebookManager.friendNames = new string[] { "Anna", "Marc", "Laia", "Anna", "Marc", "Laia" };
		facebookManager.friendScores = new float[] { 1500f, 3200f, 800f, 900f, 1200f, 600f };

		// The in-app store component is added with no fields set, and no reference to it is kept
		// here.
		new GameObject ("InAppManager").AddComponent<InAppManager> ();
	}
}
