using UnityEngine;
using System.Collections;

// A trampoline on a diving track (MINIGAME03): GameManager.OnTrampolineEnter makes the diver jump
// to its force. A golden one runs the jump at double time; a troll one is a trick.
public class Trampoline : MonoBehaviour
{
	// The height the jump takes the diver to.
	public float trampolineForce = 12f;
	// The lane it stands on; the diver comes down on the opposite side.
	public PlayerController.lane lane = PlayerController.lane.MIDDLE;
	public bool isTroll = false;
	public bool isGolden = false;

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
}
