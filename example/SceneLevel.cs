// The level: the LevelManager, the TutorialManager, the four worlds' pools (tagged "PoolManager": skybox,
// sea, the tracks of every discipline, the switch tracks of each pair of disciplines and the
// tutorial tracks) and the items pool that keeps the coins and their colours.
using UnityEngine;
using System.Collections.Generic;

public static partial class Scene
{
	// The ground of each track's discipline, in the order of minigameType (swimming is in the pool).
	static readonly float[] trackFloor = new float[] { 0f, 0f, 0f, -1f };

	/// <summary>
	/// Sets the LevelManager's inspector values, then builds the four world pools and the items
	/// pool; gm is handed the level, tutorial and items managers here, but no world pool.
	/// </summary>
	static void BuildLevel (GameManager gm)
	{
		GameObject levelObject = new GameObject ("LevelManager");
		LevelManager levelManager = levelObject.AddComponent<LevelManager> ();
		levelManager.tracksAhead = 5;
		levelManager.TTrackProc = 0.1f;
		levelManager.tracksWithoutPowerups = 3;
		levelManager.mediumTrackScore = 500f;
		levelManager.hardTrackScore = 1500f;
		levelManager.cannonTrackProc = 0.05f;
		levelManager.coinsPerTrack = 8;
		levelManager.coinHeight = 1f;
		levelManager.coinPickupDistance = 1.2f;
		gm.levelManager = levelManager;

		GameObject tutorialObject = new GameObject ("TutorialManager");
		TutorialManager tutorialManager = tutorialObject.AddComponent<TutorialManager> ();
		tutorialManager.tutorialGameSpeed = 18f;
		tutorialManager.speedReduceRate = 10f;
		gm.tutorialManager = tutorialManager;

		// The four worlds' pools: only the current world's is active, so GameManager finds it by its tag.
		ShopManager.instance.worldPools = new PoolManager[4];
		// Index i is cast to the world with that enum value, so worldPools is indexed by world; of
		// the four, only the entry equal to currentWorld stays active.
		for (int i = 0; i < 4; i++) {
			ShopManager.instance.worldPools [i] = BuildPool (gm, (AmbientManager.world)i);
			ShopManager.instance.worldPools [i].gameObject.SetActive (i == (int)AmbientManager.Instance.currentWorld);
		}

		// The items pool is not tagged and stays active, apart from the world pools.
		GameObject itemsObject = new GameObject ("PoolManagerItems");
		PoolManager items = itemsObject.AddComponent<PoolManager> ();
		items.coinInstances = 120;
		// Each Material here is a separate object made from the same "Curved/Diffuse" shader.
		items.coinMaterial = new Material (Shader.Find ("Curved/Diffuse")) { name = "Coin" };
		items.coinx2Material = new Material (Shader.Find ("Curved/Diffuse")) { name = "Coinx2" };
		// The first entry of gm.coinMats is the same Material object as items.coinMaterial; the
		// list holds three materials, and coinValues below holds three values.
		gm.coinMats = new List<Material> { items.coinMaterial, new Material (Shader.Find ("Curved/Diffuse")) { name = "CoinBlue" }, new Material (Shader.Find ("Curved/Diffuse")) { name = "CoinRed" } };
		levelManager.coinValues = new int[] { 1, 2, 5 };
		// Two powerups of each kind, kept inactive under the items pool.
		foreach (Powerup.powerupType type in System.Enum.GetValues (typeof (Powerup.powerupType))) {
			// NONE is filtered out in the for condition, so it gets zero iterations while every
			// other kind gets two; with k kinds besides NONE the pool holds 2k powerups, each
			// named "Powerup_" plus its kind.
			for (int i = 0; type != Powerup.powerupType.NONE && i < 2; i++) {
				GameObject powerupObject = new GameObject ("Powerup_" + type);
				powerupObject.transform.SetParent (itemsObject.transform, false);
				powerupObject.AddComponent<MeshRenderer> ();
				Powerup powerup = powerupObject.AddComponent<Powerup> ();
				powerup.type = type;
				// Each powerup is deactivated only after its renderer and component are added and
				// its type is set.
				powerupObject.SetActive (false);
				items.powerups.Add (powerup);
			}
		}
		gm.poolManagerItems = items;
	}

