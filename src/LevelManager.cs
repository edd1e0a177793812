using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Lays the level ahead of the players. The level stands still and the minigame managers move the
// players along z through it: tracks taken from the current world's PoolManager are laid end to
// end from z 0, the ones the players have left behind go back to the pool and new ones are laid
// ahead. trackList[0] is the track the players are on. The LevelManager also places the switch
// track when the score asks for a change of discipline and starts the change when the players
// reach its trigger, lays the tutorial's tracks in the tutorial, and lays the coins and powerups.
public class LevelManager : MonoBehaviour
{
	// A track to lay next, by name and kind (SetTrack). testing keeps laying it.
	public static string forcedTrackName = string.Empty;
	public static Track.trackSpecial forcedTrackSpecial = Track.trackSpecial.NONE;
	public static Track.trackDifficulty forcedTrackDifficulty = Track.trackDifficulty.EASY;
	public static Track.trackContent forcedTrackContent = Track.trackContent.PLAIN;
	// A forced track that was pending when a switch track was forced, laid after it.
	[HideInInspector]
	public string formerForced = string.Empty;
	[HideInInspector]
	public Track.trackSpecial formerRect = Track.trackSpecial.NONE;
	[HideInInspector]
	public Track.trackDifficulty formerDiff = Track.trackDifficulty.EASY;
	[HideInInspector]
	public Track.trackContent formerCont = Track.trackContent.PLAIN;

	[HideInInspector]
	public List<Track> trackList = new List<Track> ();
	// The tracks kept through a change of discipline, from the switch track on.
	[HideInInspector]
	public List<Track> savedTrackList = new List<Track> ();

	[HideInInspector]
	public bool isSwitchTrackPlaced = false;
	[HideInInspector]
	public bool isSwitchingMinigame = false;
	// A switch track is due: it is laid as the next track.
	[HideInInspector]
	public bool placingSwitch = false;
	[HideInInspector]
	public bool isCannonTrackPlaced = false;
	[HideInInspector]
	public int TTracksSpawned = 0;
	// The chance of a T track (cycling) that a game starts with.
	public float TTrackProc = 0.1f;
	// Keeps laying the forced track, to try it out.
	public bool testing = false;
	// Where the next track is laid: the length laid so far.
	[HideInInspector]
	public float trackLength = 0f;
	[HideInInspector]
	public float maxScoreToCheck = 0f;
	// Tracks laid without a powerup of a kind before one of it is sure to spawn (GetRandomPowerupType).
	public int tracksWithoutPowerups = 3;
	[HideInInspector]
	public int curTracksWithoutMagnets = 0;
	[HideInInspector]
	public int curTracksWithoutBoosts = 0;
	[HideInInspector]
	public int curTracksWithoutShields = 0;
	[HideInInspector]
	public int curTracksWithoutCoinsx2 = 0;

	// How many tracks are laid out at a time, the first being the one the players are on.
	public int tracksAhead = 5;
	// Harder tracks are laid from these scores on.
	public float mediumTrackScore = 500f;
	public float hardTrackScore = 1500f;
	// The chance of the cannon track, laid once a game, and how long its launch flies.
	public float cannonTrackProc = 0.05f;
	public float cannonFlightTime = 1.5f;
	// The row of coins laid on a COINS or OBSTACLES track, above the discipline's ground.
	public int coinsPerTrack = 8;
	public float coinHeight = 1f;
	// A living player this close to a coin (from the middle of its body) picks it up.
	public float coinPickupDistance = 1.2f;
	// What a yellow, a blue and a red coin are worth, in the order of GameManager.coinMats.
	public int[] coinValues = new int[] { 1, 2, 5 };

