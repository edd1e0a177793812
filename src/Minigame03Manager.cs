using UnityEngine;
using System.Collections;

// Trampoline diving: the diver bounces on a trampoline over a wall (GameManager.OnTrampolineEnter
// and OnTrampolineExit), strikes the shape of its gesture in the air, leaving a trail, and comes
// down on the other side.
public class Minigame03Manager : MinigameManager
{
	public TrailRenderer trail;
	public Material trailMat;
	// How close above the ground the diver counts as landed.
	public float landingMargin = 0.5f;

	// A gesture (the shape struck in the air) is being made.
	[HideInInspector]
	public bool isGestureActive = false;
	// The diver may change lanes (not in the air of a trampoline jump).
	[HideInInspector]
	public bool isChangeLaneActive = true;

	string shapeToPerform = "RUN";
	bool jumpedOnATrollTrampoline = false;

	// Where the jump under way comes down.
	Transform landing;
	PlayerController.lane landingLane = PlayerController.lane.MIDDLE;
	bool landingPending = false;

	// The pose of the shape the diver strikes in the air; "RUN" on the ground.
	public string ShapeToPerform {
		get {
			return shapeToPerform;
		}
		set {
			shapeToPerform = value;
		}
	}

	// The jump under way was made on a troll trampoline.
	public bool JumpedOnATrollTrampoline {
		get {
			return jumpedOnATrollTrampoline;
		}
		set {
			jumpedOnATrollTrampoline = value;
		}
	}

	/// <summary>
	/// Where the jump under way comes down: the landing spot (null: on the lane's own x) and the lane
	/// the diver lands on.
	/// </summary>
	public void SetLandingParameters (Transform landingSpot, PlayerController.lane lane)
	{
		landing = landingSpot;
		landingLane = lane;
		landingPending = true;
	}

	protected override void Update ()
	{
		base.Update ();
		// Once the jump is over and the diver is back on the ground, it lands: on the landing lane,
		// lanes free again, the trail put away.
		if (!landingPending || GameManager.SharedInstance ().isTrampolineBoostActive)
			return;
		PlayerController player = players [0];
		if (player.mTransform.position.y > minigameReferenceHeight + landingMargin)
			return;

		landingPending = false;
		float x = landing ? landing.position.x - mTransform.position.x : LaneX (landingLane);
		player.mTransform.localPosition = new Vector3 (x, player.mTransform.localPosition.y, player.mTransform.localPosition.z);
		player.currentLane = landingLane;
		isChangeLaneActive = true;
		jumpedOnATrollTrampoline = false;
		trail.enabled = false;
		trail.Clear ();
	}

	// In the air of a trampoline jump a gesture is the shape the diver strikes; on the ground a
	// swipe to a side changes lanes.
	protected override void Move (Swipe.direction gesture)
	{
		if (isGestureActive) {
			ShapeToPerform = gesture.ToString ();
		} else if (isChangeLaneActive && gesture != Swipe.direction.UP) {
			base.Move (gesture);
		}
	}

	public override void ResetGame (bool resetPositions)
	{
		base.ResetGame (resetPositions);
		isGestureActive = false;
		isChangeLaneActive = true;
		shapeToPerform = "RUN";
		jumpedOnATrollTrampoline = false;
		landingPending = false;
		trail.enabled = false;
		trail.Clear ();
	}
}
