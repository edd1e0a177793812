using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The path of coins a powerup boost flies through: a row of coins ahead of the boosted players, at
// the height the boost lifts them to, picked up as they reach them. GameManager builds it when the
// boost starts (Create), takes it away when it ends (Destroy) and moves it on a change of
// discipline in the air.
public class CoinPath : MonoBehaviour
{
	// The track under the pivot when the path was laid.
	[HideInInspector]
	public Track trackUnderPivot;
	[HideInInspector]
	public Transform mTransform;
	public int coinCount = 40;
	public float coinSpacing = 4f;
	// Where the row starts: this far ahead of where the boost has lifted the players (it lifts them
	// for riseTime at the boosted speed).
	public float startDistance = 10f;
	public float riseTime = 1f;
	// The coins' height above GameManager.boostHeight.
	public float coinHeight = 5.5f;
	// How close to a player a coin is picked up.
	public float pickupDistance = 1.5f;

	// What the path is laid from; none: the first player of the current discipline.
	Transform pivot;
	List<GameObject> coins = new List<GameObject> ();

	void Awake ()
	{
		mTransform = transform;
	}

	/// <summary>
	/// Lays a new path (GameManager calls it before adding the boost speed): coinCount coins in a row
	/// along the current discipline's direction, from startDistance ahead of where the players are
	/// up, coinHeight above the boost height.
	/// </summary>
	public void Create ()
	{
		Destroy ();
		GameManager gm = GameManager.SharedInstance ();
		MinigameManager minigame = gm.currentMinigameManager;
		if (!pivot) {
			pivot = minigame.players [0].mTransform;
		}

		mTransform.position = new Vector3 (pivot.position.x, 0f, pivot.position.z);
		mTransform.localEulerAngles = minigame.mTransform.localEulerAngles;
		trackUnderPivot = null;
		RaycastHit hit;
		if (Physics.Raycast (pivot.position + Vector3.up * 25f, Vector3.down, out hit, 100f, 1 << 9) && hit.transform.CompareTag ("Track")) {
			trackUnderPivot = hit.transform.GetComponent<Track> ();
		}

		float start = startDistance + (gm.CurGameSpeed + gm.boostSpeed) * riseTime;
		for (int i = 0; i < coinCount; i++) {
			GameObject coin = new GameObject ("PathCoin");
			coin.tag = "Coin";
			coin.AddComponent<MeshRenderer> ();
			BoxCollider coinCollider = coin.AddComponent<BoxCollider> ();
			coinCollider.isTrigger = true;
			coin.transform.parent = mTransform;
			coin.transform.localPosition = new Vector3 (0f, gm.boostHeight + coinHeight, start + i * coinSpacing);
			coins.Add (coin);
		}
	}

	// Takes the path's coins away.
	public void Destroy ()
	{
		for (int i = 0; i < coins.Count; i++) {
			Object.Destroy (coins [i]);
		}
		coins.Clear ();
	}

	// Sets what the next path is laid from; null forgets the pivot and its track.
	public void SetPivot (Transform newPivot)
	{
		pivot = newPivot;
		if (!newPivot) {
			trackUnderPivot = null;
		}
	}

	void Update ()
	{
		if (coins.Count == 0)
			return;

		// A coin a living player reaches is picked up.
		GameManager gm = GameManager.SharedInstance ();
		List<PlayerController> players = gm.currentMinigameManager.players;
		for (int i = 0; i < players.Count; i++) {
			gm.levelManager.PickUpCoins (coins, players [i], pickupDistance);
		}
	}
}