	float currentTTrackProbability = 0f;
	// The leaderboard entries the run is played against.
	object leaderboardUsers;
	// Tutorial tracks of the discipline being laid that are laid already.
	int tutorialTrackIndex = 0;
	// The switch track whose change has been made (or started).
	Track passedSwitch;
	// The cannon track whose cannon has been fired.
	Track firedCannon;
	bool coinsx2 = false;
	Dictionary<Track, List<GameObject>> trackCoins = new Dictionary<Track, List<GameObject>> ();
	Dictionary<Track, Powerup> trackPowerups = new Dictionary<Track, Powerup> ();
	// The colour each coin was laid in (yellow for the others), as an index of coinValues.
	Dictionary<GameObject, int> coinColours = new Dictionary<GameObject, int> ();

	void Update ()
	{
		if (trackList.Count == 0)
			return;

		GameManager gm = GameManager.SharedInstance ();
		float playerZ = gm.currentMinigameManager.players [0].mTransform.position.z;

		// The tracks the players have left go back to the pool, and as many are laid ahead.
		while (trackList.Count > 0 && trackList [0].transform.position.z + trackList [0].length <= playerZ) {
			ReturnTrack (trackList [0]);
			trackList.RemoveAt (0);
			AppendTrack ();
		}

		if (gm.currentGameState == GameManager.gameState.PLAYING) {
			PickUpTrackCoins (gm);
			// Reaching the cannon of a cannon track fires it (a boost flies over it).
			for (int i = 0; i < trackList.Count && i < 2; i++) {
				if (trackList [i].special == Track.trackSpecial.CANNON && trackList [i] != firedCannon && trackList [i].cannon.position.z <= playerZ) {
					firedCannon = trackList [i];
					if (!gm.IsBoostActive && !gm.isBombBoostActive) {
						StartCoroutine (FireCannon ());
					}
				}
			}
		}

		// Enough score since the last change asks for a switch track (not in the tutorial, which
		// places its own, nor in practice).
		if (!gm.isTutorialActive && !gm.practiceMode && !placingSwitch && !isSwitchTrackPlaced && gm.PartialScore >= gm.partialScoreLimitToChangeMinigame) {
			placingSwitch = true;
		}

		// Reaching the trigger of a switch track changes the discipline; in the air (a boost or a
		// bomb) the players hop to the next discipline of the sequence.
		if (!isSwitchingMinigame && gm.currentGameState == GameManager.gameState.PLAYING) {
			for (int i = 0; i < trackList.Count && i < 2; i++) {
				Track track = trackList [i];
				if (track.special == Track.trackSpecial.SWITCH && track != passedSwitch && track.minigameSwitchTrigger && track.minigameSwitchTrigger.position.z <= playerZ) {
					passedSwitch = track;
					if (gm.IsBoostActive || gm.isBombBoostActive) {
						gm.ChangeMinigameSpecial (gm.minigameSequence [(gm.currentMinigameSequenceIndex + 1) % gm.minigameSequence.Count]);
					}
					else {
						gm.MinigameSwitch ();
					}
					break;
				}
			}
		}
	}

	// The cannon launches the players; after the flight the run goes on in the next world the player
	// has (the same one when it has no other).
	IEnumerator FireCannon ()
	{
		GameManager.SharedInstance ().FireCannon ();
		yield return new WaitForSeconds (cannonFlightTime);
		AmbientManager.world current = AmbientManager.Instance.currentWorld;
		AmbientManager.world next = current;
		for (int i = 3; i > 0; i--) {
			if (ShopManager.instance.HasWorld ((AmbientManager.world)(((int)current + i) % 4))) {
				next = (AmbientManager.world)(((int)current + i) % 4);
			}
		}
		ShopManager.instance.ChangeWorld (next, true);
	}

	public void SetTrack (string trackName, Track.trackSpecial special, Track.trackDifficulty difficulty, Track.trackContent content)
	{
		forcedTrackName = trackName;
		forcedTrackSpecial = special;
		forcedTrackDifficulty = difficulty;
		forcedTrackContent = content;
	}

