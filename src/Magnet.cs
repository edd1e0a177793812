using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The magnet powerup. While GameManager.IsMagnetActive, a player of the current discipline carries
// it (parented to it; GameManager hands it over on a change of discipline) and the coins of the
// level within MagnetPower of that player fly to it and are picked up. It counts its active time,
// blinks for its last 2 seconds and turns itself off when its time for its level is over.
public class Magnet : MonoBehaviour
{
	// The time the magnet has been on.
	[HideInInspector]
	public float acumTime = 0f;
	[HideInInspector]
	public Transform mTransform;
	[HideInInspector]
	public PlayerController carryingPlayer;
	// How fast attracted coins fly, and how close to the player they are picked up.
	public float attractSpeed = 60f;
	public float pickupDistance = 1.5f;

	float magnetPower = 5f;

	// The distance from which the magnet attracts coins.
	public float MagnetPower {
		get {
			return magnetPower;
		}
		set {
			magnetPower = value;
		}
	}

	void Awake ()
	{
		mTransform = transform;
	}

	void OnEnable ()
	{
		GameManager.ResetGameCallback += OnGameReset;
	}

	void OnDisable ()
	{
		GameManager.ResetGameCallback -= OnGameReset;
	}

	// A new game or a change of discipline: the magnet leaves its player (GameManager gives it to the
	// new discipline's player when it is still on), and a magnet that is off starts over.
	void OnGameReset ()
	{
		Drop ();
		if (!GameManager.SharedInstance ().IsMagnetActive) {
			acumTime = 0f;
		}
	}

	void Update ()
	{
		GameManager gm = GameManager.SharedInstance ();
		if (!gm.IsMagnetActive) {
			if (carryingPlayer) {
				Drop ();
				acumTime = 0f;
			}
			return;
		}

		float duration = gm.magnetDuration + (gm.MagnetLevel - 1) * gm.secondsForPowerupLevel;
		if (!carryingPlayer) {
			Attach (gm, duration);
		}
		if (gm.currentGameState != GameManager.gameState.PLAYING)
			return;

		// The time does not run while the world changes.
		if (!gm.isChangingWorld) {
			acumTime += Time.deltaTime;
		}
		if (!gm.magnetIntermittence && acumTime >= duration - 2f) {
			gm.magnetIntermittence = true;
			carryingPlayer.magnet.SendMessage ("BeginIntermittence", SendMessageOptions.DontRequireReceiver);
		}
		if (acumTime >= duration) {
			gm.IsMagnetActive = false;
			Drop ();
			acumTime = 0f;
			return;
		}

		Attract (gm);
	}

	// The third runner carries the magnet, a single player its own.
	void Attach (GameManager gm, float duration)
	{
		List<PlayerController> players = gm.currentMinigameManager.players;
		carryingPlayer = players.Count > 2 ? players [2] : players [0];
		carryingPlayer.SetupMagnet (acumTime <= duration - 2f, true);
		mTransform.parent = carryingPlayer.mTransform;
		mTransform.localPosition = new Vector3 (0f, .5f, 0f);
	}

	// The player no longer shows the magnet, which leaves it.
	void Drop ()
	{
		if (carryingPlayer) {
			carryingPlayer.SetupMagnet (false, true);
		}
		mTransform.parent = null;
		carryingPlayer = null;
	}

	// The coins laid on the tracks within MagnetPower fly to the player and are picked up there.
	void Attract (GameManager gm)
	{
		LevelManager level = gm.levelManager;
		Vector3 target = carryingPlayer.mTransform.position + Vector3.up;
		for (int i = 0; i < level.trackList.Count; i++) {
			List<GameObject> coins = level.CoinsOn (level.trackList [i]);
			if (coins == null)
				continue;
			level.PickUpCoins (coins, carryingPlayer, pickupDistance);
			for (int j = 0; j < coins.Count; j++) {
				Transform coin = coins [j].transform;
				if (coins [j].activeSelf && Vector3.Distance (coin.position, target) <= magnetPower) {
					coin.position = Vector3.MoveTowards (coin.position, target, attractSpeed * Time.deltaTime);
				}
			}
		}
	}
}