	// A world's pool, as its scene holds it (tagged "PoolManager"): its skybox, the sea and the tracks.
	public static PoolManager BuildPool (GameManager gm, AmbientManager.world world)
	{
		GameObject poolObject = new GameObject ("PoolManager_" + world);
		poolObject.tag = "PoolManager";
		PoolManager pool = poolObject.AddComponent<PoolManager> ();

		GameObject skyboxObject = new GameObject ("Skybox_" + world);
		skyboxObject.transform.SetParent (poolObject.transform, false);
		skyboxObject.AddComponent<MeshRenderer> ();
		pool.skybox = skyboxObject.transform;

		GameObject seaObject = new GameObject ("Sea");
		seaObject.transform.SetParent (poolObject.transform, false);
		// Only Barcelona's sea starts active; the other pools still hold a Sea with its Animator
		// and wave particles.
		seaObject.SetActive (world == AmbientManager.world.Barcelona);
		pool.sea = seaObject.AddComponent<Animator> ();
		SeaParticleManager seaParticles = seaObject.AddComponent<SeaParticleManager> ();
		GameObject wavesMovingObject = new GameObject ("SeaWavesMoving");
		wavesMovingObject.transform.SetParent (seaObject.transform, false);
		seaParticles.seaParticlesMoving = wavesMovingObject.AddComponent<ParticleSystem> ();
		GameObject wavesQuietObject = new GameObject ("SeaWavesQuiet");
		wavesQuietObject.transform.SetParent (seaObject.transform, false);
		seaParticles.seaParticlesQuiet = wavesQuietObject.AddComponent<ParticleSystem> ();

		// pool.tracks fills in this order: 12 running, 13 cycling, 6 trampoline and 11 swimming
		// tracks, 42 in all; switchTracks then gets 6 and tutorialTracks 9.
		BuildRunningTracks (pool, gm);
		BuildCyclingTracks (pool, gm);
		BuildTrampolineTracks (pool, gm);
		BuildSwimmingTracks (pool, gm);
		BuildSwitchTracks (pool);
		BuildTutorialTracks (pool, gm);
		return pool;
	}

