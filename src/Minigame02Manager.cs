using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Cycling: one rider, steered freely across the road. At a T junction the road turns, and the
// root with it: currentAxis is the direction the rider goes in.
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
