/*
 * Drives the game's death, revive and end-of-game flow through PlayerLoop, one frame or a span of
 * game seconds at a time, after the base class's Play has started a run. Die advances frames until
 * the first runner falls, and each test then waits with Run and checks both sides of a timing
 * threshold, for example 4.9 s and then 0.2 s more around an offer that appears near 5 s. The
 * checks read the game manager, the UI panels, the stats, the saved PlayerPrefs, the recorded
 * analytics hits, the playing audio sources and, in one test, requests that reach a local stub
 * server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class DeathTests : GameTest
{
	UIManager ui {
		get { return UIManager.instance; }
	}

	PlayerController Player {
		// The first runner of the current minigame; Die and the revive checks go by this one.
		get { return gm.currentMinigameManager.players [0]; }
	}

	List<GoogleAnalyticsClient.Hit> Hits {
		get { return GoogleAnalytics.Client.hits; }
	}

	string State (PlayerController.character character)
	{
		return MG01AnimController.GetAnimatorController (character).Animator.currentState;
	}

	/// <summary>
	/// True only when a source is registered for the clip, in the music sources first and then in
	/// the effects sources, and that source is playing; an unknown clip gives false.
	/// </summary>
	bool Sounding (AudioClip clip)
	{
		AudioSource source;
		return (AudioManager.Instance.musicSources.TryGetValue (clip, out source) || AudioManager.Instance.sfxSources.TryGetValue (clip, out source)) && source.isPlaying;
	}

	// Plays on until an obstacle of the level kills the runners, and ends that frame.
	void Die ()
	{
		// The cap of 3600 frames is 60 s of game time at a frameTime of 1/60 s, so a run that
		// never dies ends the loop and the assertion below fails instead of hanging.
		for (int i = 0; i < 3600 && Player.isAlive; i++)
			PlayerLoop.Frame ();
		Assert.False (Player.isAlive);
		PlayerLoop.Frame ();
	}

	[Fact]
	public void AHitKillsTheRunnersAndReportsTheDeath ()
	{
		Play ();
		Die ();
		// The runner that the obstacle struck is the one whose hit side was recorded; its
		// character's animator must show the obstacle death state.
		PlayerController hit = gm.currentMinigameManager.players.Find (p => p.currentHitSide != PlayerController.hitSide.NONE);
		Assert.Equal (GameManager.gameState.MENU, gm.currentGameState);
		Assert.All (gm.currentMinigameManager.players, p => Assert.False (p.isAlive));
		Assert.Equal (1f, Stat (CollectableManager.statType.DEATHS));
		Assert.Equal ("DEATH_REGULAR_OBSTACLE", State (hit.currentCharacter));
		Assert.True (gm.SmoothCamera.lookAt);
		Assert.Equal (hit.mTransform.position.x, gm.SmoothCamera.lookAtTarget.position.x);
		Assert.False (ui.powerupStatus.activeSelf || ui.facebookSpot.activeSelf);
		// The third value of the hit names the track (the obstacle's parent object) and the
		// obstacle, joined by a colon.
		Assert.Contains (Hits, h => h.values [0] == "Death" && h.values [2] == gm.deathObstacle.transform.parent.name + ":" + gm.deathObstacle.obsName);
	}

	[Fact]
	public void PlayersKilledInOneFrameDieOnce ()
	{
		Play ();
		PlayerLoop.Run (1f);
		foreach (PlayerController p in gm.currentMinigameManager.players)
			p.Kill (Obstacle.obstacleType.REGULAR_OBSTACLE);
		// A second Kill on a runner that is already queued must not queue it again, so the count
		// stays at the three runners; the next frame handles the whole queue as one death.
		Player.Kill (Obstacle.obstacleType.REGULAR_OBSTACLE);
		Assert.Equal (3, gm.playersToDie.Count);
		PlayerLoop.Frame ();
		Assert.Equal (1f, Stat (CollectableManager.statType.DEATHS));
		Assert.Empty (gm.playersToDie);
	}

	[Fact]
	public void TheReviveOfferShowsTheStockAndTheDiamondPrice ()
	{
		ShopManager.instance.reviveCount = 1;
		gm.TotalDiamonds = 3;
		Play ();
		Die ();
		// After Die, nothing shows at 4.9 s and the offer shows by 5.1 s; the dead panel follows
		// by 6.1 s, is gone at 9.6 s and gives way to the end screen by 11.1 s.
		PlayerLoop.Run (4.9f);
		Assert.False (ui.singleUse.activeSelf || ui.dead.activeSelf);
		PlayerLoop.Run (0.2f);
		Assert.True (ui.singleUse.activeSelf && ui.singleUseRevive.activeSelf);
		PlayerLoop.Run (1f);
		Assert.True (ui.dead.activeSelf);
		// Three diamonds in stock and a first revive price of one.
		Assert.Equal ("3 1", ui.deadDiamondsLabel.text + " " + ui.deadPriceLabel.text);
		var board = (List<KeyValuePair<string, float>>)FacebookManager.Instance.GenerateUsersForLeaderboard (FacebookManager.Leaderboard.TRIATHLON);
		Assert.Contains (new KeyValuePair<string, float> ("Me", gm.singleScore), board);
		PlayerLoop.Run (3.5f);
		Assert.False (ui.singleUse.activeSelf);
		Assert.False (ui.endLevel.activeSelf);
		PlayerLoop.Run (1.5f);
		Assert.True (ui.endLevel.activeSelf);
	}

	[Fact]
	public void TheMedallionRevivesOnceAGame ()
	{
		gm.HasMedallion = true;
		Play ();
		Die ();
		PlayerLoop.Run (5.1f);
		Assert.True (ui.medallion.activeSelf);
		// Waiting out the medallion's own time resumes play; after the second death only the dead
		// panel appears, so the medallion is spent for this game.
		PlayerLoop.Run (ui.medallionTime);
		Assert.Equal (GameManager.gameState.PLAYING, gm.currentGameState);
		Die ();
		PlayerLoop.Run (5.1f);
		Assert.False (ui.medallion.activeSelf);
		Assert.True (ui.dead.activeSelf);
	}

	[Fact]
	public void EachDiamondReviveCostsTwiceTheLast ()
	{
		gm.TotalDiamonds = 3;
		Play ();
		// The price goes 1, then 2, so the 3 diamonds are all spent; the third death, whose price
		// would be 4, shows no dead panel.
		for (int price = 1; price <= 2; price++) {
			Die ();
			PlayerLoop.Run (5.1f);
			Assert.Equal (price.ToString (), ui.deadPriceLabel.text);
			ui.ReviveWithDiamonds ();
			Assert.Equal (GameManager.gameState.PLAYING, gm.currentGameState);
		}
		Assert.Equal (0, gm.TotalDiamonds);
		Die ();
		PlayerLoop.Run (5.1f);
		Assert.False (ui.dead.activeSelf);
	}

	[Fact]
	public void TheGameEndsWhenTheReviveTimeRunsOut ()
	{
		gm.timeToRevive = 8f;
		Play ();
		Die ();
		// With an 8 s revive window, 12.8 s and 13.2 s bracket the moment the end screen appears.
		PlayerLoop.Run (12.8f);
		Assert.False (ui.endLevel.activeSelf);
		PlayerLoop.Run (0.4f);
		Assert.True (ui.endLevel.activeSelf);
	}

	[Fact]
	public void EndGameKeepsTheRecordAndShowsTheEndScreen ()
	{
		Play ();
		Die ();
		PlayerLoop.Run (10.2f);
		string score = Mathf.RoundToInt (gm.singleScore).ToString ();
		// This is the first game, so its score is the record, both in the game manager and in the
		// saved MaxScore preference.
		Assert.Equal (gm.singleScore, gm.MaxScore);
		Assert.Equal (gm.singleScore, PlayerPrefs.GetFloat ("MaxScore"));
		Assert.Equal (score, ui.maxScoreLabel.text);
		Assert.True (ui.endLevel.activeSelf && !ui.inGame.activeSelf);
		Assert.Equal (score + " " + gm.singleCoins, ui.endScoreLabel.text + " " + ui.endCoinsLabel.text);
		Assert.Equal (1f, Stat (CollectableManager.statType.GAMES_COMPLETE));
		Assert.Equal (1, PlayerPrefs.GetInt ("TotalGamesPlayed"));
		Assert.True (PlayerPrefs.HasKey ("Missions"));
		// The game number in the hit is padded to five digits; this first game is 00001.
		Assert.Contains (Hits, h => string.Join (",", h.values) == "Death,Distance,GameNumber_00001," + score);
		Assert.True (Sounding (AudioManager.Instance.jingleNewRecord));
		Assert.False (Sounding (AudioManager.Instance.mainMusic [0]));
	}

	[Fact]
	public void PracticeKeepsTheDisciplinesRecordAndBoard ()
	{
		Assert.Equal (FacebookManager.Leaderboard.TRIATHLON, gm.GetCurrentLeaderboard ());
		gm.practiceMode = true;
		Play ();
		// Practice mode switches the board from TRIATHLON to PRACTICE_RUN, and the record goes to
		// MaxScoreMG1 while MaxScore stays at 0.
		Assert.Equal (FacebookManager.Leaderboard.PRACTICE_RUN, gm.GetCurrentLeaderboard ());
		Die ();
		PlayerLoop.Run (10.2f);
		Assert.Equal (gm.singleScore, gm.MaxScoreMG1);
		Assert.Equal (0f, gm.MaxScore);
		Assert.Equal (ui.endScoreLabel.text, ui.maxScoreLabel.text);
		Assert.True (Sounding (AudioManager.Instance.jingleEndGame));
		var board = (List<KeyValuePair<string, float>>)FacebookManager.Instance.GenerateUsersForLeaderboard (FacebookManager.Leaderboard.PRACTICE_RUN);
		// The board must already be sorted with the highest score first.
		Assert.Equal (board.OrderByDescending (e => e.Value), board);
		Assert.Contains (new KeyValuePair<string, float> ("Me", gm.singleScore), board);
	}

	[Fact]
	public void TheTutorialRestartsInsteadOfEnding ()
	{
		gm.ToggleTutorial (true);
		Play ();
		Die ();
		PlayerLoop.Run (10.2f);
		// The finished game is still counted, but the score is reset and the in-game screen comes
		// back instead of the end screen.
		Assert.Equal (1f, Stat (CollectableManager.statType.GAMES_COMPLETE));
		Assert.Equal (0f, gm.singleScore);
		Assert.True (ui.inGame.activeSelf && !ui.endLevel.activeSelf);
	}

	[Fact]
	public void PlayingFromThePrizeMachineStartsAFreshRun ()
	{
		Play ();
		Die ();
		PlayerLoop.Run (10.2f);
		// Opens the prize machine from the end screen, then plays from it; 2 s later a new run is
		// going with a score under 20, so nothing carried over.
		gm.LoadHook (HookManager.lastUI.END_LEVEL);
		PlayerLoop.Run (0.2f);
		gm.hookManager.Play ();
		PlayerLoop.Run (2f);
		Assert.Equal (GameManager.gameState.PLAYING, gm.currentGameState);
		Assert.True (ui.inGame.activeSelf && !ui.endLevel.activeSelf && !gm.hookManager.machine.activeSelf);
		Assert.True (Player.isAlive && gm.singleScore < 20f);
	}

	[Fact]
	public void ARevivedRunIsFollowedAndCountsOnlyPassesBesideAsCloseCalls ()
	{
		Play ();
		Die ();
		// The obstacle's x is read before the revive, which may move or clear it.
		float x = gm.deathObstacle.mTransform.position.x;
		gm.ReviveGame ();
		PlayerLoop.Run (1.2f);
		Assert.Equal (gm.SmoothCamera.modeAngles [0], gm.SmoothCamera.mTransform.localEulerAngles);
		// Only runners whose x is exactly 2 from the obstacle, one lane beside it, may have
		// counted as close calls.
		Assert.Equal (gm.currentMinigameManager.players.Count (p => System.Math.Abs (p.mTransform.position.x - x) == 2f), gm.CloseCalls);
	}

	[Fact]
	public void ReviveGamePutsTheRunnersBackOnTheirLanes ()
	{
		Play ();
		Die ();
		PlayerLoop.Run (6f);
		gm.ReviveGame ();
		Assert.Equal (GameManager.gameState.PLAYING, gm.currentGameState);
		Assert.True (gm.Invincibility);
		Assert.All (gm.currentMinigameManager.players, p => Assert.True (p.isAlive));
		Assert.Equal (gm.MG1LanesX.x, Player.mTransform.localPosition.x);
		Assert.True (ui.inGame.activeSelf && ui.facebookSpot.activeSelf);
		Assert.Equal ("RUN", State (PlayerController.character.SMART));
		Assert.True (Sounding (AudioManager.Instance.revive));
		// Invincibility is over within 2.5 s, and 5 s after the revive the end screen has still
		// not appeared.
		PlayerLoop.Run (2.5f);
		Assert.False (gm.Invincibility);
		PlayerLoop.Run (2.5f);
		Assert.False (ui.endLevel.activeSelf);
	}

	[Fact]
	public void TheBombFliesThePlayersOnUntilItsDistanceIsCovered ()
	{
		ShopManager.instance.bombCount = 1;
		Play ();
		Die ();
		PlayerLoop.Run (5.5f);
		float speed = gm.CurGameSpeed, score = gm.singleScore;
		gm.ThrowBomb ();
		PlayerLoop.Run (0.55f);
		Assert.True (gm.SmoothCamera.particleRef.bomb.isPlaying);
		PlayerLoop.Run (0.75f);
		Assert.True (ui.flashBomb.activeSelf && ui.inGame.activeSelf && gm.controlBlocked);
		// The bomb adds 150 to the game speed, and once the boost ends the speed is back to its
		// earlier value within 3 decimal places.
		Assert.Equal (speed + 150f, gm.CurGameSpeed);
		PlayerLoop.Run (1f);
		Assert.True (Player.mTransform.position.y > 5f);
		for (int i = 0; i < 3600 && gm.isBombBoostActive; i++)
			PlayerLoop.Frame ();
		Assert.Equal (speed, gm.CurGameSpeed, 3);
		Assert.True (gm.singleScore - score >= gm.bombDistance);
		RaycastHit hit;
		// The mask 1 << 9 limits the ray to layer 9; cast from 25 above down for 100, it finds the
		// track piece under the runner.
		Physics.Raycast (Player.mTransform.position + Vector3.up * 25f, Vector3.down, out hit, 100f, 1 << 9);
		Track.trackSpecial landing = hit.transform.GetComponent<Track> ().special;
		Assert.True (landing != Track.trackSpecial.SWITCH && landing != Track.trackSpecial.T);
		PlayerLoop.Frame ();
		// One frame after the landing the runners are dead again, which is the second death, and
		// the end screen is not up yet.
		Assert.False (Player.isAlive);
		Assert.Equal (2f, Stat (CollectableManager.statType.DEATHS));
		Assert.False (ui.endLevel.activeSelf);
	}

	[Fact]
	public void ACloseCallCountsWhileThePlayerLives ()
	{
		Play ();
		// The first track that has an Obstacle among its children, and that obstacle.
		Obstacle obstacle = gm.levelManager.trackList.Find (t => t.GetComponentInChildren<Obstacle> ()).GetComponentInChildren<Obstacle> ();
		gm.StartCoroutine (gm.CloseCallCount (Player, obstacle));
		PlayerLoop.Run (0.55f);
		Assert.Equal (1f, Stat (CollectableManager.statType.CLOSE_CALLS));
		Assert.Equal ("closeCall", ui.feedbackLabel.text);
		// With the player marked dead, a second close-call check must add nothing, so the count
		// stays at 1.
		Player.isAlive = false;
		gm.StartCoroutine (gm.CloseCallCount (Player, obstacle));
		PlayerLoop.Run (0.55f);
		Assert.Equal (1, gm.CloseCalls);
	}

	[Fact]
	public void TheDeathValuesArePostedToTheServer ()
	{
		SendDeathValues.url = StubServer.Start () + "death.php";
		int before;
		// The server records requests on its own thread, so the count is read under the lock, and
		// Skip (before) leaves out requests from earlier tests.
		lock (StubServer.received)
			before = StubServer.received.Count;
		Play ();
		Die ();
		StubServer.Request request = null;
		// Polls for at most 500 frames with 10 ms sleeps, about 5 s of real time, for a death post
		// whose score field matches the invariant-culture score.
		for (int i = 0; i < 500 && request == null; i++) {
			PlayerLoop.Frame ();
			Thread.Sleep (10);
			lock (StubServer.received)
				request = StubServer.received.Skip (before).FirstOrDefault (r => r.path == "/death.php" && r.fields ["score"] == gm.singleScore.ToString (System.Globalization.CultureInfo.InvariantCulture));
		}
		PlayerController hit = gm.currentMinigameManager.players.Find (p => p.currentHitSide != PlayerController.hitSide.NONE);
		Assert.Equal ("1", request.fields ["minigame"]);
		Assert.Equal (gm.deathObstacle.transform.parent.name, request.fields ["track"]);
		// The reason is the hit side and the obstacle name, joined by an underscore.
		Assert.Equal (hit.currentHitSide + "_" + gm.deathObstacle.obsName, request.fields ["reason"]);
	}
}
