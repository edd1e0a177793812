// The players of the scene: each one is built, like a player prefab, under the minigame manager
// (or holder) that runs it.
using UnityEngine;

public static partial class Scene
{
	/// <summary>
	/// Builds one player under parent, on layer 8 (GameManager makes layers 8 and 11 ignore each
	/// other while the player is invincible): its model with Animator and CharacterAnimator (and
	/// glasses for Smart), shadow, shield and magnet (hidden, each blinking with its own
	/// IntermittentEffect), passengers, sounds, particle effects, tide and blinking. The one
	/// Accelerometer of the game is built with the first player; only the rider steers by it.
	/// </summary>
	public static PlayerController BuildPlayer (Transform parent, PlayerController.character character)
	{
		if (!Accelerometer.Instance) {
			GameObject accelerometerObject = new GameObject ("Accelerometer");
			accelerometerObject.AddComponent<Accelerometer> ();
		}

		GameObject playerObject = new GameObject ("Player" + character);
		playerObject.layer = 8;
		playerObject.transform.parent = parent;
		playerObject.transform.localPosition = Vector3.zero;
		PlayerController player = playerObject.AddComponent<PlayerController> ();
		player.mTransform = playerObject.transform;
		player.currentCharacter = character;
		BoxCollider body = playerObject.AddComponent<BoxCollider> ();
		body.center = new Vector3 (0f, 1f, 0f);
		body.size = new Vector3 (1f, 2f, 1f);

		GameObject model = NewPlayerPart (playerObject.transform, "Model" + character, Vector3.zero);
		Renderer bodyRenderer = model.AddComponent<SkinnedMeshRenderer> ();
		model.AddComponent<Animator> ();
		CharacterAnimator characterAnimator = model.AddComponent<CharacterAnimator> ();
		// Smart wears glasses; Pink has none.
		if (character == PlayerController.character.SMART) {
			characterAnimator.glasses = NewPlayerPart (model.transform, "Glasses", new Vector3 (0f, 1.7f, 0.1f));
			characterAnimator.glasses.AddComponent<MeshRenderer> ();
		}
		player.renderers = new Renderer[] { bodyRenderer };

		IntermittentEffect blinking = playerObject.AddComponent<IntermittentEffect> ();
		blinking.intermittenceTime = 2f;
		blinking.blinkInterval = 0.1f;
		blinking.renderers = new Renderer[] { bodyRenderer };

		GameObject shadow = NewPlayerPart (playerObject.transform, "Shadow", new Vector3 (0f, 0.05f, 0f));
		shadow.AddComponent<MeshRenderer> ();
		player.shadow = shadow.transform;

		player.shield = NewBlinkingPart (playerObject.transform, "Shield", new Vector3 (0f, 1f, 0f));
		player.magnet = NewBlinkingPart (playerObject.transform, "Magnet", new Vector3 (0f, 2.5f, 0f));

		player.currentPassengerLegs = NewPlayerPart (playerObject.transform, "PassengerLegs", new Vector3 (0f, 0.5f, 0f));
		player.currentPassengerLegs.AddComponent<MeshRenderer> ();
		player.currentPassengerPink = NewPlayerPart (playerObject.transform, "PassengerPink", new Vector3 (0f, 1f, 0.4f));
		player.currentPassengerPink.AddComponent<MeshRenderer> ();
		player.currentPassengerSmart = NewPlayerPart (playerObject.transform, "PassengerSmart", new Vector3 (0f, 1f, -0.4f));
		player.currentPassengerSmart.AddComponent<MeshRenderer> ();

		PlayerAudio audioPlayer = playerObject.AddComponent<PlayerAudio> ();
		audioPlayer.runSwimSource = playerObject.AddComponent<AudioSource> ();
		audioPlayer.runSwimSource.clip = new AudioClip ("RunSwim" + character, 1f);
		audioPlayer.runSwimSource.loop = true;
		audioPlayer.crouchDiveSource = playerObject.AddComponent<AudioSource> ();
		audioPlayer.crouchDiveSource.clip = new AudioClip ("CrouchDive" + character, 0.5f);
		player.audioPlayer = audioPlayer;

		GameObject effects = NewPlayerPart (playerObject.transform, "ParticleEffects", Vector3.zero);
		ParticleEffects particleEffects = effects.AddComponent<ParticleEffects> ();
		particleEffects.swim = NewPlayerParticles (effects.transform, ParticleEffects.effect.SWIM);
		particleEffects.diving = NewPlayerParticles (effects.transform, ParticleEffects.effect.DIVING);
		particleEffects.waterDrops = NewPlayerParticles (effects.transform, ParticleEffects.effect.WATER_DROPS);
		particleEffects.electrify = NewPlayerParticles (effects.transform, ParticleEffects.effect.ELECTRIFY);
		player.particleEffects = particleEffects;

		// The tide the player floats on after dying in the water; off until the death turns it on.
		Tide tide = playerObject.AddComponent<Tide> ();
		tide.enabled = false;
		player.tide = tide;

		return player;
	}

	static GameObject NewPlayerPart (Transform parent, string name, Vector3 localPosition)
	{
		GameObject part = new GameObject (name);
		part.transform.parent = parent;
		part.transform.localPosition = localPosition;
		return part;
	}

	// A hidden object with a renderer that blinks for 2 seconds before it runs out.
	static GameObject NewBlinkingPart (Transform parent, string name, Vector3 localPosition)
	{
		GameObject part = NewPlayerPart (parent, name, localPosition);
		MeshRenderer partRenderer = part.AddComponent<MeshRenderer> ();
		IntermittentEffect blinking = part.AddComponent<IntermittentEffect> ();
		blinking.intermittenceTime = 2f;
		blinking.blinkInterval = 0.1f;
		blinking.renderers = new Renderer[] { partRenderer };
		part.SetActive (false);
		return part;
	}

	// One particle system of an effect for each colour, indexed by colour.
	static ParticleSystem[] NewPlayerParticles (Transform parent, ParticleEffects.effect effect)
	{
		int colors = System.Enum.GetValues (typeof (ParticleEffects.color)).Length;
		ParticleSystem[] systems = new ParticleSystem[colors];
		for (int i = 0; i < colors; i++) {
			systems [i] = NewPlayerPart (parent, effect + "_" + (ParticleEffects.color)i, Vector3.zero).AddComponent<ParticleSystem> ();
		}
		return systems;
	}
}
