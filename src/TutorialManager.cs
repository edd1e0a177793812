using UnityEngine;
using System.Collections;

// Runs the tutorial: a fixed rotation of the three disciplines (GameManager builds it), each on its
// tutorial tracks (the LevelManager lays them), at the tutorial's own speed. The phase is the
// discipline being taught; the tutorial ends when the rotation is back at its first one.
public class TutorialManager : MonoBehaviour
{
	public enum phase
	{
		NONE,
		RUNNING,
		CYCLING,
		SWIMMING
	}

	[HideInInspector]
	public phase currentTutorialPhase = phase.NONE;
	// The game speed of the tutorial.
	public float tutorialGameSpeed = 18f;
	// How fast (units per second each second) a faster game is brought down to tutorialGameSpeed.
	public float speedReduceRate = 10f;
	// While set, the game speed is brought down to tutorialGameSpeed.
	[HideInInspector]
	public bool reduceSpeed = false;
	// At the next change of discipline the game speed goes back to the base speed.
	[HideInInspector]
	public bool nextChangeGameReduceSpeed = false;

	int tutorialDeaths = 0;

	// Deaths in the tutorial; each one restarts it.
	public int TutorialDeaths {
		get {
			return tutorialDeaths;
		}
		set {
			tutorialDeaths = value;
		}
	}

	void Update ()
	{
		GameManager gm = GameManager.SharedInstance ();
		if (!gm.isTutorialActive || currentTutorialPhase == phase.NONE)
			return;

		// The phase follows the rotation.
		currentTutorialPhase = PhaseFor (gm.currentMinigameType);

		// Not during a boost, whose end takes its own speed back.
		if (reduceSpeed && gm.currentGameState == GameManager.gameState.PLAYING && !gm.IsBoostActive) {
			if (gm.CurGameSpeed > tutorialGameSpeed) {
				gm.CurGameSpeed = Mathf.Max (tutorialGameSpeed, gm.CurGameSpeed - speedReduceRate * Time.deltaTime);
			}
			else {
				reduceSpeed = false;
			}
		}
	}

	/// <summary>
	/// Starts the tutorial on the current discipline, bringing the game to the tutorial speed.
	/// </summary>
	public void StartTutorial ()
	{
		currentTutorialPhase = PhaseFor (GameManager.SharedInstance ().currentMinigameType);
		reduceSpeed = true;
	}

	/// <summary>
	/// Back to the tutorial's start: no phase running and no speed change pending. The deaths are
	/// kept.
	/// </summary>
	public void ResetTutorial ()
	{
		currentTutorialPhase = phase.NONE;
		reduceSpeed = false;
		nextChangeGameReduceSpeed = false;
	}

	/// <summary>
	/// The rotation is back at its first discipline: the tutorial is switched off and the game goes
	/// on at its base speed (GameManager.MinigameSwitch applies nextChangeGameReduceSpeed right after).
	/// </summary>
	public void EndTutorial ()
	{
		GameManager.SharedInstance ().ToggleTutorial (false);
		currentTutorialPhase = phase.NONE;
		nextChangeGameReduceSpeed = true;
	}

	phase PhaseFor (GameManager.minigameType minigame)
	{
		switch (minigame) {
			case GameManager.minigameType.MINIGAME02:
				return phase.CYCLING;
			case GameManager.minigameType.MINIGAME04:
				return phase.SWIMMING;
			default:
				return phase.RUNNING;
		}
	}
}
