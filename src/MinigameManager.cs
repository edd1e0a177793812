using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// One discipline: its players, the root they stand on, its boost vehicle and the powerups it
// offers. While the game plays, the root moves the players ahead along its forward at the game
// speed, through the level the LevelManager lays. Only the current discipline's manager is active.
public class MinigameManager : MonoBehaviour
{
	public List<PlayerController> players = new List<PlayerController> ();
	[HideInInspector]
	public Transform mTransform;
	// The discipline's own boost vehicle (the initial boost, and the powerup boost when running).
	public Boost initialBoost;
	// The boost running now: the vehicle, or a powerup boost picked up on the level.
	public Boost boost;
	// The root moves ahead; set once the game plays, cleared by ResetGame.
	[HideInInspector]
	public bool move = false;
	// The gravity of the discipline; 0 keeps GameManager.REGULAR_GRAVITY.
	public float forcedGravity = 0f;
	// The height of the ground the players run, ride or swim on.
	public float minigameReferenceHeight = 0f;
	// How far above the ground the players come back on a revive (they drop onto it).
	public float reviveHeight = 0f;
	public List<Powerup.powerupType> availablePowerups = new List<Powerup.powerupType> ();

	void Awake ()
	{
		mTransform = transform;
	}

	void FixedUpdate ()
	{
		GameManager gm = GameManager.SharedInstance ();
		if (gm.currentGameState != GameManager.gameState.PLAYING || gm.isPaused)
			return;

		// A run starts moving when the game plays; while the world changes, SetWorld starts it.
		if (!gm.isChangingWorld) {
			move = true;
		}
		if (move) {
			mTransform.position += mTransform.forward * gm.CurGameSpeed * Time.deltaTime;
		}
	}

	/// <summary>
	/// Back to the start of a run: the root stays until the game plays, a boost still carrying a
	/// player ends, and the players are alive and idle. resetPositions also puts them on their start
	/// lanes, on the ground, at the front of the root.
	/// </summary>
	public virtual void ResetGame (bool resetPositions)
	{
		move = false;

		if (boost && boost != initialBoost && boost.isPicked) {
			boost.EndEffect ();
		}
		if (initialBoost && initialBoost.isPicked) {
			initialBoost.EndEffect ();
		}
		boost = initialBoost;

		for (int i = 0; i < players.Count; i++) {
			players [i].ResetPlayer (false, true);
			if (resetPositions) {
				players [i].currentLane = StartLane (i);
				players [i].mTransform.localPosition = new Vector3 (LaneX (players [i].currentLane), minigameReferenceHeight, 0f);
			}
		}
	}

	/// <summary>
	/// Brings the players back alive and idle on their lanes, at the front of the root, reviveHeight
	/// above the ground (they drop onto it), blinking while they are invincible.
	/// </summary>
	public virtual void ReviveGame ()
	{
		for (int i = 0; i < players.Count; i++) {
			PlayerController player = players [i];
			player.ResetPlayer (false, true);
			player.mTransform.localPosition = new Vector3 (LaneX (player.currentLane), minigameReferenceHeight + reviveHeight, 0f);
			player.isJumping = reviveHeight > 0f;
			player.SendMessage ("BeginIntermittence", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Puts the boost vehicle and the players it carries on a lane (NONE: at the local x given),
	/// keeping their height.
	/// </summary>
	public void SetBoostOnLane (PlayerController.lane lane, float x)
	{
		if (lane != PlayerController.lane.NONE) {
			x = LaneX (lane);
		}
		initialBoost.currentLane = lane;
		if (initialBoost.transform.parent == mTransform) {
			initialBoost.transform.localPosition = new Vector3 (x, initialBoost.transform.localPosition.y, initialBoost.transform.localPosition.z);
		}
		for (int i = 0; i < players.Count; i++) {
			players [i].mTransform.localPosition = new Vector3 (x, players [i].mTransform.localPosition.y, players [i].mTransform.localPosition.z);
			if (lane != PlayerController.lane.NONE) {
				players [i].currentLane = lane;
			}
		}
	}

	// The local x of the left, middle and right lanes.
	protected virtual Vector3 LanesX ()
	{
		return GameManager.SharedInstance ().MG1LanesX;
	}

	// The local x of a lane of this discipline (NONE: the middle one's).
	public float LaneX (PlayerController.lane lane)
	{
		Vector3 lanesX = LanesX ();
		switch (lane) {
			case PlayerController.lane.LEFT:
				return lanesX.x;
			case PlayerController.lane.RIGHT:
				return lanesX.z;
			default:
				return lanesX.y;
		}
	}

	// The lane the player at this index starts a run on.
	protected virtual PlayerController.lane StartLane (int index)
	{
		return PlayerController.lane.MIDDLE;
	}
}
