using UnityEngine;
using System.Collections;

// Animations of the trampoline diver.
public class MG03AnimController : MonoBehaviour
{
	public static MG03AnimController Instance;

	public CharacterAnimator buzoAnimator;

	void Awake ()
	{
		Instance = this;
	}

	public static void PlayAnimation (Animator anim, string state)
	{
		anim.Play (state, 0, 0f);
	}

	// The shape pose is a trigger of the diver's animator, blended over the jump it is making.
	public static void SetPose (string pose)
	{
		Instance.buzoAnimator.Animator.SetTrigger (pose);
	}

	// Back to running (a revive) or to standing still, unpaused and in the plain "RUN" pose.
	public static void Reset (bool run)
	{
		Instance.buzoAnimator.Animator.speed = 1f;
		SetPose ("RUN");
		PlayAnimation (Instance.buzoAnimator.Animator, run ? "RUN" : "IDLE");
	}
}
