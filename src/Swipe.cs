using UnityEngine;
using System.Collections;

// The state of the swipe being read from the touch screen: the touch that started it, where it
// is now, and whether it has already been used as a gesture.
public static class Swipe
{
	// The gestures; the turns at a T junction (PlayerController.turn) are named and numbered alike.
	public enum direction
	{
		NONE,
		LEFT,
		RIGHT,
		UP,
		DOWN
	}

	public static bool isTouching = false;
	public static Vector2 startPosition = new Vector2 (0f, 0f);
	public static Vector2 currentPosition = new Vector2 (0f, 0f);
	public static float startTime = 0f;
	public static bool swipeUsed = false;
	// How far, in pixels, a touch moves to make a gesture.
	public static float minDistance = 50f;

	// Forgets the touch in progress, so no half-made swipe carries over into a new or revived game.
	public static void Reset ()
	{
		isTouching = false;
		startPosition = new Vector2 (0f, 0f);
		currentPosition = new Vector2 (0f, 0f);
		startTime = 0f;
		swipeUsed = false;
	}

	/// <summary>
	/// Reads the first touch: once it has moved minDistance from where it began, it makes the
	/// gesture of its longer way (one gesture a touch). NONE otherwise.
	/// </summary>
	public static direction Read ()
	{
		if (Input.touchCount == 0)
			return direction.NONE;
		Touch touch = Input.GetTouch (0);
		if (touch.phase == TouchPhase.Began) {
			isTouching = true;
			swipeUsed = false;
			startPosition = touch.position;
			startTime = Time.time;
		}
		bool reading = isTouching && !swipeUsed;
		isTouching = isTouching && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
		currentPosition = touch.position;
		float dx = currentPosition.x - startPosition.x;
		float dy = currentPosition.y - startPosition.y;
		if (!reading || dx * dx + dy * dy < minDistance * minDistance)
			return direction.NONE;

		swipeUsed = true;
		if (dx * dx > dy * dy)
			return dx < 0f ? direction.LEFT : direction.RIGHT;
		return dy < 0f ? direction.DOWN : direction.UP;
	}
}
