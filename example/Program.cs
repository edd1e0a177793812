// The start: builds the scene as Unity would load it, steps the player loop and acts as the player's taps do.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// The scene's GameManager, set once by Main and then read by Steer, ActiveManagers and the
	/// prints.
	/// </summary>
	static GameManager gm;
	/// <summary>
	/// Counts the swipes Steer has sent, whether or not each one clears its obstacle.
	/// </summary>
	static int jumps;

	public static void Main ()
	{
		// Both static URLs are pointed at the local stub server before the scene is built and
		// before any frame runs.
		string server = StubServer.Start ();
		InAppManager.verifyAndroidUrl = server + "_val/verifyAndroid.php";
		SendDeathValues.url = server + "death.php";

		gm = Scene.Build ();
		// One frame runs before anything is printed, so the sequence, the pool found by tag, the
		// laid tracks and the ambient positions read below are the ones that frame left.
		PlayerLoop.Frame ();

		Console.WriteLine ("Minigame sequence: " + string.Join (", ", gm.minigameSequence));
		Console.WriteLine ("Current minigame: " + gm.currentMinigameType + " (managers active: " + string.Join (", ", ActiveManagers ()) + ")");
		Console.WriteLine ("Coins spawned from the item pool: " + gm.poolManagerItems.coins.Count);
		Console.WriteLine ("Pool found by tag: " + gm.poolManager.name);
		Console.WriteLine ("Level laid out: " + string.Join (", ", gm.levelManager.trackList.ConvertAll (t => t.name)));
		Console.WriteLine ("Skybox at " + AmbientManager.Instance.currentSkybox.localPosition + ", sea at " + AmbientManager.Instance.seaAnimator.transform.localPosition);
		PrintScreen ();

		// The play button.
		UIManager.instance.HideMain ();
		UIManager.instance.ShowInGame ();
		// The menu is swapped for the in-game panel first, then the warm-up stops and the run
		// starts.
		gm.StopWarmUp ();
		gm.StartGame ();
		Console.WriteLine ("Run started: state " + gm.currentGameState + ", record label " + UIManager.instance.maxScoreLabel.text);
		// Three one-second steered steps, with the rounded score printed after each, make up the
		// first 3 s of play.
		for (int second = 1; second <= 3; second++) {
			Steer (1f);
			Console.WriteLine ("After " + second + " s: score " + Mathf.RoundToInt (gm.singleScore) + ", coins " + gm.singleCoins + ", speed " + gm.CurGameSpeed.ToString ("F2"));
		}
		PrintScreen ();

		// The player jumps the obstacles for a while, then stops, and the run goes on until an obstacle
		// on the level kills the runners.
		Steer (9f);
		// The 3 s of the loop above plus the 9 s just steered give the 12 s printed.
		Console.WriteLine ("Jumped " + jumps + " obstacles in 12 s: score " + Mathf.RoundToInt (gm.singleScore) + ", coins " + gm.singleCoins);
		// played counts seconds since the first three, and the cap of 120 ends a run that never
		// dies; the death message adds the 3 back, e.g. death seen after two half-second steps
		// prints 9 + 1 + 3 = 13 s.
		float played = 9f;
		// Only the first runner of the current minigame is checked for life.
		while (gm.currentMinigameManager.players [0].isAlive && played < 120f) {
			PlayerLoop.Run (0.5f);
			played += 0.5f;
		}
		Console.WriteLine ("Died against " + (gm.deathObstacle ? gm.deathObstacle.name : "nothing") + " after " + (played + 3f) + " s: score " + Mathf.RoundToInt (gm.singleScore) + ", coins " + gm.singleCoins + ", state " + gm.currentGameState);
		PlayerLoop.Run (6.5f);
		Console.WriteLine ("Revive offer: single use " + UIManager.instance.singleUse.activeSelf + ", dead panel " + UIManager.instance.dead.activeSelf + " (diamonds " + UIManager.instance.deadDiamondsLabel.text + ", price " + UIManager.instance.deadPriceLabel.text + ")");
		// timeToRevive plus 2 s run without any tap, so the revive offer goes unanswered before
		// the end labels are read.
		PlayerLoop.Run (gm.timeToRevive + 2f);
		Console.WriteLine ("End screen: score " + UIManager.instance.endScoreLabel.text + ", coins " + UIManager.instance.endCoinsLabel.text + ", record " + UIManager.instance.endMaxScoreLabel.text);
		PrintScreen ();
		UIManager.instance.BackToMenu ();
		// One second is run after the menu button before the state is read.
		PlayerLoop.Run (1f);
		Console.WriteLine ("Menu button: state " + gm.currentGameState);
		PrintScreen ();
	}

	// Plays on for "seconds" as the player would: a swipe up (a touch put down, moved up and lifted,
	// a frame each) when an obstacle comes 6 to 10 units ahead of the runners on the ground.
	static void Steer (float seconds)
	{
		// end is fixed from the time at the call; the 0.001 margin keeps float rounding in
		// Time.time from adding one more frame past it.
		float end = Time.time + seconds;
		while (Time.time < end - 0.001f) {
			PlayerController runner = gm.currentMinigameManager.players [0];
			bool near = false;
			// near is true when any obstacle on any laid track lies between 6 and 10 units ahead
			// in z; e.g. the runner at z 100 and an obstacle at z 108 give ahead 8, while one at z
			// 95 gives -5 and is ignored.
			foreach (Track track in gm.levelManager.trackList) {
				foreach (Obstacle obstacle in track.GetComponentsInChildren<Obstacle> ()) {
					float ahead = obstacle.transform.position.z - runner.mTransform.position.z;
					near |= ahead > 6f && ahead < 10f;
				}
			}
			// No swipe starts while the runner is still in the air, so one obstacle does not set
			// off a swipe on every frame.
			if (near && !runner.isJumping) {
				jumps++;
				// The touch goes down at y 300 and moves to 400, a swipe of 100 upward; each call
				// runs its own frame, and clearing Input.touches afterwards leaves the next frame
				// with no touch.
				Touch (TouchPhase.Began, 300f);
				Touch (TouchPhase.Moved, 400f);
				Touch (TouchPhase.Ended, 400f);
				Input.touches = new Touch[0];
			}
			PlayerLoop.Frame ();
		}
	}

	/// <summary>
	/// Replaces Input.touches with a single touch at x 200 and the given y, then runs one frame
	/// with it.
	/// </summary>
	static void Touch (TouchPhase phase, float y)
	{
		Input.touches = new Touch[] { new Touch { phase = phase, position = new Vector2 (200f, y) } };
		PlayerLoop.Frame ();
	}

	/// <summary>
	/// Checks all four minigame managers and names those whose own GameObject is active.
	/// </summary>
	static List<string> ActiveManagers ()
	{
		List<string> active = new List<string> ();
		MinigameManager[] managers = { gm.minigame01Manager, gm.minigame02Manager, gm.minigame03Manager, gm.minigame04Manager };
		foreach (MinigameManager manager in managers) {
			if (manager.gameObject.activeSelf) {
				active.Add (manager.name);
			}
		}
		return active;
	}

	/// <summary>
	/// Lists the ten top panels whose own active flag is set; activeSelf ignores the parents'
	/// state, and the nested status entries are not checked.
	/// </summary>
	static void PrintScreen ()
	{
		List<string> shown = new List<string> ();
		UIManager ui = UIManager.instance;
		GameObject[] panels = { ui.mainMenu, ui.inGame, ui.countdown, ui.feedback, ui.singleUse, ui.dead, ui.medallion, ui.endLevel, ui.shopCommon, ui.powerupStatus };
		foreach (GameObject panel in panels) {
			if (panel.activeSelf) {
				shown.Add (panel.name);
			}
		}
		Console.WriteLine ("Screen shows: " + string.Join (", ", shown) + " | score " + ui.scoreLabel.text + ", coins " + ui.coinsLabel.text + ", record " + ui.maxScoreLabel.text);
	}
}
