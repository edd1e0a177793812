// Plain stand-in for the Unity engine (Unity is the host and is not rebuilt): Transform, without rotation or scale in positions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Transform mParent;
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// The world position is the parent's plus the local offset, ignoring the parent's
			// rotation and scale, which Unity applies.
			get { return mParent == null ? localPosition : mParent.position + localPosition; }
			set { localPosition = mParent == null ? value : value - mParent.position; }
		}

		public Vector3 eulerAngles
		{
			// The world angles are the sum of the parent and local Euler angles, not the composed
			// rotation Unity uses, so the two differ once several axes turn.
			get { return mParent == null ? localEulerAngles : mParent.eulerAngles + localEulerAngles; }
			set { localEulerAngles = mParent == null ? value : value - mParent.eulerAngles; }
		}

		public Transform parent { get { return mParent; } set { SetParent (value, true); } }

		public void SetParent (Transform newParent, bool worldPositionStays = true)
		{
			if (newParent == mParent) {
				return;
			}
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 pos = position;
			Vector3 euler = eulerAngles;
			if (mParent != null) {
				mParent.children.Remove (this);
			}
			mParent = newParent;
			if (mParent != null) {
				mParent.children.Add (this);
			}
			if (worldPositionStays) {
				position = pos;
				eulerAngles = euler;
			}
			if (wasActive != gameObject.activeInHierarchy) {
				gameObject.HierarchyActiveChanged (!wasActive);
			}
		}

		public Vector3 forward { get { return Rotate (Vector3.forward); } }
		public Vector3 right { get { return Rotate (Vector3.right); } }
		public Vector3 up { get { return Rotate (Vector3.up); } }

		// Rotates by eulerAngles in Unity's order: Z, then X, then Y (degrees).
		Vector3 Rotate (Vector3 v)
		{
			Vector3 e = eulerAngles * (Mathf.PI / 180f);
			float c = (float)Math.Cos (e.z), s = (float)Math.Sin (e.z);
			v = new Vector3 (v.x * c - v.y * s, v.x * s + v.y * c, v.z);
			c = (float)Math.Cos (e.x);
			s = (float)Math.Sin (e.x);
			v = new Vector3 (v.x, v.y * c - v.z * s, v.y * s + v.z * c);
			c = (float)Math.Cos (e.y);
			s = (float)Math.Sin (e.y);
			return new Vector3 (v.x * c + v.z * s, v.y, -v.x * s + v.z * c);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children [index]; }

		// A direct child by name, or a path of names separated by '/'.
		public Transform Find (string path)
		{
			Transform t = this;
			foreach (string part in path.Split ('/')) {
				t = t.children.Find (c => c.name == part);
				if (t == null) {
					return null;
				}
			}
			return t;
		}

		// The first component the walk of FindAllInChildren meets: this object's, then each child's in depth-first order.
		internal T FindInChildren<T> (bool includeInactive)
		{
			T[] all = FindAllInChildren<T> (includeInactive);
			return all.Length > 0 ? all [0] : default (T);
		}

		internal T[] FindAllInChildren<T> (bool includeInactive)
		{
			List<T> list = new List<T> ();
			Collect (list, includeInactive);
			return list.ToArray ();
		}

		void Collect<T> (List<T> list, bool includeInactive)
		{
			if (!includeInactive && !gameObject.activeInHierarchy) {
				return;
			}
			foreach (Component c in gameObject.components) {
				if (c is T && !c.destroyed) {
					list.Add ((T)(object)c);
				}
			}
			foreach (Transform child in children) {
				child.Collect (list, includeInactive);
			}
		}
	}
}
