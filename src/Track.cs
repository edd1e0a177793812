using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// One piece of the level: a stretch of road, cycling lane or pool that starts at its own position
// and runs "length" units along z. The PoolManager keeps them; the LevelManager lays them end to end.
public class Track : MonoBehaviour
{
	// NONE is a regular track. A SWITCH track leads from one discipline to the next (its trigger
	// starts the change), a T track ends in a T junction (cycling) and a CANNON track carries the
	// cannon, laid once a game.
	public enum trackSpecial
	{
		NONE,
		SWITCH,
		T,
		CANNON
	}

	// The LevelManager lays harder tracks as the score grows.
	public enum trackDifficulty
	{
		EASY,
		MEDIUM,
		HARD
	}

	// PLAIN tracks are empty (a level starts on one); COINS tracks get a row of coins; OBSTACLES
	// tracks carry obstacles and a row of coins.
	public enum trackContent
	{
		PLAIN,
		COINS,
		OBSTACLES
	}

	public trackSpecial special = trackSpecial.NONE;
	public trackDifficulty difficulty = trackDifficulty.EASY;
	public trackContent content = trackContent.PLAIN;
	// The discipline the track is laid for (a switch track: the one it leads from).
	public GameManager.minigameType minigame = GameManager.minigameType.MINIGAME01;
	// A switch track: the discipline it leads to.
	public GameManager.minigameType minigameTo = GameManager.minigameType.NONE;
	public float length = 60f;
	// A switch track: the point at which the players change discipline.
	public Transform minigameSwitchTrigger;
	public List<MovingObstacle> movingObstacles = new List<MovingObstacle> ();
	public List<Tide> tideObjects = new List<Tide> ();
	// A T track: set once the road after the junction has been turned the way the player went.
	public bool hasRotated = false;
	// A cannon track: the cannon that the players fire by reaching it.
	public Transform cannon;
	// A trampoline track (MINIGAME03): the wall at its end and the two landing spots.
	public Transform wallHolder;
	public Transform leftEnd;
	public Transform rightEnd;
}
