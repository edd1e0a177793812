using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SmoothCamera : MonoBehaviour
{
	// The first four share the minigameType numbering, so GameManager casts the discipline to
	// its mode.
	public enum mode
	{
		MINIGAME01 = 0,
		MINIGAME02 = 1,
		MINIGAME03 = 2,
		MINIGAME04 = 3,
		MINIGAME04_INTRO,
		BOOST_MG1,
		BOOST_MG2,
		BOOST_MG4,
		TRAMPOLINE_BOOST,
		GOLDEN_TRAMPOLINE_BOOST,
		TOKYO_TENTACLE_DEATH
	}

	public Transform mTransform;
	public Animator camAnimator;
	public ParticleReferences particleRef;
	public Transform lookAtTarget;
	// A stopped camera stays where it is (menus, world changes); otherwise it follows the players.
	public bool stop = true;
	// Turns the camera towards lookAtTarget while it follows with the animator off (a death, a bomb).
	public bool lookAt = false;
	// Offset from the players and camera angles of each mode, in the order of the mode enum.
	public Vector3[] modeOffsets = new Vector3[] {
		new Vector3 (0f, 3.5f, -8f), new Vector3 (0f, 3.5f, -7f), new Vector3 (0f, 5f, -9f), new Vector3 (0f, 3f, -7f),
		new Vector3 (0f, 4f, -9f), new Vector3 (0f, 5f, -10f), new Vector3 (0f, 5f, -10f), new Vector3 (0f, 5f, -10f),
		new Vector3 (0f, 6f, -11f), new Vector3 (0f, 8f, -13f), new Vector3 (0f, 2f, -12f)
	};
	public Vector3[] modeAngles = new Vector3[] {
		new Vector3 (15f, 0f, 0f), new Vector3 (15f, 0f, 0f), new Vector3 (20f, 0f, 0f), new Vector3 (12f, 0f, 0f),
		new Vector3 (15f, 0f, 0f), new Vector3 (20f, 0f, 0f), new Vector3 (20f, 0f, 0f), new Vector3 (20f, 0f, 0f),
		new Vector3 (25f, 0f, 0f), new Vector3 (30f, 0f, 0f), new Vector3 (5f, 0f, 0f)
	};
	public float followSpeed = 8f;
	[HideInInspector]
	public mode currentMode = mode.MINIGAME01;

	// The offset from the players of the current mode.
	Vector3 Offset {
		get {
			return modeOffsets [(int)currentMode];
		}
	}

	void Awake ()
	{
		mTransform = transform;
	}

	void LateUpdate ()
	{
		if (stop)
			return;
		mTransform.position = Vector3.Lerp (mTransform.position, PlayersCenter () + Offset, Mathf.Clamp01 (followSpeed * Time.deltaTime));
		if (lookAt && !camAnimator.enabled) {
			// Yaw and pitch that point the camera's forward at the target.
			Vector3 dir = lookAtTarget.position - mTransform.position;
			float yaw = (float)System.Math.Atan2 (dir.x, dir.z) * 180f / Mathf.PI;
			float pitch = -(float)System.Math.Atan2 (dir.y, Mathf.Sqrt (dir.x * dir.x + dir.z * dir.z)) * 180f / Mathf.PI;
			mTransform.eulerAngles = new Vector3 (pitch, yaw, 0f);
		}
	}

	Vector3 PlayersCenter ()
	{
		List<PlayerController> players = GameManager.SharedInstance ().currentMinigameManager.players;
		Vector3 sum = Vector3.zero;
		int count = 0;
		for (int i = 0; i < players.Count; i++) {
			if (players [i]) {
				sum += players [i].mTransform.position;
				count++;
			}
		}
		return sum / count;
	}

	public void SetMode (mode newMode)
	{
		currentMode = newMode;
		mTransform.localEulerAngles = modeAngles [(int)newMode];
	}

	// Takes the players of the discipline just switched to as the camera's input: the camera is put
	// behind them at once instead of gliding over from the old ones.
	public void EnableInput ()
	{
		mTransform.position = PlayersCenter () + Offset;
	}

	// After a switch the animator swings the camera back from the switch pose, played from its
	// start, or jumped to its end when not animated.
	public void CallSwitchBack (bool animate)
	{
		camAnimator.enabled = true;
		camAnimator.Play ("SWITCH_BACK", 0, animate ? 0f : 1f);
	}

	public void PauseAnimator (bool pause)
	{
		camAnimator.speed = pause ? 0f : 1f;
	}

	public void Animator (bool enable)
	{
		camAnimator.enabled = enable;
	}

	// Plays the state at the normalized time (0 from its start, .99 its end pose). With follow, the
	// camera leaves the pose to follow the players one frame later, once the pose is applied.
	public IEnumerator SetAnimatorState (string state, float normalizedTime, bool follow)
	{
		camAnimator.Play (state, 0, normalizedTime);
		yield return null;
		if (follow) {
			stop = false;
		}
	}

	public IEnumerator Rotate (bool worldSpace, Vector3 from, Vector3 to, float time, bool smooth)
	{
		float t = 0f;
		while (t < 1f) {
			t = Mathf.Min (1f, t + Time.deltaTime / time);
			float k = smooth ? t * t * (3f - 2f * t) : t;
			if (worldSpace) {
				mTransform.eulerAngles = Vector3.Lerp (from, to, k);
			} else {
				mTransform.localEulerAngles = Vector3.Lerp (from, to, k);
			}
			yield return null;
		}
	}
}
