using UnityEngine;
using System.Collections;

// Sits on the sea of a world's pool and holds its two wave particle systems, which the
// AmbientManager takes over with the sea: the waves of a moving sea and those of a still one.
public class SeaParticleManager : MonoBehaviour
{
	public ParticleSystem seaParticlesMoving;
	public ParticleSystem seaParticlesQuiet;
}
