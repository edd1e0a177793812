using UnityEngine;
using System;
using System.Collections;

// Makes an object blink: a player after a boost or a revive (it stays invincible until the
// blinking ends), a shield or a magnet that is about to run out.
public class IntermittentEffect : MonoBehaviour
{
	public static event Action OnStartIntermittence;
	public static event Action OnEndIntermittence;

	// How long the blinking lasts and how long each on or off phase is.
	public float intermittenceTime = 2f;
	public float blinkInterval = 0.1f;
	// The renderers that blink.
	public Renderer[] renderers;

	public bool isIntermittent = false;

	PlayerController player;

	void Awake ()
	{
		player = GetComponent<PlayerController> ();
	}

	// An object that is hidden stops blinking and shows its renderers again for the next time.
	void OnDisable ()
	{
		if (isIntermittent) {
			EndIntermittence (false);
		}
	}

	// Received by name: starts the blinking again from the beginning.
	void BeginIntermittence ()
	{
		StopCoroutine ("Intermittence");
		StartCoroutine ("Intermittence");
	}

	/// <summary>
	/// Received by name: stops the blinking and shows the renderers. notify ends it as if the
	/// time had run out (the end event and, on a player, GameManager.FinishPlayerIntermittence).
	/// </summary>
	void CancelIntermittence (bool notify)
	{
		if (!isIntermittent)
			return;

		StopCoroutine ("Intermittence");
		EndIntermittence (notify);
	}

	IEnumerator Intermittence ()
	{
		isIntermittent = true;
		if (OnStartIntermittence != null) {
			OnStartIntermittence ();
		}

		float elapsed = 0f;
		bool visible = true;
		while (elapsed < intermittenceTime) {
			visible = !visible;
			SetVisible (visible);
			yield return new WaitForSeconds (blinkInterval);
			elapsed += blinkInterval;
		}

		EndIntermittence (true);
	}

	void EndIntermittence (bool notify)
	{
		isIntermittent = false;
		SetVisible (true);
		if (notify) {
			if (OnEndIntermittence != null) {
				OnEndIntermittence ();
			}
			if (player) {
				GameManager.SharedInstance ().FinishPlayerIntermittence ();
			}
		}
	}

	void SetVisible (bool visible)
	{
		for (int i = 0; i < renderers.Length; i++) {
			renderers [i].enabled = visible;
		}
	}
}
