/*
 * Keeps each leaderboard's (name, score) entries in memory. The first lookup of any board fills
 * every board from the friends' scores; SendScore then adds the player's entry by name or raises
 * it, and GenerateUsersForLeaderboard returns a sorted copy of a board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookManager : MonoBehaviour
{
	public enum Leaderboard
	{
		TRIATHLON,
		PRACTICE_RUN,
		PRACTICE_BIKE,
		PRACTICE_SWIM
	}

	public static FacebookManager Instance;

	public string playerName = "Me";
	// Friends' scores: friendNames[i] scored friendScores[i] on friendBoards[i].
	public Leaderboard[] friendBoards;
	public string[] friendNames;
	public float[] friendScores;

	// Each board's entries (name, score), filled from the friends' scores on first use.
	public Dictionary<Leaderboard, List<KeyValuePair<string, float>>> boards;

	void Awake ()
	{
		Instance = this;
	}

	public void SendScore (float score, Leaderboard leaderboard)
	{
		List<KeyValuePair<string, float>> entries = GetBoard (leaderboard);
		// Entries are matched by name alone, so a friend named like playerName counts as the
		// player's entry.
		int index = entries.FindIndex (entry => entry.Key == playerName);
		if (index < 0) {
			entries.Add (new KeyValuePair<string, float> (playerName, score));
		}
		else if (score > entries [index].Value) {
			entries [index] = new KeyValuePair<string, float> (playerName, score);
		}
	}

	// The board's entries, best first, as a List<KeyValuePair<string, float>> of (name, score).
	public object GenerateUsersForLeaderboard (Leaderboard leaderboard)
	{
		// The copy is sorted so the stored board keeps its own order.
		List<KeyValuePair<string, float>> users = new List<KeyValuePair<string, float>> (GetBoard (leaderboard));
		users.Sort ((a, b) => b.Value.CompareTo (a.Value));
		return users;
	}

	List<KeyValuePair<string, float>> GetBoard (Leaderboard leaderboard)
	{
		if (boards == null) {
			boards = new Dictionary<Leaderboard, List<KeyValuePair<string, float>>> ();
			foreach (Leaderboard board in System.Enum.GetValues (typeof (Leaderboard))) {
				boards [board] = new List<KeyValuePair<string, float>> ();
			}
			// Runs once, and reads friendBoards and friendScores at every index of friendNames.
			for (int i = 0; i < friendNames.Length; i++) {
				boards [friendBoards [i]].Add (new KeyValuePair<string, float> (friendNames [i], friendScores [i]));
			}
		}
		return boards [leaderboard];
	}
}
