// Plain stand-in for the Unity engine (Unity is the host and is not rebuilt): animation, particles, renderers and camera keep the state set on them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public string currentState;
		public string lastTrigger;
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool> ();
		readonly Dictionary<string, float> floats = new Dictionary<string, float> ();
		/// <summary>
		/// Play only records the state name: layer and normalizedTime are ignored and no state
		/// machine runs, so the parameters set below never cause transitions.
		/// </summary>
		public void Play (string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { currentState = stateName; }

		public void SetTrigger (string name) { lastTrigger = name; }
		public void SetBool (string name, bool value) { bools [name] = value; }
		public void SetFloat (string name, float value) { floats [name] = value; }
		public float GetFloat (string name) { float v; floats.TryGetValue (name, out v); return v; }
	}

	// Legacy animation component.
	public class Animation : Behaviour
	{
		public string current;
		public bool isPlaying;

		/// <summary>
		/// Returns true for any name, even one with no clip, where Unity returns false.
		/// </summary>
		public bool Play (string animation)
		{
			current = animation;
			isPlaying = true;
			return true;
		}

		public void Stop () { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public bool isPaused;

		public void Play (bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems (withChildren)) {
				ps.isPlaying = true;
				ps.isPaused = false;
			}
		}

		public void Stop (bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems (withChildren)) {
				ps.isPlaying = false;
				ps.isPaused = false;
			}
		}

		public void Pause (bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems (withChildren)) {
				if (ps.isPlaying) {
					ps.isPlaying = false;
					ps.isPaused = true;
				}
			}
		}

		// No particles are simulated, so there are none to remove; the playing state stays as it is.
		public void Clear (bool withChildren = true)
		{
		}

		ParticleSystem[] Systems (bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem> (true) : new[] { this }; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool instanced;

		// Like Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get {
				if (!instanced && sharedMaterial != null) {
					sharedMaterial = new Material (sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
					instanced = true;
				}
				return sharedMaterial;
			}
			set {
				sharedMaterial = value;
				instanced = true;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public int positionCount;
		public void Clear () { positionCount = 0; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader> ();

		/// <summary>
		/// Any name gives a shader, created on the first request and reused after it, where Unity
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find (string name)
		{
			Shader s;
			if (!shaders.TryGetValue (name, out s)) {
				s = new Shader { name = name };
				shaders [name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;

		public Material (Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material (Material source)
		{
			shader = source.shader;
			color = source.color;
			name = source.name;
		}
	}

	public class Mesh : Object
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get {
				GameObject go = GameObject.FindGameObjectWithTag ("MainCamera");
				Camera cam = go != null ? go.GetComponent<Camera> () : null;
				return cam != null && cam.enabled ? cam : null;
			}
		}
	}
}
