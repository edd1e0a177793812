// Plain stand-in for the Unity engine (Unity is the host and is not rebuilt): audio clips and sources keep what is played on them.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;

		public AudioClip (string name, float length = 1f)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying;
		public float time;

		public void Play ()
		{
			isPlaying = true;
			time = 0f;
		}

		public void Stop ()
		{
			isPlaying = false;
			time = 0f;
		}

		public void Pause () { isPlaying = false; }
	}
}
