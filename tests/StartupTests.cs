/*
 * Checks the starting scene before any input: a sequence of three distinct minigames beginning
 * with MINIGAME01 and leaving out MINIGAME03, only the first minigame manager active and current,
 * a full coin pool, laid track, the main menu, and the starting skybox and sea positions.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartupTests : GameTest
{
	[Fact]
	public void StartLaysOutTheLevelAndShowsTheMenu ()
	{
		Assert.Equal (3, new HashSet<GameManager.minigameType> (gm.minigameSequence).Count);
		Assert.DoesNotContain (GameManager.minigameType.MINIGAME03, gm.minigameSequence);
		Assert.Equal (GameManager.minigameType.MINIGAME01, gm.minigameSequence [0]);
		Assert.True (gm.minigame01Manager.gameObject.activeSelf);
		Assert.False (gm.minigame02Manager.gameObject.activeSelf || gm.minigame03Manager.gameObject.activeSelf || gm.minigame04Manager.gameObject.activeSelf);
		Assert.Same (gm.minigame01Manager, gm.currentMinigameManager);
		Assert.Equal (gm.poolManagerItems.coinInstances, gm.poolManagerItems.coins.Count);
		Assert.Equal ("PoolManager", gm.poolManager.gameObject.tag);
		Assert.NotEmpty (gm.levelManager.trackList);
		Assert.True (UIManager.instance.mainMenu.activeSelf);
		Assert.Equal (new Vector3 (0f, -16f, -70f), AmbientManager.Instance.currentSkybox.localPosition);
		Assert.Equal (new Vector3 (-125f, -4.5f, 142f), AmbientManager.Instance.seaAnimator.transform.localPosition);
	}
}
