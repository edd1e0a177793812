using UnityEngine;
using System.Collections.Generic;

public static class FPSHelper
{
	public enum ControlFunction
	{
		scoreUpdater
	}

	// Frames that must pass between two redraws of each function.
	static Dictionary<ControlFunction, int> framesBetweenUpdates = new Dictionary<ControlFunction, int> () {
		{ ControlFunction.scoreUpdater, 3 }
	};

	static Dictionary<ControlFunction, int> lastUpdateFrame = new Dictionary<ControlFunction, int> ();

	// Allowed at most once a frame and then only every framesBetweenUpdates frames. A frame count
	// that went back (a new scene) allows it again at once.
	public static bool UpdateAllowed (ControlFunction function)
	{
		int lastFrame;
		if (lastUpdateFrame.TryGetValue (function, out lastFrame) && Time.frameCount >= lastFrame && Time.frameCount - lastFrame < framesBetweenUpdates [function]) {
			return false;
		}
		lastUpdateFrame [function] = Time.frameCount;
		return true;
	}
}
