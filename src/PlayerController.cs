using UnityEngine;
using System.Collections;

// One athlete of a discipline. The minigame manager steers it (lanes, jumps, dives) through its
// state and moveDirection; this moves it by moveDirection under the game's gravity, lifts it with
// Raise, and hands its death to the GameManager.
public class PlayerController : MonoBehaviour
{
	public enum lane
	{
		LEFT,
		MIDDLE,
		RIGHT,
		NONE
	}

	public enum hitSide
	{
		NONE,
		FRONT,
		BACK,
		LEFT,
		RIGHT,
		TOP,
		BOTTOM
	}

	public enum character
	{
		PINK,
		SMART
	}

	public enum cosmetic
	{
		NONE
	}

	// Named and numbered as the side gestures (Swipe.direction).
	public enum turn
	{
		NONE,
		LEFT,
		RIGHT
	}

	public Transform mTransform;
	public PlayerAudio audioPlayer;
	public ParticleEffects particleEffects;
	public Accelerometer Accelerometer;
	public Transform shadow;
	public Tide tide;
	public GameObject shield;
	public GameObject magnet;
	public GameObject currentPassengerLegs;
	public GameObject currentPassengerPink;
	public GameObject currentPassengerSmart;
	// The renderers of the body, hidden by SetRenderer.
	public Renderer[] renderers;

	public character currentCharacter = character.PINK;
	public cosmetic currentCosmetic = cosmetic.NONE;
	public lane currentLane = lane.MIDDLE;
	public hitSide currentHitSide = hitSide.NONE;
	public turn currentTurnDirection = turn.NONE;

	// The velocity, in units per second, applied every physics step.
	public Vector3 moveDirection = Vector3.zero;
	public bool isAlive = true;
	public bool isJumping = false;
	public bool isCrouching = false;
	public bool canJump = true;
	public bool canCrouch = true;
	// raising is true while a Raise runs; stopRaise asks the running Raise to stop where it is.
	public bool raising = false;
	public bool stopRaise = false;

	bool isChangingLane = false;

	// PerformKilling waits for the end of the frame and then handles every player in playersToDie,
	// so it is started once for all the players that die in the same frame.
	static int killingFrame = -1;
	static GameManager killingManager;

	public bool IsChangingLane {
		get {
			return isChangingLane;
		}
		set {
			isChangingLane = value;
		}
	}

	void Awake ()
	{
		mTransform = transform;
	}

	void FixedUpdate ()
	{
		// A running Raise places the player itself, and a player floating on its tide moves with it.
		if ((raising && !stopRaise) || (tide.enabled && tide.isActive))
			return;

		// Nothing moves while the game is paused (PauseGame keeps the velocity for the resume).
		GameManager gm = GameManager.SharedInstance ();
		if (gm.isPaused)
			return;
		float ground = gm.currentMinigameManager.minigameReferenceHeight;
		float lastY = mTransform.position.y;

		// Gravity pulls only while the player is above the ground of the discipline.
		if (gm.IsGravityActive && lastY > ground) {
			moveDirection.y += gm.gravity * Time.deltaTime;
		}
		mTransform.localPosition += moveDirection * Time.deltaTime;

		// Coming down onto the ground lands the player there.
		if (lastY >= ground && mTransform.position.y < ground) {
			mTransform.position = new Vector3 (mTransform.position.x, ground, mTransform.position.z);
			moveDirection.y = 0f;
			isJumping = false;
			canCrouch = true;
		}
	}

	/// <summary>
	/// Moves the player's height from "from" to "to" in "time" seconds. smooth eases the end of the
	/// move, land puts the player on its feet at the end (not jumping, no velocity, shadow shown),
	/// local moves the local height instead of the world height, and tide lets the player float
	/// with its tide once it is there. stopRaise stops it where it is.
	/// </summary>
	public IEnumerator Raise (float from, float to, float time, bool smooth = false, bool land = false, bool local = false, bool tide = false)
	{
		raising = true;
		stopRaise = false;
		moveDirection.y = 0f;

		float t = 0f;
		while (t < 1f) {
			t = time > 0f ? Mathf.Min (1f, t + Time.deltaTime / time) : 1f;
			float k = smooth ? Mathf.Sin (t * Mathf.PI * 0.5f) : t;
			float y = Mathf.Lerp (from, to, k);
			if (local) {
				mTransform.localPosition = new Vector3 (mTransform.localPosition.x, y, mTransform.localPosition.z);
			} else {
				mTransform.position = new Vector3 (mTransform.position.x, y, mTransform.position.z);
			}
			if (t < 1f) {
				yield return null;
			}
			if (stopRaise) {
				stopRaise = false;
				raising = false;
				yield break;
			}
		}

		raising = false;
		moveDirection.y = 0f;

		if (land) {
			isJumping = false;
			moveDirection = Vector3.zero;
			if (shadow) {
				shadow.gameObject.SetActive (true);
			}
		}

		if (tide) {
			this.tide.enabled = true;
			this.tide.SetTideActive (true);
		}
	}

