using UnityEngine;
using System.Collections;

// A powerup to pick up on the level. Each minigame manager offers some kinds
// (availablePowerups), and GameManager.GetRandomPowerupType chooses the kind to spawn.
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
}