	/// <summary>
	/// Takes the level down: its tracks go back to the pool and the next track is laid at z 0.
	/// Without a full reset the tracks kept in savedTrackList stay out (a change of discipline lays
	/// them again); a full reset returns them too and starts the level's state over.
	/// </summary>
	public void ResetLevel (bool fullReset)
	{
		for (int i = 0; i < trackList.Count; i++) {
			if (fullReset || !savedTrackList.Contains (trackList [i])) {
				ReturnTrack (trackList [i]);
			}
		}
		trackList.Clear ();
		trackLength = 0f;

		if (fullReset) {
			for (int i = 0; i < savedTrackList.Count; i++) {
				if (savedTrackList [i].gameObject.activeSelf) {
					ReturnTrack (savedTrackList [i]);
				}
			}
			savedTrackList.Clear ();
			isSwitchTrackPlaced = false;
			placingSwitch = false;
			passedSwitch = null;
			firedCannon = null;
			tutorialTrackIndex = 0;
			TTracksSpawned = 0;
		}
	}

	/// <summary>
	/// Lays the first tracks from trackLength on, for the current discipline: the forced track first
	/// (the switch track the players are on after a change), then, with keepSavedTracks, the tracks
	/// kept through the change, then new ones up to tracksAhead.
	/// </summary>
	public void TrackSetup (bool keepSavedTracks)
	{
		GameManager gm = GameManager.SharedInstance ();
		gm.currentMinigameSpawning = gm.currentMinigameType;

		List<Track> saved = new List<Track> (savedTrackList);
		savedTrackList.Clear ();
		if (!keepSavedTracks) {
			for (int i = 0; i < saved.Count; i++) {
				ReturnTrack (saved [i]);
			}
			saved.Clear ();
		}

		// A forced switch track takes the place of the kept one.
		if (saved.Count > 0 && saved [0].special == Track.trackSpecial.SWITCH && !string.IsNullOrEmpty (forcedTrackName) && forcedTrackSpecial == Track.trackSpecial.SWITCH) {
			ReturnTrack (saved [0]);
			saved.RemoveAt (0);
		}

		Track forced = TakeForcedTrack ();
		if (forced) {
			PlaceTrack (forced);
		}
		for (int i = 0; i < saved.Count; i++) {
			PlaceTrack (saved [i]);
		}

		// A switch track under the players is the one whose change has just been made.
		if (trackList.Count > 0 && trackList [0].special == Track.trackSpecial.SWITCH) {
			passedSwitch = trackList [0];
			isSwitchTrackPlaced = false;
			placingSwitch = false;
		}

		while (trackList.Count < tracksAhead) {
			int count = trackList.Count;
			AppendTrack ();
			if (trackList.Count == count)
				break;
		}
	}

	public void SetCurrentTTrackProbability (float probability)
	{
		currentTTrackProbability = probability;
	}

	public void SetLeaderboardUsersForCurrentGame (object users)
	{
		leaderboardUsers = users;
	}

	/// <summary>
	/// Gives the coins laid out the look of doubled coins, or back the normal one; coins laid
	/// meanwhile take the same.
	/// </summary>
	public void SwapCoins (bool doubled)
	{
		coinsx2 = doubled;
		foreach (List<GameObject> coins in trackCoins.Values) {
			for (int i = 0; i < coins.Count; i++) {
				coins [i].GetComponent<Renderer> ().sharedMaterial = CoinMaterial (coins [i]);
			}
		}
	}

	/// <summary>
	/// Picks up the coins of the list, still laid out, that the player touches while alive: those
	/// within distance of the middle of its body. Each one adds its colour's worth to the game.
	/// </summary>
	public void PickUpCoins (List<GameObject> coins, PlayerController player, float distance)
	{
		if (!player.isAlive)
			return;
		for (int i = 0; i < coins.Count; i++) {
			if (Touches (player, coins [i], distance)) {
				coins [i].SetActive (false);
				int colour;
				coinColours.TryGetValue (coins [i], out colour);
				GameManager.SharedInstance ().AddCoins (coinValues [colour]);
			}
		}
	}

	// The item is laid out and within distance of the middle of the player's body.
	bool Touches (PlayerController player, GameObject item, float distance)
	{
		return item.activeSelf && Vector3.Distance (item.transform.position, player.mTransform.position + Vector3.up) <= distance;
	}

