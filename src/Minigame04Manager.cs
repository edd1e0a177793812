using UnityEngine;
using System.Collections;

// Swimming: one diver on wider lanes. A swim starts with the run into the water (the intro); the
// diver's model sits in buzoHolder, which dives and surfaces with it.
public class Minigame04Manager : MinigameManager
{
	public Transform buzoHolder;
	// How long the run into the water lasts once the swim moves.
	public float introDuration = 1f;

	[HideInInspector]
	public bool isIntroPlaying = true;

	float introTime = 0f;

	protected override void Update ()
	{
		base.Update ();
		// The run into the water: once the swim has moved for introDuration, the diver swims and the
		// camera leaves its intro view.
		if (!isIntroPlaying || !move)
			return;
		GameManager gm = GameManager.SharedInstance ();
		if (gm.currentGameState != GameManager.gameState.PLAYING)
			return;

		introTime += Time.deltaTime;
		if (introTime >= introDuration) {
			isIntroPlaying = false;
			MG04AnimController.Run (true);
			gm.SmoothCamera.SetMode (SmoothCamera.mode.MINIGAME04);
		}
	}

	// Lanes and jumps as in every discipline with lanes, and a swipe down dives.
	protected override void Move (Swipe.direction gesture)
	{
		if (gesture == Swipe.direction.DOWN) {
			Crouch ();
		} else {
			base.Move (gesture);
		}
	}

	// A swim starts with its intro again, the diver's holder in place.
	public override void ResetGame (bool resetPositions)
	{
		base.ResetGame (resetPositions);
		isIntroPlaying = true;
		introTime = 0f;
		buzoHolder.localPosition = Vector3.zero;
		buzoHolder.localEulerAngles = Vector3.zero;
	}

	// A revived diver swims on at once, its holder back in place.
	public override void ReviveGame ()
	{
		base.ReviveGame ();
		isIntroPlaying = false;
		buzoHolder.localPosition = Vector3.zero;
		buzoHolder.localEulerAngles = Vector3.zero;
	}

	protected override Vector3 LanesX ()
	{
		return GameManager.SharedInstance ().MG4LanesX;
	}
}
