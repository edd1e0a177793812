/*
 * Checks touch gestures and tilt by writing Input.touches and Input.acceleration and stepping
 * frames. The Swipe helper turns a (dx, dy) offset into a touch that begins at (200, 300), moves
 * by the offset and ends, one frame per phase. Swipes left and right change lanes or take a turn,
 * a swipe up jumps and a swipe down crouches. The tests check these moves on the three runners and
 * on the cyclist, and check that a pause or blocked controls stop them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Lane = PlayerController.lane;

public class InputTests : GameTest
{
	// The player's finger: a touch put down, moved by (dx, dy) pixels and lifted, a frame each.
	void Swipe (float dx, float dy)
	{
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended }) {
			// The touch begins at (200, 300) with k = 0. It then moves to and ends at the offset
			// point with k = 1.
			float k = phase == TouchPhase.Began ? 0f : 1f;
			Input.touches = new[] { new Touch { phase = phase, position = new Vector2 (200f + k * dx, 300f + k * dy) } };
			PlayerLoop.Frame ();
		}
		// The touches are cleared so that later frames see no finger.
		Input.touches = new Touch[0];
	}

	[Fact]
	public void GesturesAndTiltMoveThePlayers ()
	{
		// TTrackProc and cannonTrackProc are set before Play, together with the two-junction ride
		// checked below.
		gm.levelManager.TTrackProc = 1f;
		gm.levelManager.cannonTrackProc = 0f;
		Play ();
		List<PlayerController> runners = gm.minigame01Manager.players;
		Swipe (-100f, 10f);
		Assert.True (runners [1].IsChangingLane);
		PlayerLoop.Run (0.3f);
		Assert.Equal (new[] { Lane.LEFT, Lane.LEFT, Lane.MIDDLE }, runners.Select (p => p.currentLane));
		Assert.Equal (gm.MG1LanesX.x, runners [1].mTransform.localPosition.x);
		Swipe (0f, 100f);
		PlayerLoop.Run (0.3f);
		Assert.All (runners, p => Assert.True (p.isJumping && p.mTransform.position.y > 2f));
		// The runners are in the air 0.3 s after the swipe and back on the ground by 0.9 s.
		PlayerLoop.Run (0.6f);
		Assert.All (runners, p => Assert.False (p.isJumping || p.mTransform.position.y > 0f));

		// Cycling towards two T junctions: a crouch, a turn at the first one, the tilt.
		gm.ChangeMinigame (GameManager.minigameType.MINIGAME02, true, true);
		PlayerController rider = gm.minigame02Manager.players [0];
		Track junction = gm.levelManager.trackList [1];
		float pastJunction = junction.transform.position.z + junction.length;
		Swipe (0f, -100f);
		Assert.True (rider.isCrouching);
		Assert.Equal (gm.minigame02Manager.crouchHeight, rider.mTransform.localScale.y);
		// A swipe right before the first junction sets a right turn and rotates that junction
		// track.
		Swipe (100f, 0f);
		Assert.Equal (PlayerController.turn.RIGHT, rider.currentTurnDirection);
		Assert.True (junction.hasRotated);
		Input.acceleration = new Vector3 (0.2f, 0f, 0f);
		PlayerLoop.Run (1f);
		// A tilt of 0.2 puts the rider at 0.2 × sensitivity, checked to 1 decimal. Within that
		// second the crouch has also ended.
		Assert.Equal (0.2f * Accelerometer.Instance.sensitivity, rider.mTransform.localPosition.x, 1);
		Assert.False (rider.isCrouching);
		// The rider runs until it dies. The death is expected past the first junction and against
		// a T.
		RunWhile (() => rider.isAlive);
		Assert.True (rider.mTransform.position.z > pastJunction);
		Assert.True (gm.minigame02Manager.diedAgainstT);
	}

	[Fact]
	public void ACrouchedBodyPassesUnderWhatHangsOverIt ()
	{
		Play ();
		gm.ChangeMinigame (GameManager.minigameType.MINIGAME02, true, true);
		PlayerController rider = gm.minigame02Manager.players [0];
		Swipe (0f, -100f);
		// Something hanging 0.9 to 1.9 above the road, just ahead of the rider.
		Obstacle hung = gm.levelManager.trackList.SelectMany (t => t.GetComponentsInChildren<Obstacle> ()).First ();
		BoxCollider box = hung.GetComponent<BoxCollider> ();
		box.center = new Vector3 (0f, 1.4f, 0f);
		box.size = Vector3.one;
		hung.transform.position = rider.mTransform.position + new Vector3 (0f, 0f, 2f);
		PlayerLoop.Run (0.3f);
		// The obstacle centre lies 2 ahead of the rider. The rider must be alive and more than 1
		// beyond that centre.
		Assert.True (rider.isAlive && rider.mTransform.position.z > hung.transform.position.z + 1f);
	}

	[Fact]
	public void APauseOrBlockedControlsStopTheMoves ()
	{
		ShopManager.instance.bombCount = 1;
		Play ();
		List<PlayerController> runners = gm.minigame01Manager.players;
		gm.PauseGame ();
		// While paused, a swipe up must not start a jump.
		Swipe (0f, 100f);
		Assert.False (runners [0].isJumping);
		UIManager.instance.Resume ();
		// Obstacles are live here, so frames run until the first runner dies. The bomb is then
		// thrown 5.5 s later.
		RunWhile (() => runners [0].isAlive);
		PlayerLoop.Run (5.5f);
		gm.ThrowBomb ();
		PlayerLoop.Run (1.3f);
		Assert.True (gm.controlBlocked);
		// With controls blocked, a swipe right leaves runner 0 in its starting left lane.
		Swipe (100f, 0f);
		PlayerLoop.Run (0.3f);
		Assert.Equal (Lane.LEFT, runners [0].currentLane);
	}
}
