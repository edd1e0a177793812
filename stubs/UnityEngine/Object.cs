// Plain stand-in for the Unity engine (Unity is the host and is not rebuilt): Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string mName = "";
		internal bool destroyed;
		public virtual string name { get { return mName; } set { mName = value; } }
		public static implicit operator bool (Object obj) { return !ReferenceEquals (obj, null) && !obj.destroyed; }
		// As in Unity, a destroyed object compares equal to null.
		public static bool operator == (Object a, Object b) { return a ? ReferenceEquals (a, b) : !b; }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object other) { return ReferenceEquals (this, other); }
		public override int GetHashCode () { return base.GetHashCode (); }

		public static void Destroy (Object obj, float t = 0f)
		{
			if (!obj) {
				return;
			}
			if (t > 0f) {
				PlayerLoop.DestroyLater (obj, Time.time + t);
			} else {
				// With no delay the object is destroyed at once, unlike Unity, which waits for the
				// end of the current frame, so a read later in the same frame already sees it as
				// null here.
				obj.DestroyNow ();
			}
		}

		internal virtual void DestroyNow () { destroyed = true; }
		public override string ToString () { return name + " (" + GetType ().Name + ")"; }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		Transform mTransform;
		public string tag = "Untagged";
		public int layer;
		bool mActiveSelf = true;

		public GameObject (string name = "New Game Object")
		{
			this.name = name;
			mTransform = new Transform ();
			mTransform.go = this;
			components.Add (mTransform);
			PlayerLoop.objects.Add (this);
		}

		public Transform transform { get { return mTransform; } }
		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return mActiveSelf && !destroyed && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			if (mActiveSelf == value) {
				return;
			}
			bool was = activeInHierarchy;
			mActiveSelf = value;
			if (was != activeInHierarchy) {
				HierarchyActiveChanged (value);
			}
		}

		// Sends the activation messages to this object and every descendant that follows its parent's state.
		internal void HierarchyActiveChanged (bool active)
		{
			foreach (Component c in components.ToArray ()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					if (active) {
						mb.Activate ();
					} else {
						mb.Deactivate ();
					}
				}
			}
			foreach (Transform child in mTransform.children.ToArray ()) {
				if (child.gameObject.mActiveSelf) {
					child.gameObject.HierarchyActiveChanged (active);
				}
			}
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T c = new T ();
			c.go = this;
			components.Add (c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				PlayerLoop.behaviours.Add (mb);
				if (activeInHierarchy) {
					mb.Activate ();
				}
			}
			return c;
		}

		public T GetComponent<T> ()
		{
			foreach (Component c in components) {
				if (c is T && !c.destroyed) {
					return (T)(object)c;
				}
			}
			return default (T);
		}

		public T GetComponentInChildren<T> (bool includeInactive = false) { return mTransform.FindInChildren<T> (includeInactive); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return mTransform.FindAllInChildren<T> (includeInactive); }

		public void SendMessage (string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Send (methodName, false, null, options);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Send (methodName, true, value, options);
		}

		void Send (string methodName, bool hasValue, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy) {
				foreach (Component c in components.ToArray ()) {
					if (c is MonoBehaviour && !c.destroyed) {
						MethodInfo m = Messages.FindMessage (c.GetType (), methodName, hasValue, value);
						if (m != null) {
							received = true;
							Messages.Call (m, c, m.GetParameters ().Length == 1 ? new object[] { value } : null);
						}
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			foreach (GameObject go in PlayerLoop.objects) {
				if (go.tag == tag && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		internal override void DestroyNow ()
		{
			if (destroyed) {
				return;
			}
			foreach (Transform child in mTransform.children.ToArray ()) {
				child.gameObject.DestroyNow ();
			}
			bool active = activeInHierarchy;
			foreach (Component c in components.ToArray ()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && active) {
					mb.Deactivate ();
				}
			}
			destroyed = true;
			foreach (Component c in components.ToArray ()) {
				c.DestroyNow ();
			}
			if (mTransform.parent != null) {
				mTransform.parent.children.Remove (mTransform);
			}
			PlayerLoop.objects.Remove (this);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T> () { return go.GetComponent<T> (); }
		public T GetComponentInChildren<T> (bool includeInactive = false) { return go.GetComponentInChildren<T> (includeInactive); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return go.GetComponentsInChildren<T> (includeInactive); }
		public bool CompareTag (string tag) { return go.tag == tag; }

		public void SendMessage (string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage (methodName, options);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage (methodName, value, options);
		}

		internal override void DestroyNow ()
		{
			if (destroyed) {
				return;
			}
			if (this is Transform && !go.destroyed) {
				Debug.LogError ("Can't destroy Transform component of '" + go.name + "'. Destroy the GameObject instead.");
				return;
			}
			destroyed = true;
			go.components.Remove (this);
		}
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set {
				if (mEnabled == value) {
					return;
				}
				mEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && go.activeInHierarchy && !destroyed) {
					mb.Message (value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal void Message (string message)
		{
			MethodInfo m = Messages.Find (GetType (), message);
			if (m != null) {
				Messages.Call (m, this, null);
			}
		}

		// The object became active in the hierarchy (or this was added to an active object).
		internal void Activate ()
		{
			if (!awoken) {
				awoken = true;
				Message ("Awake");
			}
			if (enabled && !destroyed && go.activeInHierarchy) {
				Message ("OnEnable");
			}
		}

		internal void Deactivate ()
		{
			if (awoken && enabled) {
				Message ("OnDisable");
			}
			PlayerLoop.StopCoroutines (this, null);
		}

		internal void CallStart ()
		{
			started = true;
			MethodInfo m = Messages.Find (GetType (), "Start");
			if (m == null) {
				return;
			}
			object result = Messages.Call (m, this, null);
			if (result is IEnumerator) {
				StartCoroutine ((IEnumerator)result);
			}
		}

		internal override void DestroyNow ()
		{
			if (destroyed) {
				return;
			}
			if (!go.destroyed && go.activeInHierarchy) {
				Deactivate ();
			}
			PlayerLoop.StopCoroutines (this, null);
			PlayerLoop.invokes.RemoveAll (i => i.owner == this);
			bool wasAwake = awoken;
			base.DestroyNow ();
			PlayerLoop.behaviours.Remove (this);
			if (wasAwake) {
				Message ("OnDestroy");
			}
		}

		public Coroutine StartCoroutine (IEnumerator routine) { return PlayerLoop.StartCoroutine (this, routine, null); }
		public Coroutine StartCoroutine (string methodName) { return StartCoroutine (methodName, null); }

		public Coroutine StartCoroutine (string methodName, object value)
		{
			MethodInfo m = Messages.FindCoroutine (GetType (), methodName);
			if (m == null) {
				Debug.LogError ("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters ().Length == 1 ? new object[] { value } : null;
			return PlayerLoop.StartCoroutine (this, (IEnumerator)Messages.Call (m, this, args), methodName);
		}

		public void StopCoroutine (string methodName) { PlayerLoop.StopCoroutines (this, c => c.methodName == methodName); }
		public void StopCoroutine (IEnumerator routine) { PlayerLoop.StopCoroutines (this, c => c.routine == routine); }
		public void StopCoroutine (Coroutine routine) { PlayerLoop.StopCoroutines (this, c => c == routine); }
		public void StopAllCoroutines () { PlayerLoop.StopCoroutines (this, null); }

		public void Invoke (string methodName, float time)
		{
			PlayerLoop.invokes.Add (new PlayerLoop.Invocation { owner = this, methodName = methodName, time = Time.time + time });
		}

		public void CancelInvoke () { PlayerLoop.invokes.RemoveAll (i => i.owner == this); }
		public void CancelInvoke (string methodName) { PlayerLoop.invokes.RemoveAll (i => i.owner == this && i.methodName == methodName); }
	}

	// Finds methods by name through the class hierarchy (public or private), cached per type.
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo> ();
		static readonly Dictionary<(Type, string), MethodInfo> coroutineCache = new Dictionary<(Type, string), MethodInfo> ();
		// Keyed by the value's type (null for a null value): the match depends on nothing else of the value.
		static readonly Dictionary<(Type, string, Type), MethodInfo> messageCache = new Dictionary<(Type, string, Type), MethodInfo> ();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static MethodInfo Find (Type type, string name)
		{
			MethodInfo m;
			if (!cache.TryGetValue ((type, name), out m)) {
				m = Search (type, name, mi => mi.GetParameters ().Length == 0);
				cache [(type, name)] = m;
			}
			return m;
		}

		public static MethodInfo FindCoroutine (Type type, string name)
		{
			MethodInfo m;
			if (!coroutineCache.TryGetValue ((type, name), out m)) {
				m = Search (type, name, mi => mi.GetParameters ().Length <= 1 && typeof (IEnumerator).IsAssignableFrom (mi.ReturnType));
				coroutineCache [(type, name)] = m;
			}
			return m;
		}

		// A method taking the value is preferred; one without parameters receives the message too.
		public static MethodInfo FindMessage (Type type, string name, bool hasValue, object value)
		{
			MethodInfo m = null;
			if (hasValue) {
				Type valueType = value != null ? value.GetType () : null;
				if (!messageCache.TryGetValue ((type, name, valueType), out m)) {
					m = Search (type, name, mi => {
						ParameterInfo[] ps = mi.GetParameters ();
						if (ps.Length != 1) {
							return false;
						}
						Type p = ps [0].ParameterType;
						return valueType == null ? !p.IsValueType || Nullable.GetUnderlyingType (p) != null : p.IsAssignableFrom (valueType);
					});
					messageCache [(type, name, valueType)] = m;
				}
			}
			return m ?? Find (type, name);
		}

		static MethodInfo Search (Type type, string name, Predicate<MethodInfo> match)
		{
			for (Type t = type; t != null && t != typeof (MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo mi in t.GetMethods (Flags)) {
					if (mi.Name == name && match (mi)) {
						return mi;
					}
				}
			}
			return null;
		}

		public static object Call (MethodInfo m, object target, object[] args)
		{
			// An exception thrown by a message, Start or coroutine method reaches the caller of
			// this, unlike Unity, which logs it and goes on with the frame.
			return m.Invoke (target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}
}
