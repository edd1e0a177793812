using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// One discipline: its players, the root they stand on, its boost vehicle and the powerups it
// offers. While the game plays, the root moves the players ahead along its forward at the game
// speed, through the level the LevelManager lays, and the player's gestures move them. Only the
// current discipline's manager is active.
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
	// The moves of the players: a lane change takes laneChangeTime, a jump starts up at jumpSpeed,
	// and a crouch (or dive) keeps crouchHeight of the body's height for crouchTime.
	public float laneChangeTime = 0.2f;
	public float jumpSpeed = 15f;
	public float crouchHeight = 0.4f;
	public float crouchTime = 0.8f;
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

	// The player's finger: a gesture moves the players while they are in control.
	protected virtual void Update ()
	{
		Swipe.direction gesture = Swipe.Read ();
		if (gesture != Swipe.direction.NONE && InControl ()) {
			Move (gesture);
		}
	}

	// The game plays, not paused, and nothing blocks the controls.
	protected bool InControl ()
	{
		GameManager gm = GameManager.SharedInstance ();
		return gm.currentGameState == GameManager.gameState.PLAYING && !gm.isPaused && !gm.controlBlocked;
	}

	// Where the discipline keeps lanes: a swipe to a side changes lanes and a swipe up jumps.
	protected virtual void Move (Swipe.direction gesture)
	{
		if (gesture == Swipe.direction.UP) {
			Jump ();
		} else if (gesture != Swipe.direction.DOWN) {
			ChangeLane (gesture == Swipe.direction.LEFT ? -1 : 1);
		}
	}

	// Each player not changing lanes yet moves one lane to the side (step -1: left), if there is one.
	protected void ChangeLane (int step)
	{
		for (int i = 0; i < players.Count; i++) {
			int lane = (int)players [i].currentLane + step;
			if (!players [i].IsChangingLane && lane >= 0 && lane <= 2) {
				players [i].StartCoroutine (players [i].SwapLaneInAir (0f, laneChangeTime, (PlayerController.lane)lane));
			}
		}
	}

	// Each player on the ground jumps, under the discipline's gravity, and does not crouch until it
	// lands.
	protected void Jump ()
	{
		for (int i = 0; i < players.Count; i++) {
			PlayerController player = players [i];
			if (player.canJump && !player.isJumping && GameManager.SharedInstance ().IsGravityActive) {
				player.isJumping = true;
				player.canCrouch = false;
				player.moveDirection.y = jumpSpeed;
			}
		}
	}

	// Each player on the ground crouches (or dives): its body is lower for crouchTime, so what
	// is above passes over it, and it does not jump meanwhile.
	protected void Crouch ()
	{
		for (int i = 0; i < players.Count; i++) {
			if (players [i].canCrouch && !players [i].isCrouching) {
				StartCoroutine (CrouchFor (players [i]));
			}
		}
	}

	IEnumerator CrouchFor (PlayerController player)
	{
		player.isCrouching = true;
		player.canJump = false;
		player.mTransform.localScale = new Vector3 (1f, crouchHeight, 1f);
		player.audioPlayer.CrouchDive ();
		yield return new WaitForSeconds (crouchTime);
		player.isCrouching = false;
		player.canJump = true;
		player.mTransform.localScale = Vector3.one;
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
