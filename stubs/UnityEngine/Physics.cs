// Plain stand-in for the Unity engine (Unity is the host and is not rebuilt): box colliders, raycasts, layer collision pairs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)> ();

		// Nearest axis-aligned BoxCollider hit along the ray (a ray starting inside a box doesn't hit it, as in Unity).
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit ();
			Vector3 dir = direction.normalized;
			float best = maxDistance;
			bool hit = false;
			foreach (GameObject go in PlayerLoop.objects) {
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) {
					continue;
				}
				// Only BoxColliders can be hit here; Unity's raycast also hits other collider
				// types.
				foreach (Component c in go.components) {
					BoxCollider box = c as BoxCollider;
					if (box == null || !box.enabled || box.destroyed) {
						continue;
					}
					// Unlike Unity, which applies the object's world scale and rotation to the box
					// and its center, this stub scales only the size, by local scale, adds center
					// unscaled and ignores rotation.
					Vector3 scale = go.transform.localScale;
					Vector3 half = new Vector3 (box.size.x * scale.x, box.size.y * scale.y, box.size.z * scale.z) * 0.5f;
					Vector3 worldCenter = go.transform.position + box.center;
					Vector3 min = worldCenter - half;
					Vector3 max = worldCenter + half;
					float d;
					if (Enter (origin, dir, min, max, out d) && d <= best) {
						best = d;
						hit = true;
						hitInfo.collider = box;
						hitInfo.distance = d;
						hitInfo.point = origin + dir * d;
					}
				}
			}
			return hit;
		}

		// Slab test: the distance at which the ray enters the box, if it does from outside.
		static bool Enter (Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float enter)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs (ds [i]) < 1e-9f) {
					if (os [i] < Math.Min (mins [i], maxs [i]) || os [i] > Math.Max (mins [i], maxs [i])) {
						enter = 0f;
						return false;
					}
					continue;
				}
				float t1 = (mins [i] - os [i]) / ds [i], t2 = (maxs [i] - os [i]) / ds [i];
				tmin = Math.Max (tmin, Math.Min (t1, t2));
				tmax = Math.Min (tmax, Math.Max (t1, t2));
			}
			enter = tmin;
			return tmin <= tmax && tmin >= 0f;
		}

		public static void IgnoreLayerCollision (int layer1, int layer2, bool ignore = true)
		{
			var pair = (Math.Min (layer1, layer2), Math.Max (layer1, layer2));
			if (ignore) {
				ignored.Add (pair);
			} else {
				ignored.Remove (pair);
			}
		}

		public static bool GetIgnoreLayerCollision (int layer1, int layer2)
		{
			return ignored.Contains ((Math.Min (layer1, layer2), Math.Max (layer1, layer2)));
		}
	}
}
