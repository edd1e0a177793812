using UnityEngine;
using System.Collections;

// A boost that carries a player through the air: a discipline's own vehicle (the running
// discipline's flies over its runners, the hang glider and the helicopter ride on their player),
// or a boost picked up on the level, which glows until it is picked.
public class Boost : MonoBehaviour
{
	// The lane the vehicle flies on.
	public PlayerController.lane currentLane = PlayerController.lane.MIDDLE;
	// Played when the vehicle appears.
	public ParticleSystem changeMinigameParticles;
	// The glow of a boost lying on the level; a discipline's own vehicle has none.
	public GameObject itemGlow;
	[HideInInspector]
	public bool isPicked = false;
	// The cycling hang glider and the swimming helicopter.
	public Animator alaDeltaHolder;
	public Animator roflCopter;
	// Where a boost picked up on the level rides on its player.
	public Vector3 carryOffset = new Vector3 (0f, 1.65f, 0f);

	/// <summary>
	/// The boost picks up the player: it shows with its particles, becomes the discipline's running
	/// boost and turns the game's boost on (when it is not on already). A boost picked up on the
	/// level rides on the player; a vehicle flying on its own takes its place over the player, on
	/// the middle lane.
	/// </summary>
	public void StartEffect (PlayerController player)
	{
		GameManager gm = GameManager.SharedInstance ();
		isPicked = true;
		if (itemGlow) {
			itemGlow.SetActive (false);
			transform.parent = player.mTransform;
			transform.localPosition = carryOffset;
		}
		gameObject.SetActive (true);
		gm.currentMinigameManager.boost = this;

		changeMinigameParticles.Play ();
		if (alaDeltaHolder) {
			alaDeltaHolder.SetTrigger ("OPEN");
		}
		if (roflCopter) {
			roflCopter.SetBool ("STOP", false);
		}

		if (!gm.IsBoostActive) {
			gm.IsBoostActive = true;
		}

		if (transform.parent != player.mTransform) {
			currentLane = PlayerController.lane.MIDDLE;
			transform.position = new Vector3 (player.mTransform.position.x, transform.position.y, transform.position.z);
		}
	}

	/// <summary>
	/// The boost lets its player go and disappears; a boost picked up on the level goes back to the
	/// items pool, glowing again for the next time.
	/// </summary>
	public void EndEffect ()
	{
		isPicked = false;
		changeMinigameParticles.Stop ();
		if (alaDeltaHolder) {
			alaDeltaHolder.SetTrigger ("CLOSE");
		}
		if (roflCopter) {
			roflCopter.SetBool ("STOP", true);
		}
		if (itemGlow) {
			transform.parent = GameManager.SharedInstance ().poolManagerItems.mTransform;
			itemGlow.SetActive (true);
		}
		gameObject.SetActive (false);
	}
}
