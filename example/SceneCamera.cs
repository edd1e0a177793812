// The main camera with its animator and effects, the AmbientManager, and the animation controllers of
// the four disciplines with their characters' animators.
using UnityEngine;

public static partial class Scene
{
	/// <summary>
	/// Scene.Build calls this before BuildLevel, which reads AmbientManager.Instance.currentWorld
	/// to choose the active world pool.
	/// </summary>
	static void BuildCamera (GameManager gm)
	{
		GameObject cameraObject = new GameObject ("Main Camera");
		// The MainCamera tag is what Unity's Camera.main looks up.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3 (0f, 3.5f, -8f);
		cameraObject.AddComponent<Camera> ();
		Animator camAnimator = cameraObject.AddComponent<Animator> ();
		SmoothCamera smoothCamera = cameraObject.AddComponent<SmoothCamera> ();
		smoothCamera.camAnimator = camAnimator;

		GameObject lookAtObject = new GameObject ("CameraLookAt");
		// The look-at point sits at the camera's height, 16 units ahead along z: the camera is at
		// z -8 and the target at z 8.
		lookAtObject.transform.position = new Vector3 (0f, 3.5f, 8f);
		smoothCamera.lookAtTarget = lookAtObject.transform;

		GameObject particleRefObject = new GameObject ("ParticleReferences");
		// Parenting with worldPositionStays false keeps a zero local position, so the effects sit
		// at the camera and move with it.
		particleRefObject.transform.SetParent (cameraObject.transform, false);
		ParticleReferences particleRef = particleRefObject.AddComponent<ParticleReferences> ();
		GameObject courtainObject = new GameObject ("Courtain");
		courtainObject.transform.SetParent (particleRefObject.transform, false);
		particleRef.courtain = courtainObject.AddComponent<Animator> ();
		GameObject bombObject = new GameObject ("BombParticles");
		bombObject.transform.SetParent (particleRefObject.transform, false);
		particleRef.bomb = bombObject.AddComponent<ParticleSystem> ();
		smoothCamera.particleRef = particleRef;

		// The skybox and the sea come from the pool: GameManager.Start hands them over.
		GameObject ambientObject = new GameObject ("AmbientManager");
		AmbientManager ambientManager = ambientObject.AddComponent<AmbientManager> ();
		// Barcelona is also the only world whose pool keeps its sea active.
		ambientManager.currentWorld = AmbientManager.world.Barcelona;
		GameObject cloudsObject = new GameObject ("Clouds");
		cloudsObject.transform.SetParent (ambientObject.transform, false);
		ambientManager.ambientAnimators.Add (cloudsObject.AddComponent<Animator> ());
		GameObject birdsObject = new GameObject ("Birds");
		birdsObject.transform.SetParent (ambientObject.transform, false);
		ambientManager.ambientParticles.Add (birdsObject.AddComponent<ParticleSystem> ());

		// The first two controllers each get a Pink and a Smart character and a hammock; the last
		// two get a single Buzo character.
		MG01AnimController mg01 = new GameObject ("MG01AnimController").AddComponent<MG01AnimController> ();
		mg01.pinkAnimator = BuildControllerCharacter (mg01.transform, "Pink");
		mg01.smartAnimator = BuildControllerCharacter (mg01.transform, "Smart");
		mg01.hammock = BuildControllerHammock (mg01.transform);

		MG02AnimController mg02 = new GameObject ("MG02AnimController").AddComponent<MG02AnimController> ();
		mg02.pinkAnimator = BuildControllerCharacter (mg02.transform, "Pink");
		mg02.smartAnimator = BuildControllerCharacter (mg02.transform, "Smart");
		mg02.hammock = BuildControllerHammock (mg02.transform);
		GameObject starsObject = new GameObject ("StarParticles");
		starsObject.transform.SetParent (mg02.transform, false);
		// Only the second controller gets a star particle system, as a child of its own object.
		mg02.starParticles = starsObject.AddComponent<ParticleSystem> ();

		MG03AnimController mg03 = new GameObject ("MG03AnimController").AddComponent<MG03AnimController> ();
		mg03.buzoAnimator = BuildControllerCharacter (mg03.transform, "Buzo");

		MG04AnimController mg04 = new GameObject ("MG04AnimController").AddComponent<MG04AnimController> ();
		mg04.buzoAnimator = BuildControllerCharacter (mg04.transform, "Buzo");
	}

	/// <summary>
	/// The Animator is added before the CharacterAnimator on the same child object, and the
	/// CharacterAnimator is what is returned.
	/// </summary>
	static CharacterAnimator BuildControllerCharacter (Transform parent, string name)
	{
		GameObject characterObject = new GameObject (name);
		characterObject.transform.SetParent (parent, false);
		characterObject.AddComponent<Animator> ();
		return characterObject.AddComponent<CharacterAnimator> ();
	}

	/// <summary>
	/// The hammock object is left inactive, but its Animator is still returned and assigned to the
	/// controller.
	/// </summary>
	static Animator BuildControllerHammock (Transform parent)
	{
		GameObject hammockObject = new GameObject ("Hammock");
		hammockObject.transform.SetParent (parent, false);
		Animator hammock = hammockObject.AddComponent<Animator> ();
		hammockObject.SetActive (false);
		return hammock;
	}
}