	// Moves the local x from "from" to "to" in "time" seconds.
	public IEnumerator SimpleMoveXAxis (float from, float to, float time)
	{
		float t = 0f;
		while (t < 1f) {
			t = time > 0f ? Mathf.Min (1f, t + Time.deltaTime / time) : 1f;
			mTransform.localPosition = new Vector3 (Mathf.Lerp (from, to, t), mTransform.localPosition.y, mTransform.localPosition.z);
			if (t < 1f) {
				yield return null;
			}
		}
	}

	// Moves the local z from "from" to "to" in "time" seconds.
	public IEnumerator SimpleMoveZAxis (float from, float to, float time)
	{
		float t = 0f;
		while (t < 1f) {
			t = time > 0f ? Mathf.Min (1f, t + Time.deltaTime / time) : 1f;
			mTransform.localPosition = new Vector3 (mTransform.localPosition.x, mTransform.localPosition.y, Mathf.Lerp (from, to, t));
			if (t < 1f) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// After "delay" seconds, slides the player in the air to the x of toLane in "time" seconds,
	/// then makes it the player's lane.
	/// </summary>
	public IEnumerator SwapLaneInAir (float delay, float time, lane toLane)
	{
		yield return new WaitForSeconds (delay);

		IsChangingLane = true;
		yield return SimpleMoveXAxis (mTransform.localPosition.x, LaneX (toLane), time);
		currentLane = toLane;
		IsChangingLane = false;
	}

	// The local x of a lane in the current discipline. NONE keeps the player's x.
	float LaneX (lane l)
	{
		if (l == lane.NONE)
			return mTransform.localPosition.x;
		return GameManager.SharedInstance ().currentMinigameManager.LaneX (l);
	}

	/// <summary>
	/// placeOnLane puts the player on the x of its current lane and on the ground of the current
	/// discipline. resetState brings it back alive and idle: no velocity, jump, crouch, lane change,
	/// hit side, turn or raise, upright at scale 1, body and shadow shown, tide off, accelerometer on.
	/// </summary>
	public void ResetPlayer (bool placeOnLane, bool resetState)
	{
		if (placeOnLane) {
			mTransform.localPosition = new Vector3 (LaneX (currentLane), mTransform.localPosition.y, mTransform.localPosition.z);
			mTransform.position = new Vector3 (mTransform.position.x, GameManager.SharedInstance ().currentMinigameManager.minigameReferenceHeight, mTransform.position.z);
		}

		if (resetState) {
			isAlive = true;
			moveDirection = Vector3.zero;
			isJumping = false;
			isCrouching = false;
			canJump = true;
			canCrouch = true;
			IsChangingLane = false;
			raising = false;
			stopRaise = false;
			currentHitSide = hitSide.NONE;
			currentTurnDirection = turn.NONE;
			mTransform.localEulerAngles = Vector3.zero;
			mTransform.localScale = Vector3.one;
			SetRenderer (true);
			if (shadow) {
				shadow.gameObject.SetActive (true);
			}
			tide.SetTideActive (false);
			tide.enabled = false;
			ToggleAccelerometer (true);
		}
	}

	// Shows or hides the temporary shield around the player.
	public void SetupShield (bool active)
	{
		shield.SetActive (active);
	}

	/// <summary>
	/// Shows or hides the magnet the player carries. stopBlinking first ends any blinking of it, so
	/// it shows steadily.
	/// </summary>
	public void SetupMagnet (bool active, bool stopBlinking)
	{
		if (stopBlinking) {
			magnet.SendMessage ("CancelIntermittence", false, SendMessageOptions.DontRequireReceiver);
		}
		magnet.SetActive (active);
	}

	/// <summary>
	/// Kills a living player: it joins GameManager.playersToDie, and the GameManager's death
	/// sequence (PerformKilling) is started once for all the players that die in this frame.
	/// </summary>
	public void Kill (Obstacle.obstacleType type)
	{
		if (!isAlive)
			return;

		isAlive = false;
		GameManager gm = GameManager.SharedInstance ();
		gm.playersToDie.Add (this);
		if (killingFrame != Time.frameCount || killingManager != gm) {
			killingFrame = Time.frameCount;
			killingManager = gm;
			gm.StartCoroutine ("PerformKilling", type);
		}
	}

	// Received by name: shows or hides the body.
	void SetRenderer (bool visible)
	{
		for (int i = 0; i < renderers.Length; i++) {
			renderers [i].enabled = visible;
		}
	}

	// Received by name: turns the tilt control on or off.
	void ToggleAccelerometer (bool active)
	{
		if (Accelerometer) {
			Accelerometer.enabled = active;
		}
	}
}
