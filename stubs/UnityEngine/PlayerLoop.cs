// Plain stand-in for the Unity engine (Unity is the host and is not rebuilt): the player loop the host steps, coroutines, Time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext () { return keepWaiting; }
		public void Reset () { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object waitFor;
		internal int resumeFrame;
		internal double resumeTime;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get; internal set; }
	}

	// The host side: the scene and the loop. Frame () is one frame of Unity's player loop.
	public static class PlayerLoop
	{
		/// <summary>
		/// Every Frame advances game time by this fixed amount times timeScale, where Unity
		/// measures the real time between frames.
		/// </summary>
		public static float frameTime = 1f / 60f;
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal static readonly List<Invocation> invokes = new List<Invocation> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<Action> posts = new List<Action> ();
		static readonly List<(Object obj, double time)> laterDestroys = new List<(Object, double)> ();
		internal static readonly List<AsyncOperation> loading = new List<AsyncOperation> ();
		static double time, fixedTime, accumulator;
		static bool inFrame;

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string methodName;
			public double time;
		}

		public static void Post (Action action) { posts.Add (action); }

		public static void Run (float seconds)
		{
			double elapsed = 0;
			while (elapsed < seconds - 1e-6) {
				elapsed += Time.timeScale > 0f ? frameTime * Time.timeScale : frameTime;
				Frame ();
			}
		}

		public static void Frame ()
		{
			inFrame = true;
			try {
				Action[] actions = posts.ToArray ();
				posts.Clear ();
				foreach (Action a in actions) {
					a ();
				}
				foreach (AsyncOperation op in loading.ToArray ()) {
					op.Step ();
				}
				RunStarts ();

				double dt = (double)frameTime * Time.timeScale;
				accumulator += dt;
				while (accumulator >= Time.fixedDeltaTime - 1e-7) {
					accumulator -= Time.fixedDeltaTime;
					fixedTime += Time.fixedDeltaTime;
					Time.time = (float)fixedTime;
					Time.deltaTime = Time.fixedDeltaTime;
					Send ("FixedUpdate");
				}
				time += dt;
				Time.time = (float)time;
				Time.deltaTime = (float)dt;

				RunStarts ();
				Send ("Update");
				Resume (Ready);
				foreach (Invocation i in invokes.ToArray ()) {
					if (i.time <= time + 1e-6 && invokes.Remove (i)) {
						System.Reflection.MethodInfo m = Messages.Find (i.owner.GetType (), i.methodName);
						if (m == null) {
							Debug.LogError ("Trying to Invoke method: " + i.owner.GetType ().Name + "." + i.methodName + " couldn't be called.");
						} else {
							Messages.Call (m, i.owner, null);
						}
					}
				}
				foreach (var d in laterDestroys.ToArray ()) {
					if (d.time <= time + 1e-6) {
						laterDestroys.Remove (d);
						Object.Destroy (d.obj);
					}
				}
				Send ("LateUpdate");
				// WaitForEndOfFrame coroutines resume right after LateUpdate because nothing is
				// rendered here; Unity resumes them after the frame has been rendered.
				Resume (c => c.waitFor is WaitForEndOfFrame);
			} finally {
				inFrame = false;
				Time.frameCount++;
			}
		}

		public static void Clear ()
		{
			foreach (GameObject go in objects.ToArray ()) {
				if (go.transform.parent == null) {
					Object.Destroy (go);
				}
			}
			foreach (GameObject go in objects.ToArray ()) {
				Object.Destroy (go);
			}
			objects.Clear ();
			behaviours.Clear ();
			invokes.Clear ();
			coroutines.Clear ();
			posts.Clear ();
			laterDestroys.Clear ();
			loading.Clear ();
			time = fixedTime = accumulator = 0;
			Time.time = Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Time.frameCount = 0;
			Physics.ignored.Clear ();
			Random.Reset ();
			Input.touches = new Touch[0];
			Input.acceleration = Vector3.zero;
		}

		internal static void DestroyLater (Object obj, double when) { laterDestroys.Add ((obj, when)); }
		static bool Updatable (MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		static void RunStarts ()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray ()) {
				if (!mb.started && mb.awoken && Updatable (mb)) {
					mb.CallStart ();
				}
			}
		}

		static void Send (string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray ()) {
				if (mb.started && Updatable (mb)) {
					mb.Message (message);
				}
			}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy || owner.destroyed) {
				Debug.LogError ("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add (c);
			Step (c);
			return c;
		}

		internal static void StopCoroutines (MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.ToArray ()) {
				if (c.owner == owner && (match == null || match (c))) {
					c.done = true;
					coroutines.Remove (c);
				}
			}
		}

		// Runs the coroutine to its next yield and notes what it waits for.
		static void Step (Coroutine c)
		{
			bool more;
			try {
				more = c.routine.MoveNext ();
			} catch {
				Finish (c);
				throw;
			}
			if (c.done) {
				return;
			}
			if (!more) {
				Finish (c);
				foreach (Coroutine w in coroutines.ToArray ()) {
					if (w.waitFor == c && !w.done) {
						Step (w);
					}
				}
				return;
			}
			object y = c.routine.Current;
			c.resumeFrame = inFrame ? Time.frameCount + 1 : Time.frameCount;
			if (y is IEnumerator && !(y is CustomYieldInstruction)) {
				y = StartCoroutine (c.owner, (IEnumerator)y, null);
			}
			c.waitFor = y;
			if (y is WaitForSeconds) {
				c.resumeTime = time + ((WaitForSeconds)y).seconds;
			}
		}

		static void Finish (Coroutine c)
		{
			c.done = true;
			coroutines.Remove (c);
		}

		static bool Ready (Coroutine c)
		{
			if (Time.frameCount < c.resumeFrame) {
				return false;
			}
			object y = c.waitFor;
			if (y is WaitForSeconds) {
				return time >= c.resumeTime - 1e-6;
			}
			if (y is Coroutine) {
				return ((Coroutine)y).done;
			}
			if (y is CustomYieldInstruction) {
				return !((CustomYieldInstruction)y).keepWaiting;
			}
			return !(y is WaitForEndOfFrame);
		}

		static void Resume (Predicate<Coroutine> ready)
		{
			foreach (Coroutine c in coroutines.ToArray ()) {
				if (!c.done && ready (c)) {
					Step (c);
				}
			}
		}
	}
}
