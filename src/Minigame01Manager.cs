using UnityEngine;
using System.Collections;

// Running: three runners side by side, players[0] on the left lane, [1] in the middle, [2] on the
// right.
public class Minigame01Manager : MinigameManager
{
	// Gives each runner its own lane again (after a boost gathered them on one).
	public void ResetLanes ()
	{
		for (int i = 0; i < players.Count; i++) {
			players [i].currentLane = StartLane (i);
		}
	}

	protected override PlayerController.lane StartLane (int index)
	{
		switch (index) {
			case 0:
				return PlayerController.lane.LEFT;
			case 1:
				return PlayerController.lane.MIDDLE;
			default:
				return PlayerController.lane.RIGHT;
		}
	}
}
