/*
 * Plays clips through one AudioSource for each clip and sound type, created by GetSource under the
 * SFX or music holder the first time it is needed and then reused. PlayClip, StopClip and
 * FadeOutClip first cancel any volume fade still running on that source, which is tracked in
 * fades, so at most one fade changes a source's volume at a time. Fades last fadeTime and remove
 * their own entry when they end. Pitch slides run apart from fades and share the single
 * cancelModifyPitch flag. Update drops the coin pitch back to its lower bound after
 * coinPitchResetTime unless callers reset the timer through AcumCoinPitchTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	public enum soundType
	{
		SFX,
		MUSIC
	}

	public static AudioManager Instance;

	// The AudioSources are made on demand, one a clip and type, on child objects of these holders.
	public Transform sfxHolder;
	public Transform musicHolder;
	/// <summary>
	/// The key is the clip, so playing a clip again restarts its one source instead of layering a
	/// second copy.
	/// </summary>
	public Dictionary<AudioClip, AudioSource> sfxSources = new Dictionary<AudioClip, AudioSource> ();
	public Dictionary<AudioClip, AudioSource> musicSources = new Dictionary<AudioClip, AudioSource> ();

	public AudioClip powerupBoostMG1;
	public AudioClip powerupBoostMG2;
	public AudioClip powerupBoostMG4;
	public AudioClip powerupShield;
	public AudioClip powerupMagnet;
	public AudioClip jingleNewRecord;
	public AudioClip jingleEndGame;
	public AudioClip revive;
	public AudioClip coinPickup;
	public AudioClip[] mainMusic;
	public int mainMusicIndex = 0;
	public AudioClip[] menuMusic;
	public int menuMusicIndex = 0;

	// Seconds a fade in or fade out lasts.
	public float fadeTime = 0.5f;

	public float coinPitch = 1f;
	public float coinPitchIncrease = 0.05f;
	public float[] coinPitchMinMax = { 1f, 1.5f };
	// Seconds without a coin pickup after which the coin pitch drops back to its lower bound.
	public float coinPitchResetTime = 1f;

	// Set to stop a running PitchOutClip where it is.
	public bool cancelModifyPitch = false;

	float acumCoinPitchTime = 0f;
	Dictionary<AudioSource, Coroutine> fades = new Dictionary<AudioSource, Coroutine> ();

	void Awake ()
	{
		Instance = this;
	}

	// The game opens on the menu, with its music.
	void Start ()
	{
		PlayClip (menuMusic [menuMusicIndex], true, soundType.MUSIC);
	}

	void Update ()
	{
		// The timer only grows here. Once it passes coinPitchResetTime, coinPitch is set back to
		// the lower bound every frame until a caller resets the timer.
		acumCoinPitchTime += Time.deltaTime;
		if (acumCoinPitchTime >= coinPitchResetTime) {
			coinPitch = coinPitchMinMax [0];
		}
	}

	public float AcumCoinPitchTime {
		get {
			return acumCoinPitchTime;
		}
		set {
			acumCoinPitchTime = value;
		}
	}

	// fadeIn starts the clip silent and raises it to volume over fadeTime.
	public void PlayClip (AudioClip clip, bool loop, soundType type, bool fadeIn = false, float volume = 1f, float pitch = 1f)
	{
		AudioSource source = GetSource (clip, type);
		// Without this, an earlier fade-out could keep lowering the restarted clip and stop it
		// when it finishes.
		StopFade (source);
		source.clip = clip;
		source.loop = loop;
		source.pitch = pitch;
		if (fadeIn) {
			source.volume = 0f;
			fades [source] = StartCoroutine (Fade (source, volume, false));
		}
		else {
			source.volume = volume;
		}
		source.Play ();
	}

	public void StopClip (AudioClip clip, soundType type)
	{
		AudioSource source = GetSource (clip, type);
		StopFade (source);
		source.Stop ();
	}

	public void FadeOutClip (AudioClip clip, soundType type)
	{
		AudioSource source = GetSource (clip, type);
		StopFade (source);
		// A source that is not playing gets no fade; StopFade has already cancelled any fade-in,
		// which leaves its volume where it was.
		if (source.isPlaying) {
			fades [source] = StartCoroutine (Fade (source, 0f, true));
		}
	}

	public void SetPitch (AudioClip clip, soundType type, float pitch)
	{
		GetSource (clip, type).pitch = pitch;
	}

	public void PitchOutClip (AudioClip clip, soundType type, float targetPitch, float time)
	{
		// Clearing the flag here lets every PitchOut coroutine run again, and setting it stops all
		// of them at once, not only this one.
		cancelModifyPitch = false;
		StartCoroutine (PitchOut (GetSource (clip, type), targetPitch, time));
	}

	IEnumerator PitchOut (AudioSource source, float targetPitch, float time)
	{
		float startPitch = source.pitch;
		float elapsed = 0f;
		while (elapsed < time) {
			if (cancelModifyPitch) {
				yield break;
			}
			elapsed += Time.deltaTime;
			// Mathf.Lerp clamps elapsed / time to 1, so the last frame lands exactly on
			// targetPitch. With a time of 0 the loop never runs and the pitch stays unchanged.
			source.pitch = Mathf.Lerp (startPitch, targetPitch, elapsed / time);
			yield return null;
		}
	}

	IEnumerator Fade (AudioSource source, float targetVolume, bool stopAtEnd)
	{
		float startVolume = source.volume;
		float elapsed = 0f;
		while (elapsed < fadeTime) {
			elapsed += Time.deltaTime;
			// The volume is clamped the same way. With a fadeTime of 0 the volume stays as it is,
			// and a fade-out then stops the clip at once.
			source.volume = Mathf.Lerp (startVolume, targetVolume, elapsed / fadeTime);
			yield return null;
		}
		if (stopAtEnd) {
			source.Stop ();
		}
		// The coroutine removes its own entry when it ends, so a later StopFade does not try to
		// stop a finished coroutine.
		fades.Remove (source);
	}

	void StopFade (AudioSource source)
	{
		if (fades.ContainsKey (source)) {
			StopCoroutine (fades [source]);
			fades.Remove (source);
		}
	}

	AudioSource GetSource (AudioClip clip, soundType type)
	{
		Dictionary<AudioClip, AudioSource> sources = type == soundType.SFX ? sfxSources : musicSources;
		if (!sources.ContainsKey (clip)) {
			GameObject sourceObject = new GameObject (clip.name);
			sourceObject.transform.parent = type == soundType.SFX ? sfxHolder : musicHolder;
			sources [clip] = sourceObject.AddComponent<AudioSource> ();
		}
		return sources [clip];
	}
}