	// The coins laid on the track, or null when it has none.
	public List<GameObject> CoinsOn (Track track)
	{
		List<GameObject> coins;
		trackCoins.TryGetValue (track, out coins);
		return coins;
	}

	// The coins and the powerup of the tracks the players are on and next that a living player
	// touches. A powerup picked up turns on.
	void PickUpTrackCoins (GameManager gm)
	{
		List<PlayerController> players = gm.currentMinigameManager.players;
		for (int i = 0; i < trackList.Count && i < 2; i++) {
			List<GameObject> coins = CoinsOn (trackList [i]);
			Powerup powerup;
			trackPowerups.TryGetValue (trackList [i], out powerup);
			for (int j = 0; j < players.Count; j++) {
				if (coins != null) {
					PickUpCoins (coins, players [j], coinPickupDistance);
				}
				if (powerup && players [j].isAlive && Touches (players [j], powerup.gameObject, coinPickupDistance)) {
					powerup.gameObject.SetActive (false);
					powerup.Activate ();
				}
			}
		}
	}

	// Lays the next track at the end of the level.
	void AppendTrack ()
	{
		GameManager gm = GameManager.SharedInstance ();
		Track track = TakeForcedTrack ();

		// The tutorial lays its tracks of the discipline in order; when they run out the switch
		// track to the next discipline of the rotation is due.
		if (!track && gm.isTutorialActive && !isSwitchTrackPlaced) {
			track = TakeTutorialTrack (gm.currentMinigameSpawning);
			if (!track) {
				placingSwitch = true;
			}
		}
		if (!track && placingSwitch && !isSwitchTrackPlaced) {
			track = TakeSwitchTrack ();
		}
		// After the switch track, the next discipline's tutorial tracks, unless the rotation is
		// back at its first discipline, where the tutorial ends.
		if (!track && gm.isTutorialActive && gm.currentMinigameSpawning != gm.minigameSequence [0]) {
			track = TakeTutorialTrack (gm.currentMinigameSpawning);
		}
		// The tutorial lays only its own tracks and its switch tracks.
		if (!track && !gm.isTutorialActive) {
			track = TakeRegularTrack ();
		}
		if (track) {
			PlaceTrack (track);
		}
	}

	void PlaceTrack (Track track)
	{
		track.gameObject.SetActive (true);
		track.transform.position = new Vector3 (0f, 0f, trackLength);
		trackLength += track.length;
		trackList.Add (track);
		if (!trackCoins.ContainsKey (track) && track.content != Track.trackContent.PLAIN) {
			LayCoins (track);
			if (track.special == Track.trackSpecial.NONE) {
				LayPowerup (track);
			}
		}
	}

	// Back to the pool, as it was laid: coins returned, obstacles reset and still, tide off.
	void ReturnTrack (Track track)
	{
		List<GameObject> coins;
		if (trackCoins.TryGetValue (track, out coins)) {
			Transform itemsPool = GameManager.SharedInstance ().poolManagerItems.mTransform;
			for (int i = 0; i < coins.Count; i++) {
				coins [i].SetActive (false);
				coins [i].transform.parent = itemsPool;
			}
			trackCoins.Remove (track);
		}
		Powerup powerup;
		if (trackPowerups.TryGetValue (track, out powerup)) {
			powerup.gameObject.SetActive (false);
			powerup.transform.parent = GameManager.SharedInstance ().poolManagerItems.mTransform;
			trackPowerups.Remove (track);
		}
		for (int i = 0; i < track.movingObstacles.Count; i++) {
			track.movingObstacles [i].DisableMovement (true);
		}
		Obstacle[] obstacles = track.GetComponentsInChildren<Obstacle> (true);
		for (int i = 0; i < obstacles.Length; i++) {
			obstacles [i].Reset ();
		}
		for (int i = 0; i < track.tideObjects.Count; i++) {
			track.tideObjects [i].SetTideActive (false);
		}
		track.hasRotated = false;
		track.gameObject.SetActive (false);
	}

