// The disciplines: the four minigame managers (inactive; GameManager.Start activates the first
// one), each with its players and its boost vehicle, and the magnet, the coin path of the boosts and
// the ambient holder that follows the current discipline.
using UnityEngine;
using System.Collections.Generic;

public static partial class Scene
{
	static void BuildMinigames (GameManager gm)
	{
		// Running: three runners on the three lanes; the boost vehicle flies over them.
		Minigame01Manager mg01 = NewMinigame<Minigame01Manager> ("Minigame01Manager", 0f, 0f, 2f);
		PlayerController.character[] runners = new PlayerController.character[] { PlayerController.character.PINK, PlayerController.character.SMART, PlayerController.character.PINK };
		PlayerController.lane[] runnerLanes = new PlayerController.lane[] { PlayerController.lane.LEFT, PlayerController.lane.MIDDLE, PlayerController.lane.RIGHT };
		float[] runnerX = new float[] { gm.MG1LanesX.x, gm.MG1LanesX.y, gm.MG1LanesX.z };
		for (int i = 0; i < runners.Length; i++) {
			PlayerController runner = BuildPlayer (mg01.transform, runners [i]);
			runner.currentLane = runnerLanes [i];
			runner.mTransform.localPosition = new Vector3 (runnerX [i], mg01.minigameReferenceHeight, 0f);
			mg01.players.Add (runner);
		}
		mg01.initialBoost = NewBoost (mg01.transform, "BoostMG1", Vector3.zero);
		mg01.boost = mg01.initialBoost;
		mg01.availablePowerups.AddRange (new Powerup.powerupType[] { Powerup.powerupType.MAGNET, Powerup.powerupType.BOOSTMG1, Powerup.powerupType.SHIELD, Powerup.powerupType.COINSX2 });

		// Cycling: one rider; the hang glider rides above it.
		Minigame02Manager mg02 = NewMinigame<Minigame02Manager> ("Minigame02Manager", 0f, 0f, 2f);
		PlayerController rider = BuildPlayer (mg02.transform, PlayerController.character.PINK);
		rider.Accelerometer = Accelerometer.Instance;
		rider.mTransform.localPosition = new Vector3 (0f, mg02.minigameReferenceHeight, 0f);
		mg02.players.Add (rider);
		mg02.initialBoost = NewBoost (rider.mTransform, "BoostMG2", new Vector3 (0f, 1.65f, 0f));
		mg02.initialBoost.alaDeltaHolder = NewBoostAnimator (mg02.initialBoost, "AlaDelta");
		mg02.boost = mg02.initialBoost;
		mg02.tWallReviveDistance = 15f;
		mg02.availablePowerups.AddRange (new Powerup.powerupType[] { Powerup.powerupType.MAGNET, Powerup.powerupType.BOOSTMG2, Powerup.powerupType.SHIELD, Powerup.powerupType.COINSX2 });

		// Trampoline diving: one diver leaving a trail in the air; no boost.
		Minigame03Manager mg03 = NewMinigame<Minigame03Manager> ("Minigame03Manager", 0f, 0f, 2f);
		PlayerController diver = BuildPlayer (mg03.transform, PlayerController.character.PINK);
		diver.mTransform.localPosition = new Vector3 (0f, mg03.minigameReferenceHeight, 0f);
		mg03.players.Add (diver);
		GameObject trailObject = new GameObject ("Trail");
		trailObject.transform.SetParent (diver.mTransform, false);
		mg03.trail = trailObject.AddComponent<TrailRenderer> ();
		mg03.trail.time = 0.5f;
		mg03.trail.enabled = false;
		mg03.trailMat = new Material (Shader.Find ("Particles/Additive"));
		mg03.trailMat.name = "TrailMaterial";
		mg03.landingMargin = 0.5f;
		mg03.availablePowerups.AddRange (new Powerup.powerupType[] { Powerup.powerupType.MAGNET, Powerup.powerupType.SHIELD, Powerup.powerupType.COINSX2 });

		// Swimming: one swimmer in its holder, in the pool below the ground; the helicopter flies
		// above it. It falls back slower than on land and is revived in the water.
		Minigame04Manager mg04 = NewMinigame<Minigame04Manager> ("Minigame04Manager", -30f, -1f, 0f);
		GameObject holderObject = new GameObject ("BuzoHolder");
		holderObject.transform.SetParent (mg04.transform, false);
		mg04.buzoHolder = holderObject.transform;
		PlayerController swimmer = BuildPlayer (mg04.buzoHolder, PlayerController.character.PINK);
		swimmer.mTransform.localPosition = new Vector3 (0f, mg04.minigameReferenceHeight, 0f);
		mg04.players.Add (swimmer);
		mg04.initialBoost = NewBoost (swimmer.mTransform, "BoostMG4", new Vector3 (0f, 2.1f, 0f));
		mg04.initialBoost.roflCopter = NewBoostAnimator (mg04.initialBoost, "RoflCopter");
		mg04.boost = mg04.initialBoost;
		mg04.introDuration = 1f;
		mg04.availablePowerups.AddRange (new Powerup.powerupType[] { Powerup.powerupType.MAGNET, Powerup.powerupType.BOOSTMG4, Powerup.powerupType.SHIELD, Powerup.powerupType.COINSX2 });

		gm.minigame01Manager = mg01;
		gm.minigame02Manager = mg02;
		gm.minigame03Manager = mg03;
		gm.minigame04Manager = mg04;
		mg01.gameObject.SetActive (false);
		mg02.gameObject.SetActive (false);
		mg03.gameObject.SetActive (false);
		mg04.gameObject.SetActive (false);

		// The magnet: off the players until one carries it.
		GameObject magnetObject = new GameObject ("Magnet");
		gm.magnet = magnetObject.AddComponent<Magnet> ();
		gm.magnet.MagnetPower = gm.curMagnetPower;
		gm.magnet.attractSpeed = 60f;
		gm.magnet.pickupDistance = 1.5f;

		GameObject coinPathObject = new GameObject ("CoinPath");
		gm.coinPath = coinPathObject.AddComponent<CoinPath> ();
		gm.coinPath.coinCount = 40;
		gm.coinPath.coinSpacing = 4f;
		gm.coinPath.startDistance = 10f;
		gm.coinPath.riseTime = 1f;
		gm.coinPath.coinHeight = 5.5f;
		gm.coinPath.pickupDistance = 1.5f;

		// The ambient (the AmbientManager with the skybox and sea it is given) follows the current
		// discipline's root.
		GameObject ambientObject = new GameObject ("Ambient");
		AmbientManager.Instance.transform.SetParent (ambientObject.transform, false);
		gm.ambient = ambientObject.transform;
	}

