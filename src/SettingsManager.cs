/*
 * Saves the player's progress to PlayerPrefs and, at Start, loads it back into the GameManager,
 * the ShopManager, the missions and the achievements. Each loaded value falls back to what the
 * object already holds when its key is absent. Flags are stored as 1 or 0, missions as a
 * '|'-joined list with a parallel '|'-joined progress string, and achievements as a comma-joined
 * list. The static Save methods write their keys, and they flush to disk only when saveNow is
 * true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class SettingsManager : MonoBehaviour
{
	public bool isMusicActive = true;

	// Puts the saved stats, inventory, missions and achievements back. It only sets values, so it
	// does not matter whether GameManager.Start has run before.
	void Start ()
	{
		GameManager gm = GameManager.SharedInstance ();
		gm.MaxScore = PlayerPrefs.GetFloat ("MaxScore", gm.MaxScore);
		gm.MaxScoreMG1 = PlayerPrefs.GetFloat ("MaxScoreMG1", gm.MaxScoreMG1);
		gm.MaxScoreMG2 = PlayerPrefs.GetFloat ("MaxScoreMG2", gm.MaxScoreMG2);
		gm.MaxScoreMG4 = PlayerPrefs.GetFloat ("MaxScoreMG4", gm.MaxScoreMG4);
		gm.TotalCoins = PlayerPrefs.GetInt ("TotalCoins", gm.TotalCoins);
		gm.TotalDiamonds = PlayerPrefs.GetInt ("TotalDiamonds", gm.TotalDiamonds);
		gm.TotalHookCoins = PlayerPrefs.GetInt ("TotalHookCoins", gm.TotalHookCoins);
		gm.scoreMultiplier = PlayerPrefs.GetFloat ("ScoreMultiplier", gm.scoreMultiplier);
		gm.totalGamesPlayed = PlayerPrefs.GetInt ("TotalGamesPlayed", gm.totalGamesPlayed);

		if (PlayerPrefs.HasKey ("Achievements")) {
			// RemoveEmptyEntries makes an empty saved string give no achievements at all. Each
			// name here was written by SaveAchievementList.
			foreach (string achievement in PlayerPrefs.GetString ("Achievements").Split (new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)) {
				GameSocialManager.CompleteAchievement (achievement, false);
			}
		}

		gm.HasLondon = LoadBool ("HasLondon", gm.HasLondon);
		gm.HasTokyo = LoadBool ("HasTokyo", gm.HasTokyo);
		gm.HasMoscow = LoadBool ("HasMoscow", gm.HasMoscow);
		gm.HasMidas = LoadBool ("HasMidas", gm.HasMidas);
		gm.HasMedallion = LoadBool ("HasMedallion", gm.HasMedallion);
		gm.HasPractice = LoadBool ("HasPractice", gm.HasPractice);
		gm.HasNoAds = LoadBool ("HasNoAds", gm.HasNoAds);
		gm.HasUnlockWorlds = LoadBool ("HasUnlockWorlds", gm.HasUnlockWorlds);
		gm.HasFullShield = LoadBool ("HasFullShield", gm.HasFullShield);
		// Owning a full shield arms it again on load. SaveInventory keeps it owned only while it
		// is still armed.
		gm.IsFullShieldActive = gm.HasFullShield;
		gm.MagnetLevel = PlayerPrefs.GetInt ("MagnetLevel", gm.MagnetLevel);
		gm.BoostLevel = PlayerPrefs.GetInt ("BoostLevel", gm.BoostLevel);
		gm.ShieldLevel = PlayerPrefs.GetInt ("ShieldLevel", gm.ShieldLevel);
		gm.Coinsx2Level = PlayerPrefs.GetInt ("Coinsx2Level", gm.Coinsx2Level);
		gm.CoinColorLevel = PlayerPrefs.GetInt ("CoinColorLevel", gm.CoinColorLevel);
		// Runs after CoinColorLevel is loaded, so it sees the saved level.
		gm.SetCoinColorDistances ();
		ShopManager shop = ShopManager.instance;
		shop.magnetImproved = LoadBool ("MagnetImproved", shop.magnetImproved);
		shop.boostImproved = LoadBool ("BoostImproved", shop.boostImproved);
		shop.tempShieldImproved = LoadBool ("TempShieldImproved", shop.tempShieldImproved);
		shop.coinsx2PowerupImproved = LoadBool ("Coinsx2PowerupImproved", shop.coinsx2PowerupImproved);
		// An improved powerup keeps its raised spawn chance (ShopManager.Buy).
		gm.curMagnetSpawnProc = shop.magnetImproved ? 1f : gm.curMagnetSpawnProc;
		gm.curBoostSpawnProc = shop.boostImproved ? 1f : gm.curBoostSpawnProc;
		gm.curTempShieldSpawnProc = shop.tempShieldImproved ? 1f : gm.curTempShieldSpawnProc;
		gm.curCoinsx2PowerupSpawnProc = shop.coinsx2PowerupImproved ? 1f : gm.curCoinsx2PowerupSpawnProc;
		shop.reviveCount = PlayerPrefs.GetInt ("ReviveCount", shop.reviveCount);
		shop.bombCount = PlayerPrefs.GetInt ("BombCount", shop.bombCount);

		CollectableManager missions = gm.collectableManager;
		// The mission list is rebuilt only when a saved one exists; otherwise the
		// CollectableManager keeps its own. The progress is split without dropping empty entries,
		// so its indexes stay matched to the missions. For example, Missions "a|b" with
		// MissionProgress "0.5|2" gives a at 0.5 and b at 2.
		if (PlayerPrefs.HasKey ("Missions")) {
			missions.activeMissionList.Clear ();
			missions.missionProgress.Clear ();
			string[] progress = PlayerPrefs.GetString ("MissionProgress").Split ('|');
			string[] list = PlayerPrefs.GetString ("Missions").Split (new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < list.Length; i++) {
				missions.activeMissionList.Add (list [i]);
				// Parsed in the invariant culture to match SaveMissionList. The progress string
				// needs at least as many entries as the mission list.
				missions.missionProgress.Add (float.Parse (progress [i], CultureInfo.InvariantCulture));
			}
		}
		// Asks for new missions whenever fewer than maxActiveMissions are active, for example on a
		// first run with nothing saved.
		if (missions.activeMissionList.Count < missions.maxActiveMissions) {
			missions.GetNewMissions ();
		}
	}

	/// <summary>
	/// Writes the scores, the currency totals, the multiplier and the games count. Without saveNow,
	/// they reach disk only on a later PlayerPrefs.Save.
	/// </summary>
	public static void SaveGameStats (bool saveNow)
	{
		GameManager gm = GameManager.SharedInstance ();
		PlayerPrefs.SetFloat ("MaxScore", gm.MaxScore);
		PlayerPrefs.SetFloat ("MaxScoreMG1", gm.MaxScoreMG1);
		PlayerPrefs.SetFloat ("MaxScoreMG2", gm.MaxScoreMG2);
		PlayerPrefs.SetFloat ("MaxScoreMG4", gm.MaxScoreMG4);
		PlayerPrefs.SetInt ("TotalCoins", gm.TotalCoins);
		PlayerPrefs.SetInt ("TotalDiamonds", gm.TotalDiamonds);
		PlayerPrefs.SetInt ("TotalHookCoins", gm.TotalHookCoins);
		PlayerPrefs.SetFloat ("ScoreMultiplier", gm.scoreMultiplier);
		PlayerPrefs.SetInt ("TotalGamesPlayed", gm.totalGamesPlayed);
		if (saveNow) {
			PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// Writes the two parallel strings that Start reads back. Each progress value is written in the
	/// invariant culture, so 2.5 becomes "2.5" in any locale.
	/// </summary>
	public static void SaveMissionList (bool saveNow)
	{
		CollectableManager missions = GameManager.SharedInstance ().collectableManager;
		List<string> progress = new List<string> ();
		foreach (float value in missions.missionProgress) {
			progress.Add (value.ToString (CultureInfo.InvariantCulture));
		}
		PlayerPrefs.SetString ("Missions", string.Join ("|", missions.activeMissionList));
		PlayerPrefs.SetString ("MissionProgress", string.Join ("|", progress));
		if (saveNow) {
			PlayerPrefs.Save ();
		}
	}

	public static void SaveAchievementList (bool saveNow)
	{
		PlayerPrefs.SetString ("Achievements", string.Join (",", GameSocialManager.completedAchievements));
		if (saveNow) {
			PlayerPrefs.Save ();
		}
	}

	// savedBy names who saves (object and method), like "GameManager, EndGame".
	public static void SaveInventory (string savedBy, bool saveNow)
	{
		GameManager gm = GameManager.SharedInstance ();
		SaveBool ("HasLondon", gm.HasLondon);
		SaveBool ("HasTokyo", gm.HasTokyo);
		SaveBool ("HasMoscow", gm.HasMoscow);
		SaveBool ("HasMidas", gm.HasMidas);
		SaveBool ("HasMedallion", gm.HasMedallion);
		SaveBool ("HasPractice", gm.HasPractice);
		SaveBool ("HasNoAds", gm.HasNoAds);
		SaveBool ("HasUnlockWorlds", gm.HasUnlockWorlds);
		// A full shield that took its hit is not kept.
		SaveBool ("HasFullShield", gm.HasFullShield && gm.IsFullShieldActive);
		PlayerPrefs.SetInt ("MagnetLevel", gm.MagnetLevel);
		PlayerPrefs.SetInt ("BoostLevel", gm.BoostLevel);
		PlayerPrefs.SetInt ("ShieldLevel", gm.ShieldLevel);
		PlayerPrefs.SetInt ("Coinsx2Level", gm.Coinsx2Level);
		PlayerPrefs.SetInt ("CoinColorLevel", gm.CoinColorLevel);
		ShopManager shop = ShopManager.instance;
		SaveBool ("MagnetImproved", shop.magnetImproved);
		SaveBool ("BoostImproved", shop.boostImproved);
		SaveBool ("TempShieldImproved", shop.tempShieldImproved);
		SaveBool ("Coinsx2PowerupImproved", shop.coinsx2PowerupImproved);
		PlayerPrefs.SetInt ("ReviveCount", shop.reviveCount);
		PlayerPrefs.SetInt ("BombCount", shop.bombCount);
		if (saveNow) {
			PlayerPrefs.Save ();
		}
	}

	static void SaveBool (string key, bool value)
	{
		PlayerPrefs.SetInt (key, value ? 1 : 0);
	}

	/// <summary>
	/// A missing key returns current, so LoadBool("HasLondon", true) stays true on a fresh install.
	/// Once the key exists, only a stored 1 reads as true.
	/// </summary>
	static bool LoadBool (string key, bool current)
	{
		return PlayerPrefs.GetInt (key, current ? 1 : 0) == 1;
	}
}
