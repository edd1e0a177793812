using UnityEngine;
using System.Collections;

// Animations of the swimming discipline's diver.
public class MG04AnimController : MonoBehaviour
{
	public static MG04AnimController Instance;

	public CharacterAnimator buzoAnimator;

	float animSpeed = 1f;

	void Awake ()
	{
		Instance = this;
	}

	public static void PlayAnimation (string state, int layer, float normalizedTime)
	{
		Instance.buzoAnimator.Animator.Play (state, layer, normalizedTime);
	}

	public static void Death (string state)
	{
		PlayAnimation (state, 0, 0f);
	}

	public static void BombDeath ()
	{
		PlayAnimation ("DEATH_BOMB", 0, 0f);
	}

	// The run into the water at the start of a swim, or straight to swimming when already in it.
	public static void Run (bool swim)
	{
		Instance.buzoAnimator.Animator.Play (swim ? "SWIM" : "RUN");
	}

	public static void Bomb ()
	{
		PlayAnimation ("BOMB", 0, 0f);
	}

	public static void Boost ()
	{
		PlayAnimation ("BOOST", 0, 0f);
	}

	// Unpaused and goggles on; back to running or swimming (a revive) or to standing still.
	public static void Reset (bool run, bool swim)
	{
		Instance.buzoAnimator.Animator.speed = Instance.animSpeed;
		Instance.buzoAnimator.SendMessage ("SetGlasses", true, SendMessageOptions.DontRequireReceiver);
		if (run) {
			Run (swim);
		} else {
			PlayAnimation ("IDLE", 0, 0f);
		}
	}

	public static void PauseAnimations (bool pause)
	{
		Instance.buzoAnimator.Animator.speed = pause ? 0f : Instance.animSpeed;
	}

	public static void SetAnimSpeed (float speed)
	{
		Instance.animSpeed = speed;
		Instance.buzoAnimator.Animator.speed = speed;
	}
}