	static void BuildRunningTracks (PoolManager pool, GameManager gm)
	{
		GameManager.minigameType mg = GameManager.minigameType.MINIGAME01;
		// LaneX maps lane index 0, 1 and 2 to this vector's x, y and z components.
		Vector3 lanes = gm.MG1LanesX;
		BuildTrack (pool.tracks, pool, "MG01_Start", mg, Track.trackSpecial.NONE, Track.trackDifficulty.EASY, Track.trackContent.PLAIN);
		for (int i = 1; i <= 3; i++) {
			BuildTrack (pool.tracks, pool, "MG01_Coins_" + i, mg, Track.trackSpecial.NONE, Track.trackDifficulty.EASY, Track.trackContent.COINS);
		}
		for (int i = 1; i <= 3; i++) {
			Track track = BuildTrack (pool.tracks, pool, "MG01_Barriers_" + i, mg, Track.trackSpecial.NONE, Track.trackDifficulty.EASY, Track.trackContent.OBSTACLES);
			// For i = 1, 2, 3 the barrier takes lanes 1, 2, 0 and the bench lanes 2, 0, 1, so the
			// two never share a lane on the same track.
			AddObstacle (track, "Barrier", Obstacle.obstacleType.REGULAR_OBSTACLE, Obstacle.obstacleName.BARRIER, new Vector3 (LaneX (lanes, i % 3), 0f, 20f), false, false);
			AddObstacle (track, "Bench", Obstacle.obstacleType.DODGE_OBSTACLE, Obstacle.obstacleName.BENCH, new Vector3 (LaneX (lanes, (i + 1) % 3), 0f, 42f), false, false);
		}
		for (int i = 1; i <= 2; i++) {
			Track track = BuildTrack (pool.tracks, pool, "MG01_Traffic_" + i, mg, Track.trackSpecial.NONE, Track.trackDifficulty.MEDIUM, Track.trackContent.OBSTACLES);
			// The car is the only moving obstacle on the running tracks: lane 2 on the first
			// traffic track, lane 0 on the second, 50 units in.
			AddObstacle (track, "Car", Obstacle.obstacleType.VEHICLE, Obstacle.obstacleName.CAR, new Vector3 (LaneX (lanes, (i + 1) % 3), 0f, 50f), true, false);
		}
		for (int i = 1; i <= 2; i++) {
			Track track = BuildTrack (pool.tracks, pool, "MG01_Beach_" + i, mg, Track.trackSpecial.NONE, Track.trackDifficulty.HARD, Track.trackContent.OBSTACLES);
			// The three beach obstacles take lanes i, i+1 and i+2 mod 3, one per lane, at z 15, 32
			// and 48 of the 60-unit track.
			AddObstacle (track, "Hole", Obstacle.obstacleType.HOLE, Obstacle.obstacleName.HOLE, new Vector3 (LaneX (lanes, i % 3), 0f, 15f), false, false);
			AddObstacle (track, "VolleyNet", Obstacle.obstacleType.VOLLEY_NET, Obstacle.obstacleName.VOLLEY_NET, new Vector3 (LaneX (lanes, (i + 1) % 3), 0f, 32f), false, false);
			AddObstacle (track, "Hammock", Obstacle.obstacleType.HAMMOCK, Obstacle.obstacleName.HAMMOCK, new Vector3 (LaneX (lanes, (i + 2) % 3), 0f, 48f), false, false);
		}
		Track cannonTrack = BuildTrack (pool.tracks, pool, "MG01_Cannon", mg, Track.trackSpecial.CANNON, Track.trackDifficulty.EASY, Track.trackContent.COINS);
		// The cannon is a bare transform on the centre line, 20 units into a track that also
		// carries coins.
		cannonTrack.cannon = NewTrackPart (cannonTrack, "Cannon", new Vector3 (0f, 0f, 20f));
	}