	// A row of coins along one lane of the track, each in the colour drawn from the game's chances.
	void LayCoins (Track track)
	{
		GameManager gm = GameManager.SharedInstance ();
		PoolManager items = gm.poolManagerItems;
		MinigameManager minigame = ManagerFor (track.minigame);
		float x = minigame.LaneX ((PlayerController.lane)Random.Range (0, 3));
		float y = minigame.minigameReferenceHeight + coinHeight;

		List<GameObject> laid = new List<GameObject> ();
		for (int i = 0; i < items.coins.Count && laid.Count < coinsPerTrack; i++) {
			GameObject coin = items.coins [i];
			if (coin.activeSelf || coin.transform.parent != items.mTransform)
				continue;
			coin.transform.parent = track.transform;
			coin.transform.localPosition = new Vector3 (x, y, (laid.Count + 1) * track.length / (coinsPerTrack + 1));
			float colour = Random.value;
			coinColours [coin] = colour <= gm.yCoinProc ? 0 : (colour <= gm.yCoinProc + gm.bCoinProc ? 1 : 2);
			coin.GetComponent<Renderer> ().sharedMaterial = CoinMaterial (coin);
			coin.SetActive (true);
			laid.Add (coin);
		}
		trackCoins [track] = laid;
	}

	// A regular track with coins asks GameManager for a powerup once: one of that kind free in the
	// items pool lies half-way along a lane (none for NONE).
	void LayPowerup (Track track)
	{
		PoolManager items = GameManager.SharedInstance ().poolManagerItems;
		Powerup.powerupType type = GameManager.SharedInstance ().GetRandomPowerupType ();
		Powerup powerup = items.powerups.Find (p => p.type == type && p.transform.parent == items.mTransform);
		if (!powerup)
			return;
		MinigameManager minigame = ManagerFor (track.minigame);
		powerup.transform.parent = track.transform;
		powerup.transform.localPosition = new Vector3 (minigame.LaneX ((PlayerController.lane)Random.Range (0, 3)), minigame.minigameReferenceHeight + coinHeight, track.length / 2f);
		powerup.gameObject.SetActive (true);
		trackPowerups [track] = powerup;
	}

	Material CoinMaterial (GameObject coin)
	{
		GameManager gm = GameManager.SharedInstance ();
		return coinsx2 ? gm.poolManagerItems.coinx2Material : gm.coinMats [coinColours [coin]];
	}

	MinigameManager ManagerFor (GameManager.minigameType minigame)
	{
		GameManager gm = GameManager.SharedInstance ();
		switch (minigame) {
			case GameManager.minigameType.MINIGAME02:
				return gm.minigame02Manager;
			case GameManager.minigameType.MINIGAME03:
				return gm.minigame03Manager;
			case GameManager.minigameType.MINIGAME04:
				return gm.minigame04Manager;
			default:
				return gm.minigame01Manager;
		}
	}

	// The forced track, if one is set and free in the pool. It is used up unless testing, and a
	// former forced track becomes the forced one.
	Track TakeForcedTrack ()
	{
		if (string.IsNullOrEmpty (forcedTrackName))
			return null;

		PoolManager pool = GameManager.SharedInstance ().poolManager;
		Track found = FindForced (pool.switchTracks);
		if (!found) {
			found = FindForced (pool.tracks);
		}
		if (!found) {
			found = FindForced (pool.tutorialTracks);
		}
		if (!found)
			return null;

		if (!testing) {
			forcedTrackName = formerForced;
			forcedTrackSpecial = formerRect;
			forcedTrackDifficulty = formerDiff;
			forcedTrackContent = formerCont;
			formerForced = string.Empty;
		}
		return found;
	}

