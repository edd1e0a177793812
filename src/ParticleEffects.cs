using UnityEngine;
using System.Collections;

// The particle systems a player carries, one for each effect in each colour.
public class ParticleEffects : MonoBehaviour
{
	public enum effect
	{
		SWIM,
		DIVING,
		WATER_DROPS,
		ELECTRIFY
	}

	public enum color
	{
		WALL_BLUE
	}

	// One array for each effect, indexed by color.
	public ParticleSystem[] swim;
	public ParticleSystem[] diving;
	public ParticleSystem[] waterDrops;
	public ParticleSystem[] electrify;

	public ParticleSystem GetParticleSystem (effect e, color c)
	{
		switch (e) {
			case effect.SWIM:
				return swim [(int)c];
			case effect.DIVING:
				return diving [(int)c];
			case effect.WATER_DROPS:
				return waterDrops [(int)c];
			default:
				return electrify [(int)c];
		}
	}
}
