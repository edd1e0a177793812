using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AmbientManager : MonoBehaviour
{
	public enum world
	{
		Barcelona,
		London,
		Tokyo,
		Moscow,
		Default
	}

	public static AmbientManager Instance;

	public world currentWorld = world.Barcelona;
	public Transform currentSkybox;
	public Animator seaAnimator;
	public ParticleSystem seaWavesMoving;
	public ParticleSystem seaWavesQuiet;
	// The scenery's own animations and particles, paused with the game.
	public List<Animator> ambientAnimators = new List<Animator> ();
	public List<ParticleSystem> ambientParticles = new List<ParticleSystem> ();
	// Tide height and speed of each world, in the order of the world enum.
	public float[] worldTideHeights = new float[] { 0.5f, 0.3f, 0.6f, 0.4f, 0.5f };
	public float[] worldTideSpeeds = new float[] { 1f, 0.8f, 1.2f, 1f, 1f };

	public bool stopTide = false;
	public float tidePos = 0f;
	public bool isTideActive = false;
	public bool changeWorldAndPlay = false;

	bool ambientEnabled = true;
	float seaSpeed = 1f;
	float tideHeight;
	float tideSpeed;
	float tideTime;

	void Awake ()
	{
		Instance = this;
	}

	void Start ()
	{
		SetParameters ();
	}

	void Update ()
	{
		// The tide rises and falls around 0 while it is active and not stopped.
		if (isTideActive && !stopTide) {
			tideTime += Time.deltaTime;
			tidePos = Mathf.Sin (tideTime * tideSpeed) * tideHeight;
		}
	}

	public void SetParameters ()
	{
		tideHeight = worldTideHeights [(int)currentWorld];
		tideSpeed = worldTideSpeeds [(int)currentWorld];
	}

	public static void SetEnabled (bool enable)
	{
		Instance.ambientEnabled = enable;
		for (int i = 0; i < Instance.ambientAnimators.Count; i++) {
			Instance.ambientAnimators [i].speed = enable ? 1f : 0f;
		}
		for (int i = 0; i < Instance.ambientParticles.Count; i++) {
			if (enable) {
				Instance.ambientParticles [i].Play (true);
			} else {
				Instance.ambientParticles [i].Pause ();
			}
		}
		Instance.ApplySea ();
	}

	public void ToggleSea (bool show)
	{
		// Only Barcelona (and the default world) has the sea. GameManager hands it over from the
		// pool in Start, so it can still be missing when the first level is set up.
		if (!seaAnimator)
			return;
		bool active = show && (currentWorld == world.Barcelona || currentWorld == world.Default);
		seaAnimator.gameObject.SetActive (active);
		if (seaWavesMoving) {
			seaWavesMoving.gameObject.SetActive (active);
		}
		if (seaWavesQuiet) {
			seaWavesQuiet.gameObject.SetActive (active);
		}
		ApplySea ();
	}

	public IEnumerator LerpSkyboxPos (float from, float to, float time)
	{
		float t = 0f;
		while (t < 1f) {
			t = Mathf.Min (1f, t + Time.deltaTime / time);
			currentSkybox.localPosition = new Vector3 (currentSkybox.localPosition.x, currentSkybox.localPosition.y, Mathf.Lerp (from, to, t));
			yield return null;
		}
	}

	public void StopTide ()
	{
		isTideActive = false;
		tideTime = 0f;
		tidePos = 0f;
	}

	public void SetSeaSpeed (float speed)
	{
		seaSpeed = speed;
		ApplySea ();
	}

	void ApplySea ()
	{
		// The sea moves at its speed while the ambient runs; stopped, it is still and the quiet
		// waves replace the moving ones.
		if (seaAnimator) {
			seaAnimator.speed = ambientEnabled ? seaSpeed : 0f;
		}
		if (seaWavesMoving && seaWavesQuiet) {
			if (ambientEnabled) {
				seaWavesQuiet.Stop ();
				seaWavesMoving.Play ();
			} else {
				seaWavesMoving.Stop ();
				seaWavesQuiet.Play ();
			}
		}
	}
}
