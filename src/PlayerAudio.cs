using UnityEngine;
using System.Collections;

// The sounds of a player: the loop of its running, pedalling or swimming, and the sound of its
// crouch or dive.
public class PlayerAudio : MonoBehaviour
{
	// Loops while the player runs, cycles or swims.
	public AudioSource runSwimSource;
	// Plays while the player crouches or dives.
	public AudioSource crouchDiveSource;

	// Starts the run or swim loop, unless it is already playing.
	public void RunSwim ()
	{
		if (!runSwimSource.isPlaying) {
			runSwimSource.loop = true;
			runSwimSource.Play ();
		}
	}

	public void CancelRun ()
	{
		runSwimSource.Stop ();
	}

	public void CrouchDive ()
	{
		crouchDiveSource.Play ();
	}

	public void CancelCrouchDive ()
	{
		crouchDiveSource.Stop ();
	}
}
