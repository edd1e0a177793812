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
		public bool mute;
		public bool isPlaying;
		public float time;
		public AudioClip lastOneShot;
		bool paused;

		public void Play ()
		{
			isPlaying = true;
			paused = false;
			time = 0f;
		}

		public void Stop ()
		{
			isPlaying = false;
			paused = false;
			time = 0f;
		}

		public void Pause ()
		{
			if (isPlaying) {
				isPlaying = false;
				paused = true;
			}
		}

		public void UnPause ()
		{
			if (paused) {
				isPlaying = true;
				paused = false;
			}
		}

		public void PlayOneShot (AudioClip clip, float volumeScale = 1f)
		{
			lastOneShot = clip;
			isPlaying = true;
		}
	}
}
