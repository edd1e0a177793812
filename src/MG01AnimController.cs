using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Animations of the running discipline's characters.
public class MG01AnimController : MonoBehaviour
{
	public static MG01AnimController Instance;

	public CharacterAnimator pinkAnimator;
	public CharacterAnimator smartAnimator;
	// The hammock that catches a player (hidden by GameManager) and swings it.
	public Animator hammock;
	public float hammockCatchTime = 0.5f;

	float animSpeed = 1f;

	void Awake ()
	{
		Instance = this;
	}

	public static void PlayAnimation (Animator anim, string state, int layer, float normalizedTime)
	{
		anim.Play (state, layer, normalizedTime);
	}

	public static CharacterAnimator GetAnimatorController (PlayerController.character character)
	{
		if (character == PlayerController.character.SMART) {
			return Instance.smartAnimator;
		}
		return Instance.pinkAnimator;
	}

	static void PlayAll (string state)
	{
		Instance.pinkAnimator.Animator.Play (state);
		Instance.smartAnimator.Animator.Play (state);
	}

	static void SetSpeed (float speed)
	{
		Instance.pinkAnimator.Animator.speed = speed;
		Instance.smartAnimator.Animator.speed = speed;
	}

	public static void Death (PlayerController.character character, string state, int layer, float normalizedTime)
	{
		PlayAnimation (GetAnimatorController (character).Animator, state, layer, normalizedTime);
	}

	public static void BombDeath ()
	{
		PlayAll ("DEATH_BOMB");
	}

	public IEnumerator PlayHammockAnim (PlayerController player)
	{
		hammock.transform.position = player.mTransform.position;
		hammock.gameObject.SetActive (true);
		hammock.Play ("HAMMOCK_CATCH", 0, 0f);
		yield return new WaitForSeconds (hammockCatchTime);
		hammock.Play ("HAMMOCK_SWING", 0, 0f);
	}

	public static void Run ()
	{
		PlayAll ("RUN");
	}

	public static void Bomb ()
	{
		PlayAll ("BOMB");
	}

	// A forced boost starts straight in the air (a hop of discipline during a boost), without the
	// take-off.
	public static void Boost (bool forced)
	{
		PlayAll (forced ? "BOOST_FORCED" : "BOOST");
	}

	// Back to running (a revive) or to standing still (menu, countdown), unpaused, glasses on and
	// the hammock put away.
	public static void Reset (bool run)
	{
		SetSpeed (Instance.animSpeed);
		Instance.smartAnimator.SendMessage ("SetGlasses", true, SendMessageOptions.DontRequireReceiver);
		Instance.hammock.gameObject.SetActive (false);
		PlayAll (run ? "RUN" : "IDLE");
	}

	public static void PauseAnimations (bool pause)
	{
		SetSpeed (pause ? 0f : Instance.animSpeed);
	}

	public static void SetAnimSpeed (float speed)
	{
		Instance.animSpeed = speed;
		SetSpeed (speed);
	}

	// Moves the target's height from one value to the other over time, in world or local space.
	public IEnumerator Raise (Transform target, float from, float to, float time, bool worldSpace)
	{
		float t = 0f;
		while (t < 1f) {
			t = Mathf.Min (1f, t + Time.deltaTime / time);
			float y = Mathf.Lerp (from, to, t);
			if (worldSpace) {
				target.position = new Vector3 (target.position.x, y, target.position.z);
			} else {
				target.localPosition = new Vector3 (target.localPosition.x, y, target.localPosition.z);
			}
			yield return null;
		}
	}
}