	static void BuildCyclingTracks (PoolManager pool, GameManager gm)
	{
		GameManager.minigameType mg = GameManager.minigameType.MINIGAME02;
		// Cycling uses MG1LanesX, the same lanes as running.
		Vector3 lanes = gm.MG1LanesX;
		BuildTrack (pool.tracks, pool, "MG02_Start", mg, Track.trackSpecial.NONE, Track.trackDifficulty.EASY, Track.trackContent.PLAIN);
		for (int i = 1; i <= 3; i++) {
			BuildTrack (pool.tracks, pool, "MG02_Coins_" + i, mg, Track.trackSpecial.NONE, Track.trackDifficulty.EASY, Track.trackContent.COINS);
		}
		for (int i = 1; i <= 3; i++) {
			Track track = BuildTrack (pool.tracks, pool, "MG02_Street_" + i, mg, Track.trackSpecial.NONE, Track.trackDifficulty.EASY, Track.trackContent.OBSTACLES);
			AddObstacle (track, "Bin", Obstacle.obstacleType.REGULAR_OBSTACLE, Obstacle.obstacleName.BIN, new Vector3 (LaneX (lanes, i % 3), 0f, 25f), false, false);
			AddObstacle (track, "Scooter", Obstacle.obstacleType.DODGE_OBSTACLE, Obstacle.obstacleName.SCOOTER, new Vector3 (LaneX (lanes, (i + 2) % 3), 0f, 45f), false, false);
		}
		for (int i = 1; i <= 2; i++) {
			Track track = BuildTrack (pool.tracks, pool, "MG02_Bus_" + i, mg, Track.trackSpecial.NONE, Track.trackDifficulty.MEDIUM, Track.trackContent.OBSTACLES);
			// On the bus tracks the hanging sign and the moving bus share lane i % 3, the sign 18
			// units in and the bus at 50.
			AddObstacle (track, "Sign", Obstacle.obstacleType.CROUCH_OBSTACLE, Obstacle.obstacleName.SIGN, new Vector3 (LaneX (lanes, i % 3), 0f, 18f), false, false);
			AddObstacle (track, "Bus", Obstacle.obstacleType.VEHICLE, Obstacle.obstacleName.BUS, new Vector3 (LaneX (lanes, i % 3), 0f, 50f), true, false);
		}
		for (int i = 1; i <= 2; i++) {
			Track track = BuildTrack (pool.tracks, pool, "MG02_Works_" + i, mg, Track.trackSpecial.NONE, Track.trackDifficulty.HARD, Track.trackContent.OBSTACLES);
			// The falling obstacle reuses the SIGN name with the FALLING type.
			AddObstacle (track, "Falling", Obstacle.obstacleType.FALLING, Obstacle.obstacleName.SIGN, new Vector3 (LaneX (lanes, i % 3), 0f, 20f), false, false);
			AddObstacle (track, "Wall", Obstacle.obstacleType.WALL, Obstacle.obstacleName.WALL, new Vector3 (LaneX (lanes, (i + 1) % 3), 0f, 40f), false, false);
		}
		// The junctions: the road ends in a wall; the cyclist turns left or right before it.
		for (int i = 1; i <= 2; i++) {
			Track track = BuildTrack (pool.tracks, pool, "MG02_T_" + i, mg, Track.trackSpecial.T, Track.trackDifficulty.EASY, Track.trackContent.COINS);
			Obstacle wall = AddObstacle (track, "TWall", Obstacle.obstacleType.T_WALL, Obstacle.obstacleName.T_WALL, new Vector3 (0f, 0f, track.length - 2f), false, false);
			// The wall's box is widened to 12 x 4 x 1, the full width of the track's ground; its
			// centre stays at y 1 from AddObstacle, so it spans y -1 to 3, 58 units into the
			// track.
			wall.GetComponent<BoxCollider> ().size = new Vector3 (12f, 4f, 1f);
		}
	}

	// Trampoline diving: every track ends in a wall that the diver jumps over from a trampoline,
	// landing at one of the two ends.
	static void BuildTrampolineTracks (PoolManager pool, GameManager gm)
	{
		GameManager.minigameType mg = GameManager.minigameType.MINIGAME03;
		Vector3 lanes = gm.MG1LanesX;
		for (int i = 0; i <= 5; i++) {
			// Six tracks for i = 0 to 5: the first is the PLAIN start, the other five carry coins.
			Track track = BuildTrack (pool.tracks, pool, i == 0 ? "MG03_Start" : "MG03_Pool_" + i, mg, Track.trackSpecial.NONE, Track.trackDifficulty.EASY, i == 0 ? Track.trackContent.PLAIN : Track.trackContent.COINS);
			// On the 60-unit track the wall holder sits at z 55 and both ends at z 60, on the x of
			// the two outer lanes.
			track.wallHolder = NewTrackPart (track, "WallHolder", new Vector3 (0f, 0f, track.length - 5f));
			track.leftEnd = NewTrackPart (track, "LeftEnd", new Vector3 (lanes.x, 0f, track.length));
			track.rightEnd = NewTrackPart (track, "RightEnd", new Vector3 (lanes.z, 0f, track.length));
			// The trampoline before the wall: from a side lane the diver comes down on the other side.
			Trampoline trampoline = NewTrackPart (track, "Trampoline", new Vector3 (LaneX (lanes, i % 3), 0f, track.length - 15f)).gameObject.AddComponent<Trampoline> ();
			// i % 3 runs 0, 1, 2, 0, 1, 2 and gives both the trampoline's x through LaneX and its
			// lane value, so the two agree; only MG03_Pool_4 gets the golden one.
			trampoline.lane = (PlayerController.lane)(i % 3);
			trampoline.trampolineForce = 12f;
			trampoline.isGolden = i == 4;
		}
	}