	static T NewMinigame<T> (string name, float forcedGravity, float referenceHeight, float reviveHeight) where T : MinigameManager, new()
	{
		GameObject minigameObject = new GameObject (name);
		T minigame = minigameObject.AddComponent<T> ();
		minigame.mTransform = minigameObject.transform;
		minigame.forcedGravity = forcedGravity;
		minigame.minigameReferenceHeight = referenceHeight;
		minigame.reviveHeight = reviveHeight;
		return minigame;
	}

	// A boost vehicle, hidden until a boost starts, with the particles it appears with.
	static Boost NewBoost (Transform parent, string name, Vector3 localPosition)
	{
		GameObject boostObject = new GameObject (name);
		boostObject.transform.SetParent (parent, false);
		boostObject.transform.localPosition = localPosition;
		boostObject.AddComponent<MeshRenderer> ();
		Boost boost = boostObject.AddComponent<Boost> ();
		GameObject particlesObject = new GameObject ("ChangeMinigameParticles");
		particlesObject.transform.SetParent (boostObject.transform, false);
		boost.changeMinigameParticles = particlesObject.AddComponent<ParticleSystem> ();
		boostObject.SetActive (false);
		return boost;
	}

	static Animator NewBoostAnimator (Boost boost, string name)
	{
		GameObject animatorObject = new GameObject (name);
		animatorObject.transform.SetParent (boost.transform, false);
		return animatorObject.AddComponent<Animator> ();
	}
}
