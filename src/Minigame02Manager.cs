using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Cycling: one rider, steered freely across the road by the tilt. At a T junction the road
// turns, and the root with it: currentAxis is the direction the rider goes in.
public class Minigame02Manager : MinigameManager
{
	public enum Axis
	{
		FRONT,
		RIGHT,
		LEFT,
		BACK
	}

	[HideInInspector]
	public Axis currentAxis = Axis.FRONT;
	// The rider died against the wall of a T junction.
	[HideInInspector]
	public bool diedAgainstT = false;
	// The turns the rider may take at the junction ahead.
	[HideInInspector]
	public List<PlayerController.turn> allowedDirections = new List<PlayerController.turn> ();
	// How far back a rider revived at a T wall starts, so it does not start inside the wall.
	public float tWallReviveDistance = 15f;

	protected override void Update ()
	{
		base.Update ();
		if (!InControl ())
			return;
		// A junction ahead that the rider has not turned at lets it turn either way.
		if (allowedDirections.Count == 0 && Junction ()) {
			allowedDirections.Add (PlayerController.turn.LEFT);
			allowedDirections.Add (PlayerController.turn.RIGHT);
		}
		// The rider steers across the road by the tilt of the device.
		PlayerController rider = players [0];
		if (rider.Accelerometer) {
			Vector2 road = GameManager.SharedInstance ().scenaryLimits;
			Vector3 position = rider.mTransform.localPosition;
			rider.mTransform.localPosition = new Vector3 (Mathf.Clamp (position.x + rider.Accelerometer.Tilt () * Time.deltaTime, road.x, road.y), position.y, position.z);
		}
	}

	/// <summary>
	/// A swipe down crouches; a swipe to a side the junction ahead allows takes that turn there: the
	/// road turns the way the rider goes (hasRotated), so the junction's wall is no longer ahead.
	/// </summary>
	protected override void Move (Swipe.direction gesture)
	{
		Track junction = Junction ();
		PlayerController.turn turn = (PlayerController.turn)gesture;
		if (gesture == Swipe.direction.DOWN) {
			Crouch ();
		} else if (junction && allowedDirections.Contains (turn)) {
			players [0].currentTurnDirection = turn;
			junction.hasRotated = true;
			junction.GetComponentInChildren<Obstacle> ().GetComponent<Collider> ().enabled = false;
			allowedDirections.Clear ();
		}
	}

	// The T track the rider is on, or else the next one, while the rider has not turned there.
	Track Junction ()
	{
		List<Track> tracks = GameManager.SharedInstance ().levelManager.trackList;
		for (int i = 0; i < tracks.Count && i < 2; i++) {
			if (tracks [i].special == Track.trackSpecial.T && !tracks [i].hasRotated)
				return tracks [i];
		}
		return null;
	}

	// Ends the choice of a turn: no turn is allowed or pending any more.
	public void DeactivateSwipe ()
	{
		allowedDirections.Clear ();
		for (int i = 0; i < players.Count; i++) {
			players [i].currentTurnDirection = PlayerController.turn.NONE;
		}
	}

	public override void ResetGame (bool resetPositions)
	{
		base.ResetGame (resetPositions);
		currentAxis = Axis.FRONT;
		mTransform.localEulerAngles = Vector3.zero;
		diedAgainstT = false;
		DeactivateSwipe ();
	}

	/// <summary>
	/// As every discipline, and a rider that died against a T wall starts tWallReviveDistance back
	/// with the junctions ahead to be taken again.
	/// </summary>
	public override void ReviveGame ()
	{
		base.ReviveGame ();
		if (diedAgainstT) {
			List<Track> tracks = GameManager.SharedInstance ().levelManager.trackList;
			for (int i = 0; i < tracks.Count; i++) {
				if (tracks [i].special == Track.trackSpecial.T) {
					tracks [i].hasRotated = false;
				}
			}
			mTransform.position -= mTransform.forward * tWallReviveDistance;
			diedAgainstT = false;
		}
		DeactivateSwipe ();
	}
}
