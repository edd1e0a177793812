using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Animations of the cycling discipline's riders.
public class MG02AnimController : MonoBehaviour
{
	public static MG02AnimController Instance;

	public CharacterAnimator pinkAnimator;
	public CharacterAnimator smartAnimator;
	// The hammock that catches the rider (hidden by GameManager) and swings it.
	public Animator hammock;
	public float hammockCatchTime = 0.5f;
	// The dizzy stars shown over a crashed rider's head.
	public ParticleSystem starParticles;
	public float starDelay = 0.3f;
	public float starHeight = 2f;
	// Landing from above (a world change) before pedalling on.
	public float hitTheFloorTime = 0.5f;

	float animSpeed = 1f;

	void Awake ()
	{
		Instance = this;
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

	public static void Death (string state)
	{
		PlayAll (state);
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

	public IEnumerator PlayStarParticles (PlayerController player)
	{
		yield return new WaitForSeconds (starDelay);
		starParticles.transform.position = player.mTransform.position + Vector3.up * starHeight;
		starParticles.Play (true);
	}

	public static void Run ()
	{
		PlayAll ("RUN");
	}

	public static void Bomb ()
	{
		PlayAll ("BOMB");
	}

	// The boost starts straight in the air (a hop of discipline during a boost), without the
	// take-off.
	public static void BoostForced ()
	{
		PlayAll ("BOOST_FORCED");
	}

	// Back to pedalling (a revive) or to standing still (menu, countdown), unpaused, glasses on,
	// stars and hammock put away.
	public static void Reset (bool run)
	{
		SetSpeed (Instance.animSpeed);
		Instance.smartAnimator.SendMessage ("SetGlasses", true, SendMessageOptions.DontRequireReceiver);
		Instance.hammock.gameObject.SetActive (false);
		Instance.starParticles.Stop (true);
		Instance.starParticles.Clear ();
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

	public IEnumerator HitTheFloor ()
	{
		PlayAll ("HIT_THE_FLOOR");
		yield return new WaitForSeconds (hitTheFloorTime);
		Run ();
	}
}