	static void BuildSwimmingTracks (PoolManager pool, GameManager gm)
	{
		GameManager.minigameType mg = GameManager.minigameType.MINIGAME04;
		Vector3 lanes = gm.MG4LanesX;
		// The swimming obstacles all stand at the floor looked up by this discipline's enum value.
		float floor = trackFloor [(int)mg];
		BuildTrack (pool.tracks, pool, "MG04_Start", mg, Track.trackSpecial.NONE, Track.trackDifficulty.EASY, Track.trackContent.PLAIN);
		for (int i = 1; i <= 3; i++) {
			BuildTrack (pool.tracks, pool, "MG04_Coins_" + i, mg, Track.trackSpecial.NONE, Track.trackDifficulty.EASY, Track.trackContent.COINS);
		}
		for (int i = 1; i <= 3; i++) {
			Track track = BuildTrack (pool.tracks, pool, "MG04_Buoys_" + i, mg, Track.trackSpecial.NONE, Track.trackDifficulty.EASY, Track.trackContent.OBSTACLES);
			AddObstacle (track, "Mine", Obstacle.obstacleType.MINE, Obstacle.obstacleName.MINE, new Vector3 (LaneX (lanes, i % 3), floor, 20f), false, false);
			// The surfer floats, so it gets a Tide listed in the track's tideObjects.
			AddObstacle (track, "Surfer", Obstacle.obstacleType.SURFACE, Obstacle.obstacleName.SURFER, new Vector3 (LaneX (lanes, (i + 1) % 3), floor, 40f), false, true);
		}
		for (int i = 1; i <= 2; i++) {
			Track track = BuildTrack (pool.tracks, pool, "MG04_Reef_" + i, mg, Track.trackSpecial.NONE, Track.trackDifficulty.MEDIUM, Track.trackContent.OBSTACLES);
			AddObstacle (track, "Jellyfish", Obstacle.obstacleType.JELLYFISH, Obstacle.obstacleName.JELLYFISH, new Vector3 (LaneX (lanes, i % 3), floor, 18f), false, true);
			// Each reef and deep track pairs a floating obstacle with a moving one in different
			// lanes: jellyfish in lane i and shark in i+2, octopus in i and crocodile in i+1, all
			// mod 3.
			AddObstacle (track, "Shark", Obstacle.obstacleType.SHARK, Obstacle.obstacleName.SHARK, new Vector3 (LaneX (lanes, (i + 2) % 3), floor, 50f), true, false);
		}
		for (int i = 1; i <= 2; i++) {
			Track track = BuildTrack (pool.tracks, pool, "MG04_Deep_" + i, mg, Track.trackSpecial.NONE, Track.trackDifficulty.HARD, Track.trackContent.OBSTACLES);
			AddObstacle (track, "Octopus", Obstacle.obstacleType.OCTOPUS, Obstacle.obstacleName.OCTOPUS, new Vector3 (LaneX (lanes, i % 3), floor, 22f), false, true);
			AddObstacle (track, "Crocodile", Obstacle.obstacleType.CROCODILE, Obstacle.obstacleName.CROCODILE, new Vector3 (LaneX (lanes, (i + 1) % 3), floor, 44f), true, false);
		}
	}

