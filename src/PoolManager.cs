using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Keeps a world's pieces until the LevelManager lays them: its tracks (regular ones of every
// discipline, switch tracks for each pair of disciplines, tutorial tracks), its skybox and sea.
// The items pool (not tagged) keeps the coins instead. A piece in use is active, a free one
// inactive.
public class PoolManager : MonoBehaviour
{
	public Transform mTransform;
	public Transform skybox;
	public Animator sea;
	public List<Track> tracks = new List<Track> ();
	public List<Track> switchTracks = new List<Track> ();
	// Laid in this order in the tutorial, once SortTutorialTracks has put them in it.
	public List<Track> tutorialTracks = new List<Track> ();

	// The items pool: how many coins it spawns and what they look like (normal and doubled).
	public int coinInstances = 0;
	public Material coinMaterial;
	public Material coinx2Material;
	[HideInInspector]
	public List<GameObject> coins = new List<GameObject> ();
	// The items pool's powerups, inactive until laid.
	public List<Powerup> powerups = new List<Powerup> ();

	void Awake ()
	{
		mTransform = transform;
	}

	/// <summary>
	/// Creates that many coins, inactive, kept under the pool until they are laid.
	/// </summary>
	public void SpawnCoins (int count)
	{
		for (int i = 0; i < count; i++) {
			GameObject coin = new GameObject ("Coin");
			coin.tag = "Coin";
			coin.AddComponent<MeshRenderer> ().sharedMaterial = coinMaterial;
			BoxCollider coinCollider = coin.AddComponent<BoxCollider> ();
			coinCollider.isTrigger = true;
			coin.transform.parent = mTransform;
			coin.SetActive (false);
			coins.Add (coin);
		}
	}

	/// <summary>
	/// Orders the tutorial tracks as the tutorial lays them: by the place of their discipline in the
	/// game's minigame sequence (the tutorial's fixed rotation), and within one discipline by name.
	/// </summary>
	public void SortTutorialTracks ()
	{
		List<GameManager.minigameType> sequence = GameManager.SharedInstance ().minigameSequence;
		tutorialTracks.Sort (delegate (Track a, Track b) {
			int order = SequencePlace (sequence, a.minigame).CompareTo (SequencePlace (sequence, b.minigame));
			if (order != 0) {
				return order;
			}
			return string.CompareOrdinal (a.name, b.name);
		});
	}

	int SequencePlace (List<GameManager.minigameType> sequence, GameManager.minigameType minigame)
	{
		int place = sequence.IndexOf (minigame);
		return place < 0 ? sequence.Count : place;
	}

	/// <summary>
	/// A random switch track leading from one discipline to the other, preferring one that is not
	/// laid out.
	/// </summary>
	public Track GetRandomSwitchTrack (GameManager.minigameType from, GameManager.minigameType to)
	{
		List<Track> free = new List<Track> ();
		List<Track> all = new List<Track> ();
		for (int i = 0; i < switchTracks.Count; i++) {
			if (switchTracks [i].minigame == from && switchTracks [i].minigameTo == to) {
				all.Add (switchTracks [i]);
				if (!switchTracks [i].gameObject.activeSelf) {
					free.Add (switchTracks [i]);
				}
			}
		}
		if (free.Count > 0) {
			return free [Random.Range (0, free.Count)];
		}
		if (all.Count > 0) {
			return all [Random.Range (0, all.Count)];
		}
		return null;
	}
}
