using UnityEngine;
using System.Collections;

// Effects the camera carries with it: the curtain that opens over a world change and the bomb
// blast that is played when a bomb launches.
public class ParticleReferences : MonoBehaviour
{
	public Animator courtain;
	public ParticleSystem bomb;
}