	// One switch track for each ordered pair of the disciplines that take turns, its trigger half-way.
	static void BuildSwitchTracks (PoolManager pool)
	{
		// MINIGAME03 is not in the rotation, so there are 3 × 2 = 6 ordered pairs; e.g.
		// Switch_MINIGAME01_MINIGAME02 has MINIGAME01's ground and minigameTo MINIGAME02.
		GameManager.minigameType[] disciplines = new GameManager.minigameType[] { GameManager.minigameType.MINIGAME01, GameManager.minigameType.MINIGAME02, GameManager.minigameType.MINIGAME04 };
		for (int i = 0; i < disciplines.Length; i++) {
			for (int j = 0; j < disciplines.Length; j++) {
				if (i == j)
					continue;
				Track track = BuildTrack (pool.switchTracks, pool, "Switch_" + disciplines [i] + "_" + disciplines [j], disciplines [i], Track.trackSpecial.SWITCH, Track.trackDifficulty.EASY, Track.trackContent.PLAIN);
				track.minigameTo = disciplines [j];
				// On a 60-unit track the trigger sits at z 30.
				track.minigameSwitchTrigger = NewTrackPart (track, "MinigameSwitchTrigger", new Vector3 (0f, 0f, track.length / 2f));
			}
		}
	}

	// Three lessons for each discipline of the rotation: a plain start, then one obstacle to get past
	// and a second one.
	static void BuildTutorialTracks (PoolManager pool, GameManager gm)
	{
		GameManager.minigameType[] disciplines = new GameManager.minigameType[] { GameManager.minigameType.MINIGAME01, GameManager.minigameType.MINIGAME02, GameManager.minigameType.MINIGAME04 };
		// The lesson arrays run parallel to disciplines: index 2, for example, gives MINIGAME04 a
		// MINE lesson and then a JELLYFISH one.
		Obstacle.obstacleType[] firstLesson = new Obstacle.obstacleType[] { Obstacle.obstacleType.REGULAR_OBSTACLE, Obstacle.obstacleType.REGULAR_OBSTACLE, Obstacle.obstacleType.MINE };
		Obstacle.obstacleName[] firstName = new Obstacle.obstacleName[] { Obstacle.obstacleName.BARRIER, Obstacle.obstacleName.BIN, Obstacle.obstacleName.MINE };
		Obstacle.obstacleType[] secondLesson = new Obstacle.obstacleType[] { Obstacle.obstacleType.DODGE_OBSTACLE, Obstacle.obstacleType.CROUCH_OBSTACLE, Obstacle.obstacleType.JELLYFISH };
		Obstacle.obstacleName[] secondName = new Obstacle.obstacleName[] { Obstacle.obstacleName.BENCH, Obstacle.obstacleName.SIGN, Obstacle.obstacleName.JELLYFISH };
		for (int i = 0; i < disciplines.Length; i++) {
			float floor = trackFloor [(int)disciplines [i]];
			// The lessons are added as _1, _2 and _3 for each discipline in turn, so
			// tutorialTracks holds 9 tracks grouped by discipline.
			BuildTrack (pool.tutorialTracks, pool, "Tutorial_" + disciplines [i] + "_1", disciplines [i], Track.trackSpecial.NONE, Track.trackDifficulty.EASY, Track.trackContent.PLAIN);
			Track second = BuildTrack (pool.tutorialTracks, pool, "Tutorial_" + disciplines [i] + "_2", disciplines [i], Track.trackSpecial.NONE, Track.trackDifficulty.EASY, Track.trackContent.OBSTACLES);
			// Each lesson obstacle stands in the centre at x 0, 40 units in, at its discipline's
			// floor, and is named after its obstacleName.
			AddObstacle (second, firstName [i].ToString (), firstLesson [i], firstName [i], new Vector3 (0f, floor, 40f), false, false);
			Track third = BuildTrack (pool.tutorialTracks, pool, "Tutorial_" + disciplines [i] + "_3", disciplines [i], Track.trackSpecial.NONE, Track.trackDifficulty.EASY, Track.trackContent.OBSTACLES);
			AddObstacle (third, secondName [i].ToString (), secondLesson [i], secondName [i], new Vector3 (0f, floor, 40f), false, false);
		}
	}

