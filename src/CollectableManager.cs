using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class CollectableManager : MonoBehaviour
{
	public enum statType
	{
		SCORE,
		COINS_PICKED,
		CLOSE_CALLS,
		DEATHS,
		GAMES_STARTED,
		GAMES_COMPLETE,
		COMPLETE_TRIATHLON,
		MINIGAME01_PLAYED,
		MINIGAME02_PLAYED,
		MINIGAME04_PLAYED,
		TOWER_2_FOR_SECONDS,
		TOWER_3_FOR_SECONDS,
		PICKUP_SHIELD_LET_IT_END
	}

	// The value of each stat, indexed by (int)statType.
	public float[] stats = new float[System.Enum.GetValues (typeof (statType)).Length];

	// Each mission is "<statType> <target>": it is done when its progress reaches the target.
	public string[] missionPool;
	public int maxActiveMissions = 3;
	public bool getNewMissionsOnLevelReset = false;
	public List<object> activeMissionList = new List<object> ();
	// Progress of each active mission, in the order of activeMissionList.
	public List<float> missionProgress = new List<float> ();

	public void AddValue (statType type, float value)
	{
		stats [(int)type] += value;
		for (int i = 0; i < activeMissionList.Count; i++) {
			if (MissionStat (activeMissionList [i]) == type) {
				SetProgress (i, missionProgress [i] + value);
			}
		}
	}

	public void SetValue (statType type, float value)
	{
		stats [(int)type] = value;
		for (int i = 0; i < activeMissionList.Count; i++) {
			if (MissionStat (activeMissionList [i]) == type) {
				SetProgress (i, value);
			}
		}
	}

	public void GetNewMissions ()
	{
		List<string> candidates = new List<string> ();
		foreach (string mission in missionPool) {
			if (!activeMissionList.Contains (mission)) {
				candidates.Add (mission);
			}
		}
		while (activeMissionList.Count < maxActiveMissions && candidates.Count > 0) {
			int index = Random.Range (0, candidates.Count);
			activeMissionList.Add (candidates [index]);
			missionProgress.Add (0f);
			candidates.RemoveAt (index);
		}
	}

	// Drops the missions that are done, or every active mission when removeAll is set.
	public void ResetActiveMissions (bool removeAll)
	{
		for (int i = activeMissionList.Count - 1; i >= 0; i--) {
			if (removeAll || missionProgress [i] >= MissionTarget (activeMissionList [i])) {
				activeMissionList.RemoveAt (i);
				missionProgress.RemoveAt (i);
			}
		}
	}

	void SetProgress (int index, float progress)
	{
		// A mission that is done stays done until ResetActiveMissions drops it.
		float target = MissionTarget (activeMissionList [index]);
		if (missionProgress [index] >= target) {
			return;
		}
		missionProgress [index] = progress;
	}

	static statType MissionStat (object mission)
	{
		return (statType)System.Enum.Parse (typeof (statType), ((string)mission).Split (' ') [0]);
	}

	static float MissionTarget (object mission)
	{
		return float.Parse (((string)mission).Split (' ') [1], CultureInfo.InvariantCulture);
	}
}
