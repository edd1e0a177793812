// Plain stand-in for the Unity engine (Unity is the host and is not rebuilt): Application, scenes the host registers, Resources, Debug, Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();

		// Host side: how the scene of that name is built when it is loaded.
		public static void RegisterScene (string name, Action build) { scenes [name] = build; }

		public static AsyncOperation LoadLevelAdditiveAsync (string name)
		{
			Action build;
			if (!scenes.TryGetValue (name, out build)) {
				Debug.LogError ("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return AsyncOperation.Finished ();
			}
			AsyncOperation op = new AsyncOperation (build);
			PlayerLoop.loading.Add (op);
			return op;
		}
	}

	public static class Resources
	{
		public static AsyncOperation UnloadUnusedAssets () { return AsyncOperation.Finished (); }
	}

	// Loads in two frames: progress reaches 0.9, then (once activation is allowed) the scene is built.
	public class AsyncOperation : CustomYieldInstruction
	{
		readonly Action build;
		bool reached;
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		internal AsyncOperation (Action build) { this.build = build; }
		// One that has nothing to build and is already done.
		internal static AsyncOperation Finished () { return new AsyncOperation (null) { progress = 1f, isDone = true }; }
		public override bool keepWaiting { get { return !isDone; } }

		internal void Step ()
		{
			if (!reached) {
				reached = true;
				progress = 0.9f;
			} else if (allowSceneActivation) {
				PlayerLoop.loading.Remove (this);
				build ();
				progress = 1f;
				isDone = true;
			}
		}
	}

	public static class Debug
	{
		public static void LogError (object message) { Console.Error.WriteLine ("Error: " + message); }
	}

	public static class Screen
	{
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