	/// <summary>
	/// A track of the pool, inactive until the LevelManager lays it: on layer 9, tagged "Track", with
	/// a box collider under its whole length at the ground of its discipline.
	/// </summary>
	static Track BuildTrack (List<Track> list, PoolManager pool, string name, GameManager.minigameType minigame, Track.trackSpecial special, Track.trackDifficulty difficulty, Track.trackContent content)
	{
		GameObject trackObject = new GameObject (name);
		// The object is deactivated before its components are added, so their Awake does not run
		// until it is activated.
		trackObject.SetActive (false);
		trackObject.layer = 9;
		trackObject.tag = "Track";
		trackObject.transform.SetParent (pool.transform, false);
		Track track = trackObject.AddComponent<Track> ();
		track.minigame = minigame;
		track.special = special;
		track.difficulty = difficulty;
		track.content = content;
		track.length = 60f;
		BoxCollider ground = trackObject.AddComponent<BoxCollider> ();
		// The ground's top face lies at the discipline's floor: floor 0 gives a box from y -1 to 0
		// and floor -1 one from -2 to -1; along z it spans 0 to 60 from the track's origin.
		ground.center = new Vector3 (0f, trackFloor [(int)minigame] - 0.5f, track.length / 2f);
		ground.size = new Vector3 (12f, 1f, track.length);
		trackObject.AddComponent<MeshRenderer> ();
		// Tracks join the list in build order, which is the order the callers above produce.
		list.Add (track);
		return track;
	}

	/// <summary>
	/// An obstacle on the track, on layer 11 with its box collider; moving ones are listed in the
	/// track's movingObstacles, floating ones get a Tide and are listed in its tideObjects.
	/// </summary>
	static Obstacle AddObstacle (Track track, string name, Obstacle.obstacleType type, Obstacle.obstacleName obsName, Vector3 localPosition, bool moving, bool floating)
	{
		GameObject obstacleObject = new GameObject (name);
		obstacleObject.layer = 11;
		obstacleObject.transform.SetParent (track.transform, false);
		obstacleObject.transform.localPosition = localPosition;
		BoxCollider box = obstacleObject.AddComponent<BoxCollider> ();
		// A crouch obstacle hangs above the ground, over a crouching body.
		bool hung = type == Obstacle.obstacleType.CROUCH_OBSTACLE;
		// A regular box spans y 0 to 2 above the obstacle's origin; a crouch box spans 1.5 to 2.5,
		// leaving the lowest 1.5 units clear.
		box.center = new Vector3 (0f, hung ? 2f : 1f, 0f);
		box.size = new Vector3 (1.5f, hung ? 1f : 2f, 1f);
		obstacleObject.AddComponent<MeshRenderer> ();
		Obstacle obstacle = obstacleObject.AddComponent<Obstacle> ();
		obstacle.type = type;
		obstacle.obsName = obsName;
		obstacle.anim = obstacleObject.AddComponent<Animator> ();
		if (moving) {
			MovingObstacle movingObstacle = obstacleObject.AddComponent<MovingObstacle> ();
			// Every moving obstacle gets the same speed, -8 along z, and an activation distance of
			// 60, one track length.
			movingObstacle.speed = new Vector3 (0f, 0f, -8f);
			movingObstacle.activationDistance = 60f;
			track.movingObstacles.Add (movingObstacle);
		}
		if (floating) {
			track.tideObjects.Add (obstacleObject.AddComponent<Tide> ());
		}
		return obstacle;
	}

	static float LaneX (Vector3 lanes, int lane)
	{
		// Any index other than 0 or 1 gives the z component, not only 2.
		return lane == 0 ? lanes.x : (lane == 1 ? lanes.y : lanes.z);
	}

	/// <summary>
	/// Returns an empty child transform at the given local position, used for the cannon, the wall
	/// holder, the ends, the trampoline and the switch trigger.
	/// </summary>
	static Transform NewTrackPart (Track track, string name, Vector3 localPosition)
	{
		GameObject part = new GameObject (name);
		part.transform.SetParent (track.transform, false);
		part.transform.localPosition = localPosition;
		return part.transform;
	}
}
