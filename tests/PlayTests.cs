/*
 * Drives runs of the first minigame through the shared gm and PlayerLoop and checks what each step
 * leaves behind: music, camera state, stats, analytics hits, UI labels, coin pitch, achievements
 * and saved progress. Most tests call Play first, then advance the loop with Run or Frame before
 * asserting, so each expectation depends on how far the loop has been stepped. The speed, score
 * and coin-colour arithmetic counts updates of 0.02 each. The restart test rebuilds gm with
 * Scene.Build and reads the same stored values back.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	/// <summary>
	/// Finds the music source keyed by the first clip of a clip list, so menu and main music are
	/// told apart by their first clips.
	/// </summary>
	AudioSource Music (AudioClip[] clips)
	{
		return AudioManager.Instance.musicSources [clips [0]];
	}

	[Fact]
	public void PlayStartsARunFromTheMenu ()
	{
		AudioManager audio = AudioManager.Instance;
		// Menu music must already be playing before the run starts.
		Assert.True (Music (audio.menuMusic).isPlaying);
		// MINIGAME01_PLAYED is read first because it need not start at zero, while GAMES_STARTED
		// is checked as an absolute 1.
		float played = Stat (CollectableManager.statType.MINIGAME01_PLAYED);
		gm.MaxScore = 120f;
		// StopWarmUp before StartGame leaves the camera in INTRO; only after StartGame does the
		// same call move it to IDLE, so the order of these calls is under test.
		gm.StopWarmUp ();
		Assert.Equal ("INTRO", gm.SmoothCamera.camAnimator.currentState);
		gm.StartGame ();
		gm.StopWarmUp ();
		Assert.Equal ("IDLE", gm.SmoothCamera.camAnimator.currentState);
		// A MaxScore of 120 set before the start shows as the whole number "120" on the record
		// label.
		Assert.Equal ("120", UIManager.instance.maxScoreLabel.text);
		Assert.Equal (GameManager.gameState.PLAYING, gm.currentGameState);
		Assert.Equal (GameManager.REGULAR_GRAVITY, gm.gravity);
		Assert.Equal ("RUN", MG01AnimController.Instance.pinkAnimator.Animator.currentState);
		Assert.Equal (1f, Stat (CollectableManager.statType.GAMES_STARTED));
		Assert.Equal (played + 1f, Stat (CollectableManager.statType.MINIGAME01_PLAYED));
		// One analytics event with category Games and action Start is expected for the started
		// game.
		Assert.Contains (GoogleAnalytics.Client.hits, h => h.kind == "event" && h.values [0] == "Games" && h.values [1] == "Start");
		Assert.Equal (1, AdManager.Instance.gamesPlayed);
		// After 1.6 of loop time the skybox has reached z 42, and the menu music has given way to
		// the looping main music.
		PlayerLoop.Run (1.6f);
		Assert.Equal (42f, AmbientManager.Instance.currentSkybox.localPosition.z, 3);
		Assert.False (Music (audio.menuMusic).isPlaying);
		Assert.True (Music (audio.mainMusic).isPlaying && Music (audio.mainMusic).loop);
	}

	[Fact]
	public void RunningAddsScoreAndSpeed ()
	{
		Play ();
		// Half a second in, the score, stat and speed are taken as a baseline so the next 0.6 can
		// be checked exactly.
		PlayerLoop.Run (0.5f);
		float score = gm.singleScore, stat = Stat (CollectableManager.statType.SCORE), speed = gm.CurGameSpeed;
		PlayerLoop.Run (0.6f);
		// Speed rises 0.5 per second, which is 0.01 per 0.02 update, so the gain divided by 0.01
		// counts updates; 0.6 / 0.02 gives the 30 expected.
		int steps = Mathf.RoundToInt ((gm.CurGameSpeed - speed) / (0.5f * 0.02f));
		Assert.Equal (30, steps);
		// Each update adds scoreFactor × 0.02 × speed while speed grows 0.01, so the sum is steps
		// × speed plus 0.01 × (0 + 1 + … + 29); for 30 steps that extra term is 0.01 × 435 = 4.35.
		float expected = gm.scoreFactor * 0.02f * (steps * speed + 0.5f * 0.02f * steps * (steps - 1) / 2f);
		Assert.Equal (expected, gm.singleScore - score, 3);
		Assert.Equal (expected, Stat (CollectableManager.statType.SCORE) - stat, 3);
		// The label is parsed back as a number and may sit up to 1 below or 0.5 above singleScore.
		Assert.InRange (float.Parse (UIManager.instance.scoreLabel.text), gm.singleScore - 1f, gm.singleScore + 0.5f);
		// A score just under 1000 stepped by 0.1 completes the first score achievement but not the
		// second.
		gm.singleScore = 999.9f;
		PlayerLoop.Run (0.1f);
		Assert.Contains ("ACHIEVEMENT_ID_01", GameSocialManager.completedAchievements);
		Assert.DoesNotContain ("ACHIEVEMENT_ID_02", GameSocialManager.completedAchievements);
	}

	[Fact]
	public void SpeedClimbsByItsBandUpToTheMax ()
	{
		Play ();
		gm.Invincibility = true;
		// Each band start pairs with its per-second rise, and at 60 speed no longer changes; for
		// 40: 40 + 0.3 × 0.2 = 40.06.
		float[] from = { 28f, 40f, 50f, 60f };
		float[] perSecond = { 0.5f, 0.3f, 0.1f, 0f };
		for (int i = 0; i < from.Length; i++) {
			// Speed is written directly at each band start so every band is checked by the same
			// 0.2 run.
			gm.CurGameSpeed = from [i];
			PlayerLoop.Run (0.2f);
			Assert.Equal (from [i] + perSecond [i] * 0.2f, gm.CurGameSpeed, 3);
		}
	}

	[Fact]
	public void RecordBannerShowsOnceAndNotOnAFirstGame ()
	{
		Play ();
		PlayerLoop.Run (1f);
		// No record banner shows during the first second of a run with the starting MaxScore.
		Assert.False (UIManager.instance.feedback.activeSelf);
		// With a record of 3, the newRecord banner is up within 0.1, and it is hidden again 2
		// later.
		gm.MaxScore = 3f;
		PlayerLoop.Run (0.1f);
		Assert.True (UIManager.instance.feedback.activeSelf);
		Assert.Equal ("newRecord", UIManager.instance.feedbackLabel.text);
		PlayerLoop.Run (2f);
		Assert.False (UIManager.instance.feedback.activeSelf);
	}

	[Fact]
	public void PickingUpCoins ()
	{
		Play ();
		AudioManager audio = AudioManager.Instance;
		int total = gm.TotalCoins;
		// Each AddCoins (1) moves singleCoins, the bank, the COINS_PICKED stat and the coins label
		// together.
		gm.AddCoins (1);
		gm.AddCoins (1);
		Assert.Equal (2, gm.singleCoins);
		Assert.Equal (total + 2, gm.TotalCoins);
		Assert.Equal (2f, Stat (CollectableManager.statType.COINS_PICKED));
		Assert.Equal ("2", UIManager.instance.coinsLabel.text);
		// The pickup sound and its pitch are only checked after a frame has run.
		PlayerLoop.Frame ();
		Assert.True (audio.sfxSources [audio.coinPickup].isPlaying);
		Assert.Equal (1.05f, audio.coinPitch, 3);
		// 27 more coins bring the run to 29: no 30-coin banner yet, and the pitch has climbed to
		// the top of coinPitchMinMax, at most one increase past it.
		for (int i = 0; i < 27; i++) {
			gm.AddCoins (1);
			PlayerLoop.Frame ();
		}
		Assert.False (UIManager.instance.feedback.activeSelf);
		float pitch = audio.coinPitch;
		Assert.InRange (pitch, audio.coinPitchMinMax [1], audio.coinPitchMinMax [1] + audio.coinPitchIncrease);
		// The 30th coin raises the pick30Coins banner at once, and the pitch stays where it was,
		// on the audio source as well.
		gm.AddCoins (1);
		Assert.Equal ("pick30Coins", UIManager.instance.feedbackLabel.text);
		PlayerLoop.Frame ();
		Assert.Equal (pitch, audio.coinPitch);
		Assert.Equal (pitch, audio.sfxSources [audio.coinPickup].pitch);
		// Adding 500 in one call completes ACHIEVEMENT_ID_06.
		gm.AddCoins (500);
		Assert.Contains ("ACHIEVEMENT_ID_06", GameSocialManager.completedAchievements);
		// AddCoins (0) still rewrites the label from singleCoins, so a cleared label is refilled.
		UIManager.instance.coinsLabel.text = "";
		gm.AddCoins (0);
		Assert.Equal (gm.singleCoins.ToString (), UIManager.instance.coinsLabel.text);
		// 2 + 27 + 1 + 500 + 0 gives the 530 counted by the stat.
		Assert.Equal (530f, Stat (CollectableManager.statType.COINS_PICKED));
	}

	[Fact]
	public void CoinDoublersStack ()
	{
		Play ();
		// Each doubler switched on doubles the next pickup again: Midas alone gives 2, with
		// Coinsx2 4, with the powerup too 8, for 14.
		gm.HasMidas = true;
		gm.AddCoins (1);
		gm.IsCoinsx2Active = true;
		gm.AddCoins (1);
		gm.IsCoinsx2PowerupActive = true;
		gm.AddCoins (1);
		Assert.Equal (2 + 4 + 8, gm.singleCoins);
	}

	[Fact]
	public void PauseAndResumeWithACountdown ()
	{
		Play ();
		PlayerLoop.Run (0.5f);
		List<PlayerController> players = gm.currentMinigameManager.players;
		// Player 0 moves up at 15, player 1 at 25 and is lifted 3, so resume can be checked
		// against what each had.
		players [0].moveDirection = new Vector3 (1f, 15f, 0f);
		players [1].moveDirection = new Vector3 (0f, 25f, 0f);
		players [1].mTransform.localPosition += Vector3.up * 3f;
		// Pausing sets MENU, zeroes movement, stops the character and camera animators and
		// silences the run sound.
		gm.PauseGame ();
		Assert.Equal (GameManager.gameState.MENU, gm.currentGameState);
		Assert.Equal (Vector3.zero, players [0].moveDirection);
		Assert.Equal (0f, MG01AnimController.Instance.pinkAnimator.Animator.speed);
		Assert.Equal (0f, gm.SmoothCamera.camAnimator.speed);
		Assert.False (players [0].audioPlayer.runSwimSource.isPlaying);
		// Resume counts 3, 2, 1: each digit still shows 0.4 in with the state at MENU, and the
		// next 0.1 moves on, so play resumes 1.5 after the call.
		UIManager.instance.Resume ();
		foreach (string count in new string[] { "3", "2", "1" }) {
			Assert.Equal (count, UIManager.instance.countdownLabel.text);
			Assert.True (UIManager.instance.countdown.activeSelf);
			PlayerLoop.Run (0.4f);
			Assert.Equal (count, UIManager.instance.countdownLabel.text);
			Assert.Equal (GameManager.gameState.MENU, gm.currentGameState);
			PlayerLoop.Run (0.1f);
		}
		Assert.False (UIManager.instance.countdown.activeSelf);
		Assert.Equal (GameManager.gameState.PLAYING, gm.currentGameState);
		// Player 0 returns with an upward move of 10 rather than 15, while player 1 keeps 25 and
		// its 3 of height; only player 2 has its run sound playing.
		Assert.Equal (new Vector3 (1f, 10f, 0f), players [0].moveDirection);
		Assert.Equal (new Vector3 (0f, 25f, 0f), players [1].moveDirection);
		Assert.Equal (1f, MG01AnimController.Instance.pinkAnimator.Animator.speed);
		Assert.Equal (3f, players [1].mTransform.position.y, 3);
		Assert.False (players [1].audioPlayer.runSwimSource.isPlaying);
		Assert.True (players [2].audioPlayer.runSwimSource.isPlaying);
	}

	[Fact]
	public void StoreCreditsSurviveARestart ()
	{
		// Store credits and the score multiplier are changed, then gm is rebuilt and one frame
		// run, and the same values must be read back.
		int coins = gm.TotalCoins, diamonds = gm.TotalDiamonds;
		gm.AddCoinsStore (100);
		gm.AddDiamondsStore (5);
		gm.SetScoreMultiplier (1.5f);
		// From 1.5 one AddScoreMultiplier gives 1.52, a step of 0.02.
		gm.AddScoreMultiplier ();
		Assert.Equal (coins + 100, gm.TotalCoins);
		Assert.Equal (1.52f, gm.scoreMultiplier, 4);
		PlayerPrefs.path = PlayerPrefs.path;
		gm = Scene.Build ();
		PlayerLoop.Frame ();
		Assert.Equal (coins + 100, gm.TotalCoins);
		Assert.Equal (diamonds + 5, gm.TotalDiamonds);
		Assert.Equal (1.52f, gm.scoreMultiplier, 4);
	}

	[Fact]
	public void ScoreMultiplierStopsAtItsCap ()
	{
		// From 2.99, two steps of 0.02 would reach 3.03; the value must equal maxScoreMultiplier
		// instead.
		gm.SetScoreMultiplier (2.99f);
		gm.AddScoreMultiplier ();
		gm.AddScoreMultiplier ();
		Assert.Equal (gm.maxScoreMultiplier, gm.scoreMultiplier);
	}

	[Fact]
	public void UnlocksSendAchievementsAndShowTheCoinsMultiplier ()
	{
		// Setting an unlock flag completes its achievement at once; HasUnlockWorlds also unlocks
		// Tokyo and Moscow and swaps the first ambient buy button for a free one.
		gm.HasLondon = true;
		Assert.Contains ("ACHIEVEMENT_ID_12", GameSocialManager.completedAchievements);
		gm.HasUnlockWorlds = true;
		Assert.Contains ("ACHIEVEMENT_ID_13", GameSocialManager.completedAchievements);
		Assert.Contains ("ACHIEVEMENT_ID_14", GameSocialManager.completedAchievements);
		Assert.True (gm.HasTokyo && gm.HasMoscow);
		Assert.True (ShopManager.instance.ambientFreeButtons [0].activeSelf);
		Assert.False (ShopManager.instance.ambientBuyButtons [0].activeSelf);
		// The coins multiplier label doubles with each active doubler: x2 with Midas, x4 with
		// Coinsx2 as well.
		gm.HasMidas = true;
		Assert.Equal ("x2", UIManager.instance.coinsMultiplierLabel.text);
		gm.IsCoinsx2Active = true;
		Assert.Equal ("x4", UIManager.instance.coinsMultiplierLabel.text);
		Assert.True (UIManager.instance.coinsMultiplierLabel.gameObject.activeSelf);
	}

	[Fact]
	public void ForcedInvincibilityIgnoresPlayerObstacleLayers ()
	{
		// The flag sets the ignore between layers 8 and 11 and clears it again.
		gm.ForcedInvincibility = true;
		Assert.True (Physics.GetIgnoreLayerCollision (8, 11));
		gm.ForcedInvincibility = false;
		Assert.False (Physics.GetIgnoreLayerCollision (8, 11));
	}

	[Fact]
	public void CoinColoursShiftWithDistance ()
	{
		Play ();
		gm.Invincibility = true;
		// At the starting colour level every coin is yellow.
		PlayerLoop.Run (0.2f);
		Assert.Equal (1f, gm.yCoinProc);
		// At CoinColorLevel 3, a score of 800 moves yellow into blue by 0.0005 per update; 0.2 is
		// 10 updates, so yellow is 0.995 and blue 0.005.
		gm.CoinColorLevel = 3;
		gm.SetCoinColorDistances ();
		gm.singleScore = 800f;
		PlayerLoop.Run (0.2f);
		Assert.Equal (1f - 10 * 0.0005f, gm.yCoinProc, 4);
		Assert.Equal (10 * 0.0005f, gm.bCoinProc, 4);
		// At 2100 blue gives way to red at the same rate, from 0.5 to 0.495.
		gm.bCoinProc = 0.5f;
		gm.singleScore = 2100f;
		PlayerLoop.Run (0.2f);
		Assert.Equal (0.5f - 10 * 0.0005f, gm.bCoinProc, 4);
		Assert.Equal (10 * 0.0005f, gm.rCoinProc, 4);
	}
}
