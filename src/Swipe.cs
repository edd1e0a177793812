using UnityEngine;
using System.Collections;

// The state of the swipe being read from the touch screen: the touch that started it, where it
// is now, and whether it has already been used as a gesture.
public static class Swipe
{
	public static bool isTouching = false;
	public static Vector2 startPosition = new Vector2 (0f, 0f);
	public static Vector2 currentPosition = new Vector2 (0f, 0f);
	public static float startTime = 0f;
	public static bool swipeUsed = false;

	// Forgets the touch in progress, so no half-made swipe carries over into a new or revived game.
	public static void Reset ()
	{
		isTouching = false;
		startPosition = new Vector2 (0f, 0f);
		currentPosition = new Vector2 (0f, 0f);
		startTime = 0f;
		swipeUsed = false;
	}
}
