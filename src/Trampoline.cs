using UnityEngine;
using System.Collections;

// A trampoline on a diving track (MINIGAME03): the diver reaching it jumps to its force
// (GameManager.OnTrampolineEnter) and comes down past the track's wall (OnTrampolineExit).
// A golden one runs the jump at double time; a troll one is a trick.
public class Trampoline : MonoBehaviour
{
	// The height the jump takes the diver to.
	public float trampolineForce = 12f;
	// The lane it stands on; the diver comes down on the opposite side.
	public PlayerController.lane lane = PlayerController.lane.MIDDLE;
	public bool isTroll = false;
	public bool isGolden = false;
	// How far across from its middle the diver still lands on it.
	public float halfWidth = 1f;

	Transform mTransform;
	// The diver has jumped on it since the track was laid.
	bool jumped = false;

	public bool IsTroll {
		get {
			return isTroll;
		}
	}

	public bool IsGolden {
		get {
			return isGolden;
		}
	}

	void Awake ()
	{
		mTransform = transform;
	}

	void OnEnable ()
	{
		jumped = false;
	}

	// The diver reaching it on its lane jumps; once over the wall of its track, it comes down.
	void FixedUpdate ()
	{
		GameManager gm = GameManager.SharedInstance ();
		if (gm.currentGameState != GameManager.gameState.PLAYING || gm.currentMinigameType != GameManager.minigameType.MINIGAME03)
			return;
		Track track = mTransform.parent.GetComponent<Track> ();
		PlayerController diver = gm.minigame03Manager.players [0];
		Vector3 offset = diver.mTransform.position - mTransform.position;
		if (!jumped && diver.isAlive && offset.z >= 0f && offset.z < 2f && offset.x <= halfWidth && -offset.x <= halfWidth) {
			jumped = true;
			gm.OnTrampolineEnter (track, this);
		}
		else if (jumped && gm.isTrampolineBoostActive && gm.LastTrampoline == this && diver.mTransform.position.z >= track.wallHolder.position.z) {
			gm.OnTrampolineExit ();
		}
	}
}
