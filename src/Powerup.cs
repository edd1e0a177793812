using UnityEngine;
using System.Collections;

// A powerup to pick up on the level. Each minigame manager offers some kinds
// (availablePowerups), GameManager.GetRandomPowerupType chooses the kind to spawn and the
// LevelManager lays one of that kind from the items pool.
public class Powerup : MonoBehaviour
{
	public enum powerupType
	{
		NONE,
		MAGNET,
		BOOSTMG1,
		BOOSTMG2,
		BOOSTMG4,
		SHIELD,
		COINSX2
	}

	public powerupType type = powerupType.NONE;

	// Picked up: turns on what GameManager has for its kind (a boost is the discipline's).
	public void Activate ()
	{
		GameManager gm = GameManager.SharedInstance ();
		switch (type) {
			case powerupType.MAGNET:
				// A magnet picked up while one is on starts its time and its blinking over.
				gm.magnet.acumTime = 0f;
				gm.magnetIntermittence = false;
				if (gm.magnet.carryingPlayer) {
					gm.magnet.carryingPlayer.SetupMagnet (true, true);
				}
				gm.IsMagnetActive = true;
				break;
			case powerupType.SHIELD:
				gm.IsTemporaryShieldActive = true;
				break;
			case powerupType.COINSX2:
				gm.IsCoinsx2PowerupActive = true;
				break;
			default:
				gm.IsBoostActive = true;
				break;
		}
	}
}