	Track FindForced (List<Track> tracks)
	{
		for (int i = 0; i < tracks.Count; i++) {
			Track track = tracks [i];
			if (!track.gameObject.activeSelf && track.name.Split (new char[]{'('}) [0] == forcedTrackName && track.special == forcedTrackSpecial && track.difficulty == forcedTrackDifficulty && track.content == forcedTrackContent) {
				return track;
			}
		}
		return null;
	}

	// The switch track from the discipline being laid to the next one of the sequence, after which
	// the next one is laid.
	Track TakeSwitchTrack ()
	{
		GameManager gm = GameManager.SharedInstance ();
		GameManager.minigameType next = gm.minigameSequence [(gm.currentMinigameSequenceIndex + 1) % gm.minigameSequence.Count];
		Track track = gm.poolManager.GetRandomSwitchTrack (gm.currentMinigameSpawning, next);
		if (!track || track.gameObject.activeSelf)
			return null;
		isSwitchTrackPlaced = true;
		gm.currentMinigameSpawning = next;
		tutorialTrackIndex = 0;
		return track;
	}

	// The next tutorial track of the discipline, in the pool's sorted order.
	Track TakeTutorialTrack (GameManager.minigameType minigame)
	{
		List<Track> tutorialTracks = GameManager.SharedInstance ().poolManager.tutorialTracks;
		int index = 0;
		for (int i = 0; i < tutorialTracks.Count; i++) {
			if (tutorialTracks [i].minigame != minigame)
				continue;
			if (index == tutorialTrackIndex) {
				if (tutorialTracks [i].gameObject.activeSelf)
					return null;
				tutorialTrackIndex++;
				return tutorialTracks [i];
			}
			index++;
		}
		return null;
	}

	// A free track of the discipline being laid: a PLAIN one to start a level on, otherwise one up
	// to the difficulty of the score, now and then the cannon track (once a game) or, cycling, a
	// T track.
	Track TakeRegularTrack ()
	{
		GameManager gm = GameManager.SharedInstance ();
		GameManager.minigameType minigame = gm.currentMinigameSpawning;
		bool start = trackList.Count == 0;

		Track.trackSpecial special = Track.trackSpecial.NONE;
		if (!start) {
			if (!isCannonTrackPlaced && Random.value < cannonTrackProc) {
				special = Track.trackSpecial.CANNON;
			}
			else if (minigame == GameManager.minigameType.MINIGAME02 && Random.value < currentTTrackProbability) {
				special = Track.trackSpecial.T;
			}
		}

		Track.trackDifficulty difficulty = Track.trackDifficulty.HARD;
		if (gm.singleScore < mediumTrackScore) {
			difficulty = Track.trackDifficulty.EASY;
		}
		else if (gm.singleScore < hardTrackScore) {
			difficulty = Track.trackDifficulty.MEDIUM;
		}

		List<Track> candidates = Candidates (minigame, special, difficulty, start);
		if (candidates.Count == 0) {
			special = Track.trackSpecial.NONE;
			candidates = Candidates (minigame, special, difficulty, start);
		}
		if (candidates.Count == 0) {
			candidates = Candidates (minigame, special, Track.trackDifficulty.HARD, false);
		}
		if (candidates.Count == 0)
			return null;

		Track track = candidates [Random.Range (0, candidates.Count)];
		if (track.special == Track.trackSpecial.T) {
			TTracksSpawned++;
		}
		else if (track.special == Track.trackSpecial.CANNON) {
			isCannonTrackPlaced = true;
		}
		return track;
	}

	List<Track> Candidates (GameManager.minigameType minigame, Track.trackSpecial special, Track.trackDifficulty difficulty, bool plainOnly)
	{
		List<Track> tracks = GameManager.SharedInstance ().poolManager.tracks;
		List<Track> candidates = new List<Track> ();
		for (int i = 0; i < tracks.Count; i++) {
			Track track = tracks [i];
			if (track.minigame == minigame && track.special == special && track.difficulty <= difficulty && !track.gameObject.activeSelf && (!plainOnly || track.content == Track.trackContent.PLAIN)) {
				candidates.Add (track);
			}
		}
		return candidates;
	}
}
