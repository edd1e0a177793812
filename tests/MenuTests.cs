/*
 * Checks game reset, the return to the menu, relaying the level, the tutorial, practice mode,
 * world changes and the prize machine. Each case is set up through GameManager, UIManager and the
 * other singletons, then time is stepped. Most tests compare the state before and after a call
 * that resets or changes mode. Some assert right after StartCoroutine: Unity runs a coroutine up
 * to its first yield at once, so those checks see only the work done before that yield.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using MG = GameManager.minigameType;

public class MenuTests : GameTest
{
	/// <summary>
	/// These shortcuts to the UI, the pink runner's animator and the camera animator are read anew
	/// on each use.
	/// </summary>
	UIManager ui => UIManager.instance;
	Animator Runner => MG01AnimController.GetAnimatorController (PlayerController.character.PINK).Animator;
	Animator Cam => gm.SmoothCamera.camAnimator;

	[Fact]
	public void NewGameResetsTheRunAndPlaysAfterTheCountdown ()
	{
		int resets = 0;
		GameManager.OnGameReset count = () => resets++;
		Play ();
		PlayerLoop.Run (2f);
		gm.AddCoins (3);
		for (int i = 0; i < 3; i++) {
			gm.collectableManager.missionProgress [i] = 1e6f;
		}
		gm.IsFullShieldActive = true;
		ShopManager.instance.magnetImproved = true;
		// The magnet and boost spawn chances are both set to 0.5. After the reset the magnet
		// chance is expected to keep 0.5, while the boost chance returns to boostSpawnProc.
		gm.curMagnetSpawnProc = gm.curBoostSpawnProc = 0.5f;
		// The callback is registered only around the reset and removed right after it, so it
		// counts exactly this one call.
		GameManager.ResetGameCallback += count;
		gm.ResetGame (true, gm.currentMinigameType);
		GameManager.ResetGameCallback -= count;
		Assert.Equal (1, resets);
		Assert.Equal (0f, gm.singleScore);
		Assert.Equal (0, gm.singleCoins);
		Assert.Equal ("0", ui.coinsLabel.text);
		Assert.Equal (gm.initialGameSpeed, gm.CurGameSpeed);
		Assert.Equal (0.5f, gm.curMagnetSpawnProc);
		Assert.Equal (gm.boostSpawnProc, gm.curBoostSpawnProc);
		Assert.False (gm.IsFullShieldActive);
		Assert.Equal (3, gm.collectableManager.activeMissionList.Count);
		Assert.Equal ("0|0|0", PlayerPrefs.GetString ("MissionProgress"));
		Assert.Equal (0f, gm.levelManager.trackList [0].transform.position.z);
		Assert.True (ui.countdown.activeSelf);
		Assert.Equal (GameManager.gameState.MENU, gm.currentGameState);
		// The reset shows the countdown and leaves the state at MENU. After 1.6 s it is PLAYING,
		// with the runner in RUN.
		PlayerLoop.Run (1.6f);
		Assert.Equal (GameManager.gameState.PLAYING, gm.currentGameState);
		Assert.False (ui.countdown.activeSelf);
		Assert.Equal ("RUN", Runner.currentState);
		Assert.True (ui.singleUseStart.activeSelf);
	}

	[Fact]
	public void BackToTheMenuResetsTheSceneAndPlaysTheMenuMusic ()
	{
		Play ();
		PlayerLoop.Run (2f);
		gm.PauseGame ();
		ui.BackToMenu ();
		PlayerLoop.Run (1f);
		Assert.True (ui.mainMenu.activeSelf && !ui.inGame.activeSelf);
		Assert.Equal (0f, gm.singleScore);
		Assert.Equal ("IDLE", Runner.currentState);
		Assert.Equal (-70f, AmbientManager.Instance.currentSkybox.localPosition.z);
		Assert.Equal ("FRONT", Cam.currentState);
		AudioManager audio = AudioManager.Instance;
		// Back at the menu, the first main music source is expected to be stopped and the first
		// menu music source to be playing.
		Assert.False (audio.musicSources [audio.mainMusic [0]].isPlaying);
		Assert.True (audio.musicSources [audio.menuMusic [0]].isPlaying);
		gm.StopWarmUp ();
		PlayerLoop.Frame ();
		Assert.Equal ("INTRO", Cam.currentState);
	}

	[Fact]
	public void SetGameLaysTheLevelAgain ()
	{
		Play ();
		PlayerLoop.Run (3f);
		gm.PauseGame ();
		float limit = gm.partialScoreLimitToChangeMinigame;
		gm.partialScoreLimitToChangeMinigame = 5f;
		AmbientManager.Instance.ToggleSea (false);
		gm.SetGame ();
		Assert.Equal (gm.initialGameSpeed, gm.CurGameSpeed);
		Assert.Equal (limit, gm.partialScoreLimitToChangeMinigame);
		Assert.Equal (0f, gm.levelManager.trackList [0].transform.position.z);
		Assert.True (AmbientManager.Instance.seaAnimator.gameObject.activeSelf);
		gm.CurGameSpeed = 30f;
		gm.currentMinigameManager.mTransform.position = new Vector3 (0f, 0f, 50f);
		// SetGame(false) keeps the speed of 30 but still moves the current manager back to the
		// origin.
		gm.SetGame (false);
		Assert.Equal (30f, gm.CurGameSpeed);
		Assert.Equal (Vector3.zero, gm.currentMinigameManager.mTransform.position);
		gm.ChangeMinigame (MG.MINIGAME04, true, true);
		AmbientManager.Instance.ToggleSea (true);
		// In MINIGAME04, SetGame turns the sea off.
		gm.SetGame ();
		Assert.False (AmbientManager.Instance.seaAnimator.gameObject.activeSelf);
		ui.ShowMain ();
		// From the main menu with skipIntro set, SetGame goes straight to PLAYING and shows the
		// in-game UI.
		gm.skipIntro = true;
		gm.SetGame ();
		Assert.Equal (GameManager.gameState.PLAYING, gm.currentGameState);
		Assert.True (ui.inGame.activeSelf && !ui.mainMenu.activeSelf);
	}

	[Theory]
	[InlineData (MG.MINIGAME01, MG.MINIGAME02, MG.MINIGAME04)]
	[InlineData (MG.MINIGAME02, MG.MINIGAME04, MG.MINIGAME01)]
	[InlineData (MG.MINIGAME04, MG.MINIGAME01, MG.MINIGAME02)]
	public void TutorialRotatesFromItsFirstDisciplineAndEndsBackOnIt (MG first, MG second, MG third)
	{
		gm.ChangeMinigame (first, true, true);
		gm.ToggleTutorial (true);
		// The tutorial sequence starts at the current discipline and keeps the order MINIGAME01,
		// MINIGAME02, MINIGAME04, wrapping round. For example, starting at MINIGAME02 gives 02,
		// 04, 01.
		Assert.Equal (new List<MG> { first, second, third }, gm.minigameSequence);
		Assert.Equal (first, gm.poolManager.tutorialTracks [0].minigame);
		Assert.Equal ("Tutorial_" + first + "_1", gm.levelManager.trackList [0].name);
		Assert.Equal (gm.tutorialManager.tutorialGameSpeed, gm.CurGameSpeed);
		Assert.NotEqual (TutorialManager.phase.NONE, gm.tutorialManager.currentTutorialPhase);
		gm.MinigameSwitch ();
		Assert.Equal (second, gm.currentMinigameType);
		// Each wait of 5.1 s passes the 5 s that must separate switches.
		PlayerLoop.Run (5.1f);
		gm.MinigameSwitch ();
		Assert.Equal (third, gm.currentMinigameType);
		Assert.True (gm.isTutorialActive);
		PlayerLoop.Run (5.1f);
		// Reaching the first discipline again ends the tutorial.
		gm.MinigameSwitch ();
		Assert.Equal (first, gm.currentMinigameType);
		Assert.False (gm.isTutorialActive);
	}

	[Fact]
	public void TheTutorialLaysOnlyItsOwnAndSwitchTracks ()
	{
		gm.ToggleTutorial (true);
		Play ();
		// This is set directly after Play, because PlayUnhurt belongs to DisciplineTests.
		gm.ForcedInvincibility = true;
		// Every frame until the tutorial ends, up to 3000 frames, the laid tracks must all be
		// tutorial or switch tracks.
		for (int i = 0; i < 3000 && gm.isTutorialActive; i++) {
			Assert.All (gm.levelManager.trackList, t => Assert.Matches ("^(Tutorial|Switch)_", t.name));
			PlayerLoop.Frame ();
		}
		Assert.False (gm.isTutorialActive);
	}

	[Fact]
	public void TutorialSwitchedOffReturnsToItsDisciplineAndTogglesAreIdempotent ()
	{
		gm.ToggleTutorial (true);
		gm.MinigameSwitch ();
		gm.CurGameSpeed = 30f;
		// A second toggle on leaves the speed and the discipline as they are. Toggling off returns
		// to MINIGAME01, and a second toggle off again keeps the speed.
		gm.ToggleTutorial (true);
		Assert.Equal (30f, gm.CurGameSpeed);
		Assert.Equal (MG.MINIGAME02, gm.currentMinigameType);
		gm.ToggleTutorial (false);
		Assert.Equal (MG.MINIGAME01, gm.currentMinigameType);
		gm.CurGameSpeed = 30f;
		gm.ToggleTutorial (false);
		Assert.Equal (30f, gm.CurGameSpeed);
	}

	[Fact]
	public void TutorialDeathIsCountedAndRestartsIt ()
	{
		gm.ToggleTutorial (true);
		Play ();
		PlayerLoop.Run (1f);
		gm.AddCoins (2);
		gm.currentMinigameManager.players [0].Kill (Obstacle.obstacleType.REGULAR_OBSTACLE);
		// 10.5 s after the death, the tutorial death count is 1 and the countdown shows. 2 s later
		// the tutorial is running again with the 2 coins kept.
		PlayerLoop.Run (10.5f);
		Assert.Equal (1, gm.tutorialManager.TutorialDeaths);
		Assert.True (ui.countdown.activeSelf);
		PlayerLoop.Run (2f);
		Assert.True (gm.isTutorialActive);
		Assert.Equal (2, gm.singleCoins);
		Assert.Equal (GameManager.gameState.PLAYING, gm.currentGameState);
		Assert.Equal (TutorialManager.phase.RUNNING, gm.tutorialManager.currentTutorialPhase);
	}

	[Theory]
	[InlineData (MG.MINIGAME01, FacebookManager.Leaderboard.PRACTICE_RUN)]
	[InlineData (MG.MINIGAME02, FacebookManager.Leaderboard.PRACTICE_BIKE)]
	[InlineData (MG.MINIGAME04, FacebookManager.Leaderboard.PRACTICE_SWIM)]
	public void PracticeKeepsTheRecordOfItsDiscipline (MG type, FacebookManager.Leaderboard board)
	{
		gm.practiceMode = true;
		gm.ChangeMinigame (type, true, true);
		// Every per-discipline record is set to 1, so the first run beats it. The score must not
		// feed PartialScore, so no switch can come.
		gm.MaxScoreMG1 = gm.MaxScoreMG2 = gm.MaxScoreMG4 = 1f;
		Play ();
		PlayerLoop.Run (4f);
		Assert.Equal ("newRecord", ui.feedbackLabel.text);
		Assert.Equal (type, gm.currentMinigameType);
		Assert.Equal (0f, gm.PartialScore);
		gm.currentMinigameManager.players [0].Kill (Obstacle.obstacleType.REGULAR_OBSTACLE);
		PlayerLoop.Run (15f);
		var records = new Dictionary<MG, float> { { MG.MINIGAME01, gm.MaxScoreMG1 }, { MG.MINIGAME02, gm.MaxScoreMG2 }, { MG.MINIGAME04, gm.MaxScoreMG4 } };
		foreach (var record in records) {
			// Only the record of the practised discipline becomes the run's score. The others stay
			// at 1, and the overall MaxScore stays 0.
			Assert.Equal (record.Key == type ? gm.singleScore : 1f, record.Value);
		}
		Assert.Equal (0f, gm.MaxScore);
		var users = (List<KeyValuePair<string, float>>)FacebookManager.Instance.GenerateUsersForLeaderboard (board);
		Assert.Contains (new KeyValuePair<string, float> ("Me", gm.singleScore), users);
		// Going back to the menu leaves practice mode and returns to MINIGAME01.
		ui.BackToMenu ();
		Assert.False (gm.practiceMode);
		Assert.Equal (MG.MINIGAME01, gm.currentMinigameType);
	}

	[Fact]
	public void WorldChangeFromTheShopShowsTheShop ()
	{
		PoolManager barcelona = gm.poolManager;
		// A null world leaves the current pool in place.
		gm.StartCoroutine (gm.SetWorld (null));
		Assert.Same (barcelona, gm.poolManager);
		PoolManager london = Scene.BuildPool (gm, AmbientManager.world.London);
		AmbientManager.Instance.currentWorld = AmbientManager.world.London;
		// The tutorial tracks are reversed, yet after SetWorld the first one is expected to be
		// Tutorial_MINIGAME01_1.
		london.tutorialTracks.Reverse ();
		gm.MaxScore = 7f;
		gm.StartCoroutine (gm.SetWorld (london));
		Assert.Same (london, gm.poolManager);
		Assert.Equal ("Tutorial_MINIGAME01_1", london.tutorialTracks [0].name);
		Assert.Same (london.skybox, AmbientManager.Instance.currentSkybox);
		Assert.Equal (new Vector3 (0f, -19f, 42f), london.skybox.localPosition);
		Assert.Equal (london.transform, gm.levelManager.trackList [0].transform.parent);
		Vector3 lanes = gm.MG1LanesX;
		// The three runners stand at the x, y and z of MG1LanesX, in that order.
		Assert.Equal (new[] { lanes.x, lanes.y, lanes.z }, gm.minigame01Manager.players.ConvertAll (p => p.mTransform.localPosition.x));
		PlayerLoop.Run (1.1f);
		Assert.Equal (-70f, london.skybox.localPosition.z);
		Assert.Equal ("Cortina_OPEN", gm.SmoothCamera.particleRef.courtain.currentState);
		// The world change also saves the MaxScore of 7.
		Assert.Equal (7f, PlayerPrefs.GetFloat ("MaxScore"));
		PlayerLoop.Run (0.5f);
		Assert.True (ui.shopCommon.activeSelf && ui.shopCommonClouds.activeSelf && ui.shopPowerups.activeSelf);
	}

	[Fact]
	public void WorldChangePlayingOnDropsInAndSpeedsUp ()
	{
		Play ();
		PlayerLoop.Run (5f);
		gm.IsMagnetActive = true;
		float speed = gm.CurGameSpeed;
		PoolManager barcelona = Scene.BuildPool (gm, AmbientManager.world.Barcelona);
		// With changeWorldAndPlay set, the runners drop in from above (10 to 15 units up after 0.6
		// s) and the magnet is switched off.
		AmbientManager.Instance.changeWorldAndPlay = true;
		ui.HideInGame ();
		gm.StartCoroutine (gm.SetWorld (barcelona));
		Assert.Same (barcelona.sea, AmbientManager.Instance.seaAnimator);
		Assert.Equal (new Vector3 (-125f, -4.5f, 142f), barcelona.sea.transform.localPosition);
		PlayerLoop.Run (0.6f);
		Assert.InRange (gm.minigame01Manager.players [0].mTransform.position.y, 10f, 15f);
		Assert.False (gm.IsMagnetActive);
		PlayerLoop.Run (1f);
		Assert.True (ui.inGame.activeSelf);
		// Play resumes at a lower speed, which climbs back to at least its former value within 5
		// s.
		Assert.True (gm.CurGameSpeed < speed);
		PlayerLoop.Run (5f);
		Assert.True (gm.CurGameSpeed >= speed);
	}

	[Fact]
	public void PrizeMachineShowsAndGoesBackToTheMenu ()
	{
		// Opening from the main menu sets the HOOK state, shows the machine and loads an object
		// tagged HookScene.
		gm.LoadHook (HookManager.lastUI.MAIN, true);
		PlayerLoop.Run (0.2f);
		Assert.Equal (GameManager.gameState.HOOK, gm.currentGameState);
		Assert.True (gm.hookManager.machine.activeSelf);
		Assert.False (gm.hookManager.diamondsLabel.gameObject.activeSelf || ui.mainMenu.activeSelf);
		Assert.NotNull (GameObject.FindGameObjectWithTag ("HookScene"));
		// Closing goes back to the menu and removes the hook scene. It does not count as a game
		// started.
		gm.hookManager.Close ();
		Assert.True (ui.mainMenu.activeSelf);
		Assert.Equal (GameManager.gameState.MENU, gm.currentGameState);
		Assert.Equal (0f, Stat (CollectableManager.statType.GAMES_STARTED));
		Assert.False (gm.hookManager.machine.activeSelf);
		Assert.Null (GameObject.FindGameObjectWithTag ("HookScene"));
	}

	[Fact]
	public void AppRaterShowsOnceAfterTheFourthPrize ()
	{
		// The machine is opened from the shop six times. The rater pops up only on the fourth
		// close, and AppRaterShowed stays true from then on. The rater is hidden after each visit
		// so that each check sees only that visit's close.
		for (int visit = 1; visit <= 6; visit++) {
			gm.LoadHook (HookManager.lastUI.SHOP);
			PlayerLoop.Run (0.2f);
			gm.hookManager.Close ();
			Assert.Equal (visit == 4, ui.appRater.activeSelf);
			Assert.Equal (visit >= 4, gm.AppRaterShowed ());
			ui.appRater.SetActive (false);
		}
	}
}
