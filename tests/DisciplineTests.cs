/*
 * Exercises the discipline switch, the powerups, the trampoline, the cannon and the random powerup
 * choice by driving the GameManager from the base fixture and stepping frames. Most tests first
 * call PlayUnhurt so obstacles cannot end the run. Tests that must not be interrupted by a
 * discipline switch set partialScoreLimitToChangeMinigame to 1e6 first. Time passes only through
 * PlayerLoop.Run, PlayerLoop.Frame or RunWhile, so each assertion reads the state at a known
 * moment of game time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using MG = GameManager.minigameType;
using PU = Powerup.powerupType;
using ST = CollectableManager.statType;

public class DisciplineTests : GameTest
{
	// No obstacle ends the run.
	void PlayUnhurt ()
	{
		Play ();
		// This is set after Play, so it applies to the run that Play has just started.
		gm.ForcedInvincibility = true;
	}

	[Fact]
	public void SwitchChangesDisciplineOnTheSwitchTrack ()
	{
		PlayUnhurt ();
		List<Track> tracks = gm.levelManager.trackList;
		// Lifts PartialScore to the switch limit so that a switch track will be laid. Frames then
		// run until that track is first in trackList.
		gm.PartialScore = gm.partialScoreLimitToChangeMinigame;
		RunWhile (() => tracks [0].special != Track.trackSpecial.SWITCH);
		List<Track> kept = tracks.Skip (1).ToList ();
		float triggerZ = tracks [0].minigameSwitchTrigger.localPosition.z;
		MG to = gm.minigameSequence [1];
		gm.MinigameSwitch ();
		Assert.Equal (to, gm.currentMinigameType);
		Assert.False (gm.minigame01Manager.gameObject.activeSelf);
		Assert.True (gm.currentMinigameManager.gameObject.activeSelf);
		Assert.Equal ("Switch_MINIGAME01_" + to, tracks [0].name);
		Assert.Equal (kept, tracks.Skip (1).Take (kept.Count));
		// The new discipline's manager is expected 4 units before the trigger's local z. For
		// example, a trigger at local z 10 puts the manager at z 6.
		Assert.Equal (triggerZ - 4f, gm.currentMinigameManager.mTransform.position.z);
		// The camera mode is the discipline cast to SmoothCamera.mode. The exception is
		// MINIGAME04, which starts in its intro mode.
		Assert.Equal (to == MG.MINIGAME04 ? SmoothCamera.mode.MINIGAME04_INTRO : (SmoothCamera.mode)to, gm.SmoothCamera.currentMode);
		Assert.Equal ("screen: Switch_MINIGAME01_" + to, GoogleAnalytics.Client.hits.Last ().ToString ());
		// After a switch, the limit is recomputed as partialScoreLimitIncrement times the current
		// game speed. The check uses 2 decimal places.
		Assert.Equal (gm.partialScoreLimitIncrement * gm.CurGameSpeed, gm.partialScoreLimitToChangeMinigame, 2);
	}

	[Fact]
	public void ASwitchOnTheNextTrackPlacesTheNewDisciplineBeforeItsTrigger ()
	{
		PlayUnhurt ();
		List<Track> tracks = gm.levelManager.trackList;
		gm.PartialScore = gm.partialScoreLimitToChangeMinigame;
		// This is the same check as the previous test, but with the switch track second in
		// trackList.
		RunWhile (() => tracks [1].special != Track.trackSpecial.SWITCH);
		float triggerZ = tracks [1].minigameSwitchTrigger.localPosition.z;
		gm.MinigameSwitch ();
		Assert.Equal (triggerZ - 4f, gm.currentMinigameManager.mTransform.position.z);
	}

	[Fact]
	public void SwitchesWaitFiveSecondsAndGoRoundTheSequence ()
	{
		PlayUnhurt ();
		// The first call moves to sequence [1]. The second call comes at once and is expected to
		// do nothing.
		gm.MinigameSwitch ();
		gm.MinigameSwitch ();
		PlayerLoop.Run (4.9f);
		gm.MinigameSwitch ();
		Assert.Equal (gm.minigameSequence [1], gm.currentMinigameType);
		// Another 0.2 s brings the total to 5.1 s, so the next call advances to sequence [2].
		PlayerLoop.Run (0.2f);
		gm.MinigameSwitch ();
		Assert.Equal (gm.minigameSequence [2], gm.currentMinigameType);
		Assert.Equal (0f, Stat (ST.COMPLETE_TRIATHLON));
		// Wrapping back to sequence [0] completes the round, which is expected to raise
		// COMPLETE_TRIATHLON from 0 to 1.
		PlayerLoop.Run (5.1f);
		gm.MinigameSwitch ();
		Assert.Equal (gm.minigameSequence [0], gm.currentMinigameType);
		Assert.Equal (1f, Stat (ST.COMPLETE_TRIATHLON));
	}

	[Fact]
	public void ForcedChangeStartsAtTheOrigin ()
	{
		PlayUnhurt ();
		PlayerLoop.Run (3f);
		// A forced change puts the new manager at the origin, resets the first track to z 0 and
		// relays every track for MINIGAME04, even 3 s into a run.
		gm.ChangeMinigame (MG.MINIGAME04, true, true);
		Assert.Equal (Vector3.zero, gm.currentMinigameManager.mTransform.position);
		Assert.Equal (0f, gm.levelManager.trackList [0].transform.position.z);
		Assert.All (gm.levelManager.trackList, t => Assert.Equal (MG.MINIGAME04, t.minigame));
	}

	[Fact]
	public void HopInTheAirKeepsHeightLaneAndBoost ()
	{
		// Plain Play keeps obstacles live. The boost is set on so that the runner is in the air
		// after 1.1 s.
		Play ();
		gm.IsBoostActive = true;
		gm.minigame01Manager.initialBoost.currentLane = PlayerController.lane.LEFT;
		PlayerLoop.Run (1.1f);
		float y = gm.minigame01Manager.players [0].mTransform.position.y;
		// The distance from the runner manager to the coin path, measured before the change. After
		// the special change the coin path sits that far behind the origin, at z = -coinDistance.
		float coinDistance = Vector3.Distance (gm.minigame01Manager.mTransform.position, gm.coinPath.mTransform.position);
		gm.ChangeMinigameSpecial (MG.MINIGAME04);
		PlayerController swimmer = gm.minigame04Manager.players [0];
		Assert.Equal (y, swimmer.mTransform.position.y);
		// The runner was in the left lane, so the swimmer is expected at the left lane x of
		// MG4LanesX, its x component.
		Assert.Equal (gm.MG4LanesX.x, swimmer.mTransform.localPosition.x);
		Assert.True (gm.minigame04Manager.initialBoost.gameObject.activeSelf);
		Assert.Equal (-coinDistance, gm.coinPath.mTransform.position.z, 3);
		Assert.Equal (SmoothCamera.mode.BOOST_MG4, gm.SmoothCamera.currentMode);
		Assert.False (gm.IsGravityActive);
		// Calling the special change again with the same discipline must add no analytics hit.
		int hits = GoogleAnalytics.Client.hits.Count;
		gm.ChangeMinigameSpecial (MG.MINIGAME04);
		Assert.Equal (hits, GoogleAnalytics.Client.hits.Count);
	}

	[Fact]
	public void PowerupsRunForTheirLevelsDuration ()
	{
		PlayUnhurt ();
		// The switch limit is pushed out of reach so that no switch interrupts the powerup timers.
		gm.partialScoreLimitToChangeMinigame = 1e6f;
		List<PlayerController> players = gm.minigame01Manager.players;
		gm.MagnetLevel = gm.BoostLevel = gm.Coinsx2Level = 1;
		gm.ShieldLevel = 2;
		gm.IsTemporaryShieldActive = gm.IsMagnetActive = gm.IsCoinsx2PowerupActive = true;
		float speed = gm.CurGameSpeed;
		gm.IsBoostActive = true;
		PlayerLoop.Frame ();
		Assert.All (players, p => Assert.True (p.shield.activeSelf));
		// The magnet is expected on the third runner, players[2], and parented to its transform.
		Assert.Same (players [2], gm.magnet.carryingPlayer);
		Assert.Same (players [2].mTransform, gm.magnet.transform.parent);
		PoolManager items = gm.poolManagerItems;
		IEnumerable<GameObject> coins = items.coins.Where (c => c.activeSelf);
		Assert.All (coins, c => Assert.Same (items.coinx2Material, c.GetComponent<Renderer> ().sharedMaterial));
		Assert.Equal (speed + gm.boostSpeed, gm.CurGameSpeed, 1);
		Assert.True (gm.invincibility);
		Assert.Equal (gm.coinPath.coinCount, gm.coinPath.mTransform.childCount);
		// After 1.1 s of boost every runner is expected at boostHeight + 4.5.
		PlayerLoop.Run (1.1f);
		Assert.All (players, p => Assert.Equal (gm.boostHeight + 4.5f, p.mTransform.position.y));
		// 10.1 s in, the level-1 boost, magnet and coins x2 have ended. The shield, at level 2, is
		// still on but blinking.
		PlayerLoop.Run (9f);
		Assert.False (gm.IsBoostActive || gm.IsMagnetActive || gm.IsCoinsx2PowerupActive);
		Assert.Equal (speed, gm.CurGameSpeed, 0.1f);
		Assert.Equal (0, gm.coinPath.mTransform.childCount);
		Assert.Null (gm.magnet.carryingPlayer);
		Assert.All (coins, c => Assert.Same (items.coinMaterial, c.GetComponent<Renderer> ().sharedMaterial));
		Assert.All (players, p => Assert.True (p.GetComponent<IntermittentEffect> ().isIntermittent));
		Assert.True (players [0].shield.GetComponent<IntermittentEffect> ().isIntermittent);
		Assert.True (gm.IsTemporaryShieldActive);
		// The shield is off by 12.1 s. Letting it run out is counted in PICKUP_SHIELD_LET_IT_END
		// and shown in the feedback label.
		PlayerLoop.Run (2f);
		Assert.False (gm.IsTemporaryShieldActive);
		Assert.Equal (1f, Stat (ST.PICKUP_SHIELD_LET_IT_END));
		Assert.Equal ("pickShieldDontUse", UIManager.instance.feedbackLabel.text);
		Assert.All (players, p => Assert.Equal (0f, p.mTransform.position.y));
	}

	[Fact]
	public void BoostEndIsHeldBackOverASwitch ()
	{
		PlayUnhurt ();
		gm.partialScoreLimitToChangeMinigame = 1e6f;
		gm.BoostLevel = 1;
		gm.IsBoostActive = true;
		// The switch starts at 9.5 s. The check at 10.1 s then finds the boost still on, although
		// the previous test shows a level-1 boost off by that time.
		PlayerLoop.Run (9.5f);
		gm.ChangeMinigameSpecial (gm.minigameSequence [1]);
		PlayerLoop.Run (0.6f);
		Assert.True (gm.IsBoostActive);
		RunWhile (() => gm.IsBoostActive);
		// When the boost finally ends, the first track is no longer the switch track.
		Assert.NotEqual (Track.trackSpecial.SWITCH, gm.levelManager.trackList [0].special);
	}

	[Fact]
	public void RandomPowerupFollowsOffersLevelsChancesAndCounters ()
	{
		Play ();
		LevelManager lm = gm.levelManager;
		gm.MagnetLevel = gm.BoostLevel = 1;
		// Each call is expected to reset the counter of the type it returns and to add 1 to every
		// other counter. For example, 2, 3, 9 becomes 3, 0, 10 after a boost pick. A magnet pick
		// then gives 0, 1, 11, and a NONE pick gives 1, 2, 12.
		gm.curMagnetSpawnProc = gm.curBoostSpawnProc = gm.curTempShieldSpawnProc = 1f;
		lm.curTracksWithoutMagnets = 2;
		lm.curTracksWithoutBoosts = 3;
		lm.curTracksWithoutShields = 9;
		Assert.Equal (PU.BOOSTMG1, gm.GetRandomPowerupType ());
		Assert.Equal (new[] { 3, 0, 10 }, new[] { lm.curTracksWithoutMagnets, lm.curTracksWithoutBoosts, lm.curTracksWithoutShields });
		Assert.Equal (PU.MAGNET, gm.GetRandomPowerupType ());
		Assert.Equal (PU.NONE, gm.GetRandomPowerupType ());
		Assert.Equal (new[] { 1, 2, 12 }, new[] { lm.curTracksWithoutMagnets, lm.curTracksWithoutBoosts, lm.curTracksWithoutShields });
		gm.curMagnetSpawnProc = 0f;
		gm.curBoostSpawnProc = 0.25f;
		// With the magnet chance at zero, only the boost (chance 0.25) can come up. Over 1000
		// picks about 250 boosts are expected, and 200 to 300 are accepted.
		List<PU> picks = Enumerable.Range (0, 1000).Select (i => gm.GetRandomPowerupType ()).ToList ();
		Assert.InRange (picks.Count (p => p == PU.BOOSTMG1), 200, 300);
		Assert.Equal (1000, picks.Count (p => p == PU.BOOSTMG1 || p == PU.NONE));
		// Above speed 37 every chance falls by 1/90 a unit: at 60 a quarter chance is gone.
		gm.ShieldLevel = gm.Coinsx2Level = 1;
		gm.curTempShieldSpawnProc = gm.curCoinsx2PowerupSpawnProc = 0.25f;
		// At 60 the chances fall by (60 − 37) / 90 ≈ 0.256, which is more than the 0.25 each one
		// had, so all 100 picks are expected to be NONE.
		gm.CurGameSpeed = 60f;
		Assert.All (Enumerable.Range (0, 100), i => Assert.Equal (PU.NONE, gm.GetRandomPowerupType ()));
		// With the tutorial on, no powerup is expected, even at a magnet chance of 1.
		gm.ToggleTutorial (true);
		gm.curMagnetSpawnProc = 1f;
		Assert.Equal (PU.NONE, gm.GetRandomPowerupType ());
	}

	[Fact]
	public void InitialBoostScoresMoreAndLandsAtItsSpeed ()
	{
		PlayUnhurt ();
		gm.partialScoreLimitToChangeMinigame = 1e6f;
		gm.IsBoostActive = true;
		// IsBoostActive has just added boostSpeed, so subtracting it gives the base speed. The
		// initial boost of 500 is expected to take that to base + 130.
		float speed = gm.CurGameSpeed - gm.boostSpeed;
		gm.LaunchInitialBoost (500f);
		Assert.Equal (speed + 130f, gm.CurGameSpeed, 3);
		Assert.Equal (0, gm.coinPath.mTransform.childCount);
		for (int i = 0; i < 2; i++) {
			// The first pass uses the 500 boost launched above. The second pass launches a 1500
			// boost.
			if (i > 0)
				gm.LaunchInitialBoost (1500f);
			float score = gm.singleScore, raw = gm.realSingleScore;
			PlayerLoop.Run (1f);
			// During the boost, scoring runs at a multiple of the raw score: 2 for the 500 boost
			// and 3 for the 1500 boost.
			Assert.Equal (i + 2f, (gm.singleScore - score) / (gm.realSingleScore - raw), 3);
			RunWhile (() => gm.IsBoostActive);
			// The speeds on landing are expected to be about 21.6 after the 500 boost and 26.1
			// after the 1500 boost, within 0.05.
			Assert.Equal (i == 0 ? 21.6f : 26.1f, gm.CurGameSpeed, 0.05f);
			Assert.False (gm.minigame01Manager.initialBoost.gameObject.activeSelf);
			Assert.True (gm.minigame01Manager.players [0].GetComponent<IntermittentEffect> ().isIntermittent);
		}
	}

	[Fact]
	public void BlinkingEndsInvincibilityUnlessCancelled ()
	{
		PlayUnhurt ();
		PlayerController player = gm.currentMinigameManager.players [0];
		IntermittentEffect blinking = player.GetComponent<IntermittentEffect> ();
		int started = 0, ended = 0;
		// The intermittence events are static. The handlers are removed at the end so that they do
		// not count events in later tests.
		Action onStart = () => started++, onEnd = () => ended++;
		IntermittentEffect.OnStartIntermittence += onStart;
		IntermittentEffect.OnEndIntermittence += onEnd;
		gm.Invincibility = true;
		player.SendMessage ("BeginIntermittence", SendMessageOptions.DontRequireReceiver);
		PlayerLoop.Run (1.9f);
		// At 1.9 s the blinking and the invincibility both still hold. By 2.1 s both have ended
		// together.
		Assert.True (blinking.isIntermittent && gm.invincibility);
		PlayerLoop.Run (0.2f);
		Assert.False (blinking.isIntermittent || gm.invincibility);
		gm.Invincibility = true;
		player.SendMessage ("BeginIntermittence", SendMessageOptions.DontRequireReceiver);
		// Cancelling with false stops the blinking but keeps the invincibility, and it raises no
		// end event. That is why there are two starts and only one end.
		player.SendMessage ("CancelIntermittence", false, SendMessageOptions.DontRequireReceiver);
		PlayerLoop.Run (2.1f);
		Assert.False (blinking.isIntermittent);
		Assert.True (gm.invincibility);
		Assert.Equal (new[] { 2, 1 }, new[] { started, ended });
		IntermittentEffect.OnStartIntermittence -= onStart;
		IntermittentEffect.OnEndIntermittence -= onEnd;
	}

	[Fact]
	public void TrampolineJumpsPosesAndLandsOnTheOtherSide ()
	{
		Play ();
		// MINIGAME03 is added to the sequence before the forced change to it.
		gm.minigameSequence.Add (MG.MINIGAME03);
		gm.ChangeMinigame (MG.MINIGAME03, true, true);
		Track track = gm.levelManager.trackList [0];
		Trampoline trampoline = track.GetComponentInChildren<Trampoline> ();
		PlayerController diver = gm.minigame03Manager.players [0];
		Animator animator = MG03AnimController.Instance.buzoAnimator.Animator;
		// Frames run until the diver is past the trampoline.
		RunWhile (() => diver.mTransform.position.z < trampoline.transform.position.z);
		float speed = gm.CurGameSpeed;
		gm.minigame03Manager.ShapeToPerform = "STAR";
		// The shape named in ShapeToPerform becomes the animator trigger.
		gm.OnTrampolineEnter (track, trampoline);
		Assert.Equal ("STAR", animator.lastTrigger);
		trampoline.isGolden = true;
		gm.OnTrampolineEnter (track, trampoline);
		Assert.Equal (SmoothCamera.mode.TRAMPOLINE_BOOST, gm.SmoothCamera.currentMode);
		Assert.Equal (1f, Time.timeScale);
		PlayerLoop.Run (0.5f);
		Assert.Equal (trampoline.trampolineForce, diver.mTransform.position.y);
		RunWhile (() => diver.mTransform.position.z < track.wallHolder.position.z);
		gm.OnTrampolineExit ();
		Assert.Equal (speed, gm.CurGameSpeed);
		Assert.Equal ("RUN", animator.lastTrigger);
		PlayerLoop.Run (1f);
		// After the exit the diver lands in the right lane, at the x of the track's right end.
		Assert.Equal (PlayerController.lane.RIGHT, diver.currentLane);
		Assert.Equal (track.rightEnd.position.x, diver.mTransform.position.x);
		gm.OnTrampolineEnter (track, trampoline);
		Assert.Equal (SmoothCamera.mode.GOLDEN_TRAMPOLINE_BOOST, gm.SmoothCamera.currentMode);
		// A golden entry doubles Time.timeScale, and the exit sets it back to 1.
		Assert.Equal (2f, Time.timeScale);
		gm.OnTrampolineExit ();
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void ASecondMagnetStartsItsTimeOver ()
	{
		PlayUnhurt ();
		gm.partialScoreLimitToChangeMinigame = 1e6f;
		gm.MagnetLevel = 1;
		Powerup magnet = gm.poolManagerItems.powerups.Find (p => p.type == PU.MAGNET);
		IntermittentEffect blinking = gm.minigame01Manager.players [2].magnet.GetComponent<IntermittentEffect> ();
		magnet.Activate ();
		// At 9 s the level-1 magnet is blinking as it ends. A second activation restarts its time,
		// so 2 s later it is still on and no longer blinking.
		PlayerLoop.Run (9f);
		Assert.True (blinking.isIntermittent);
		magnet.Activate ();
		PlayerLoop.Run (2f);
		Assert.True (gm.IsMagnetActive && !blinking.isIntermittent);
	}

	[Fact]
	public void PowerupsLieOnTheTracksAndTurnOnWhenPickedUp ()
	{
		// The levels are saved before the scene is rebuilt. The reseed and the first frame then
		// repeat the base constructor's setup for the new scene.
		foreach (string level in new string[] { "MagnetLevel", "BoostLevel", "ShieldLevel", "Coinsx2Level" })
			PlayerPrefs.SetInt (level, 3);
		gm = Scene.Build ();
		UnityEngine.Random.seed = 1;
		PlayerLoop.Frame ();
		PlayUnhurt ();
		gm.partialScoreLimitToChangeMinigame = 1e6f;
		Assert.Equal (gm.magnetSpawnProc, gm.curMagnetSpawnProc);
		PoolManager items = gm.poolManagerItems;
		Powerup laid = null;
		// The assignment inside the lambda keeps the first active powerup found. The loop stops
		// once it is no longer null.
		RunWhile (() => !(laid = items.powerups.Find (p => p.gameObject.activeSelf)));
		Assert.Contains (laid.transform.parent.GetComponent<Track> (), gm.levelManager.trackList);
		// The powerup goes inactive once it is picked up. The next assertion checks that the
		// effect matching its type is then on.
		RunWhile (() => laid.gameObject.activeSelf);
		Assert.True (laid.type == PU.MAGNET ? gm.IsMagnetActive : laid.type == PU.SHIELD ? gm.IsTemporaryShieldActive : laid.type == PU.COINSX2 ? gm.IsCoinsx2PowerupActive : gm.IsBoostActive);
		// After pickup it is expected to return under the pool's transform and stay inactive.
		RunWhile (() => laid.transform.parent != items.mTransform);
		Assert.False (laid.gameObject.activeSelf);
	}

	[Fact]
	public void TheDiverJumpsOnTheTrampolinesItReaches ()
	{
		PlayUnhurt ();
		gm.minigameSequence.Add (MG.MINIGAME03);
		gm.ChangeMinigame (MG.MINIGAME03, true, true);
		PlayerController diver = gm.minigame03Manager.players [0];
		// Frames run until the game reports a trampoline. The diver reaches that trampoline in the
		// middle lane.
		RunWhile (() => !gm.LastTrampoline);
		Trampoline trampoline = gm.LastTrampoline;
		float wall = trampoline.transform.parent.GetComponent<Track> ().wallHolder.position.z;
		Assert.Equal (PlayerController.lane.MIDDLE, trampoline.lane);
		Assert.Equal (trampoline.IsGolden ? 2f : 1f, Time.timeScale);
		PlayerLoop.Run (0.1f);
		Assert.True (diver.isJumping && diver.mTransform.position.y > 1f);
		RunWhile (() => diver.isJumping);
		// The jump is expected to end at or beyond the wall of that trampoline's track, with the
		// time scale back at 1.
		Assert.True (diver.mTransform.position.z >= wall);
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void TheCannonLaunchesTheRunnersIntoTheNextWorld ()
	{
		// London is saved as owned before the scene is rebuilt. cannonTrackProc is set to 1 before
		// the first frame of the new scene.
		PlayerPrefs.SetInt ("HasLondon", 1);
		gm = Scene.Build ();
		gm.levelManager.cannonTrackProc = 1f;
		PlayerLoop.Frame ();
		PlayUnhurt ();
		gm.partialScoreLimitToChangeMinigame = 1e6f;
		List<PlayerController> players = gm.minigame01Manager.players;
		// Frames run until the first runner has been scaled to 3. At that point the pink runner's
		// animator is in the BOMB state.
		RunWhile (() => players [0].mTransform.localScale.x < 3f);
		Assert.Equal ("BOMB", MG01AnimController.Instance.pinkAnimator.Animator.currentState);
		PlayerLoop.Run (1.45f);
		// 1.45 s later the runner is expected 70 to 75 units up.
		Assert.InRange (players [0].mTransform.position.y, 70f, 75f);
		RunWhile (() => AmbientManager.Instance.currentWorld == AmbientManager.world.Barcelona);
		Assert.Equal (AmbientManager.world.London, AmbientManager.Instance.currentWorld);
		Assert.True (AmbientManager.Instance.changeWorldAndPlay);
		// 3 s after the world change, the London pool (worldPools[1]) is in use, the runners are
		// back to scale 1 and play has resumed.
		PlayerLoop.Run (3f);
		Assert.Same (ShopManager.instance.worldPools [1], gm.poolManager);
		Assert.All (players, p => Assert.Equal (1f, p.mTransform.localScale.x));
		Assert.True (gm.currentMinigameManager.move && UIManager.instance.inGame.activeSelf);
		Assert.Equal (GameManager.gameState.PLAYING, gm.currentGameState);
	}
}
