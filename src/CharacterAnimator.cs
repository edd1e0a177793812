using UnityEngine;
using System.Collections;

// The animated model of a character: its Animator and the glasses it may wear.
public class CharacterAnimator : MonoBehaviour
{
	// The glasses of a model that has them (none for a model without glasses).
	public GameObject glasses;

	Animator animator;

	// The Animator on the same object.
	public Animator Animator {
		get {
			// A model that is not active yet has not run Awake: its Animator is looked up here.
			if (!animator) {
				animator = GetComponent<Animator> ();
			}
			return animator;
		}
	}

	void Awake ()
	{
		animator = GetComponent<Animator> ();
	}

	// Received by name: puts the glasses on or takes them off. A model without glasses ignores it.
	void SetGlasses (bool wear)
	{
		if (glasses) {
			glasses.SetActive (wear);
		}
	}
}
