/*
 * Runs one endless-run session that moves between up to four minigame managers, scoring distance,
 * raising speed and switching discipline along the way. Start builds minigameSequence and
 * activates its first manager. While the state is PLAYING, FixedUpdate adds score, raises speed
 * and counts down powerups, and MinigameSwitch, ChangeMinigame and ChangeMinigameSpecial hide one
 * manager and place the next just before a switch track. Powerups are turned on and off through
 * property setters that start and stop their effects, and CheckPowerupDuration ends them. On
 * death, PerformKilling stages the animations and calls GameOver, which starts WaitAndShowRevive
 * and then EndGame; ReviveGame and ThrowBomb stop EndGame. ResetGame and SetGame return the
 * per-game state to its starting values, and other code reaches this object through SharedInstance
 * and the static ResetGameCallback event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
	public const float MIN_HEIGHT_TO_DIE = -20f;
	/// <summary>
	/// Fallback gravity used by StartGame and ChangeMinigameSpecial whenever the active manager's
	/// forcedGravity is 0.
	/// </summary>
	public const float REGULAR_GRAVITY = -40f;

	public delegate void OnGameReset ();
	/// <summary>
	/// Raised directly, with no null check, by ResetGame, ChangeMinigame and ChangeMinigameSpecial,
	/// so those calls expect at least one subscriber to be attached.
	/// </summary>
	public static event OnGameReset ResetGameCallback;

	public enum gameState
	{
		MENU,
		PLAYING,
		HOOK
	}

	/// <summary>
	/// The values 0 to 3 match what SetRandomMinigameSequence draws with Random.Range(0, 4). Casts
	/// such as (SmoothCamera.mode)currentMinigameType pick the camera mode with the same number.
	/// </summary>
	public enum minigameType : int
	{
		MINIGAME01 = 0,
		MINIGAME02 = 1,
		MINIGAME03 = 2,
		MINIGAME04 = 3,

		/// <summary>
		/// RANDOM tells MinigameSwitch and SetRandomMinigameSequence to take the next entry or draw
		/// one. NONE marks FirstMinigameEver as not yet set.
		/// </summary>
		RANDOM = 100,
		NONE = 101
	}

	/// <summary>
	/// FixedUpdate only scores and speeds up in PLAYING. PauseGame, GameOver and death set MENU.
	/// StartGame hides the hook machine when it is called from HOOK.
	/// </summary>
	public gameState currentGameState = gameState.PLAYING;

	public minigameType currentMinigameType = minigameType.MINIGAME01;
	/// <summary>
	/// Stored by ToggleTutorial(true) and restored with a forced ChangeMinigame when the tutorial
	/// is switched off.
	/// </summary>
	private minigameType minigameTypeBeforeTutorial;
	/// <summary>
	/// The discipline that track spawning is aimed at. StartBomb reads it to choose the landing
	/// height when a switch track is close ahead.
	/// </summary>
	public minigameType currentMinigameSpawning = minigameType.MINIGAME01;
	/// <summary>
	/// ResetGame(false) forces a change back to this type when leaving practice mode.
	/// </summary>
	internal minigameType minigameTypeBeforePractice;
	[HideInInspector]
	public MinigameManager currentMinigameManager;

	/// <summary>
	/// Set by Awake, so SharedInstance returns the most recent GameManager to wake.
	/// </summary>
	private	static GameManager _instance;
	private SmoothCamera smoothCamera;
	
	/// <summary>
	/// Changes many paths: speed comes from tutorialManager, partial score and revives are skipped,
	/// and the sequence follows a fixed rotation.
	/// </summary>
	public bool isTutorialActive = false;
	/// <summary>
	/// When set, SetGame calls StartGame directly and the camera skips to the end of its intro
	/// states.
	/// </summary>
	public bool skipIntro = false;

	/// <summary>
	/// Set by IsBoostActive and ReviveGame and cleared by ResetGame, ChangeMinigame (forced) and
	/// FinishPlayerIntermittence.
	/// </summary>
	[SerializeField]
	public bool invincibility = false;
	/// <summary>
	/// While true, the layer 8 and 11 collision ignore stays on, because ResetGame and ReviveGame
	/// only turn it off when this is false.
	/// </summary>
	[SerializeField]
	private bool forcedInvincibility = false;
	public bool practiceMode = false;
	/// <summary>
	/// Set in the last 0.1 s of a boost and during a bomb flight. Many paths clear it when control
	/// should return.
	/// </summary>
	public bool controlBlocked;

	internal int currentMinigameSequenceIndex = 0;
	/// <summary>
	/// The search loops in MinigameSwitch, ChangeMinigame and ChangeMinigameSpecial advance
	/// currentMinigameSequenceIndex until it points at the new type, so they only stop when that
	/// type is in this list.
	/// </summary>
	public List<minigameType> minigameSequence = new List<minigameType>();
	
	public bool autoEnableTutorial = true;

	internal bool hasRevived = false;
	internal bool runAfterResume;
	internal bool swimAfterResume;

	/// <summary>
	/// Set after every non-forced change and cleared by EnableMinigameChange 5 seconds later
	/// through Invoke. Until then MinigameSwitch and non-forced ChangeMinigame return early.
	/// </summary>
	private bool justChangedMinigame = false;
	/// <summary>
	/// Guard against re-entering ChangeMinigameSpecial. It is cleared at the end of that method and
	/// by ResetGame.
	/// </summary>
	private bool isChangingMinigameSpecial = false;
	/// <summary>
	/// Set from currentMinigameType in StartGame. When the rotation comes back to it,
	/// MinigameSwitch counts a COMPLETE_TRIATHLON.
	/// </summary>
	private int initialMinigame;
	/// <summary>
	/// Speed saved before the initial-boost speed is added, and written back to both speeds when
	/// that boost ends.
	/// </summary>
	private float backgroundSpeed;
	
	public float initialGameSpeed = 22f;
	public float maxGameSpeed = 60f;
	/// <summary>
	/// Speed bands for FixedUpdate. With limits {30, 45} and factors {1, 0.5, 0.2}, speed 25 gains
	/// 1 per second, 40 gains 0.5, and 50 gains 0.2 because a speed at or above a limit reads the
	/// next factor. The factor array therefore needs one more entry than the limit array.
	/// </summary>
	public float[] gameSpeedIncrementFactor;
	public float[] gameSpeedIncrementLimit;
	public float trackRotationFactor = 3f;
	/// <summary>
	/// Score per unit of speed per second: at speed 22 and factor 0.25 a run gains 5.5 raw points a
	/// second before boost multipliers.
	/// </summary>
	public float scoreFactor = 0.25f;
	/// <summary>
	/// Applied to the whole singleScore by UpdateScoreMinigameSwitch, not only to the points earned
	/// since the last switch.
	/// </summary>
	public float scoreMultiplier = 1f;
	/// <summary>
	/// Step added by AddScoreMultiplier. From 1 it takes about 100 calls of 0.02 to reach the cap
	/// of 3.
	/// </summary>
	public float multiplierToAdd = 0.02f;
	public float maxScoreMultiplier = 3f;
	/// <summary>
	/// singleScore includes the boost and bomb multipliers from AddScore. realSingleScore holds
	/// only the raw distance and is sent separately to analytics at EndGame.
	/// </summary>
	public float singleScore = 0;
	public float realSingleScore = 0;
	public int singleCoins = 0;
	public Shader shaderCurvedDiffuse;
	public Shader shaderCurvedAlpha;
	public Transform ambient;
	public Obstacle deathObstacle = null;
	[HideInInspector]
	public List<PlayerController> playersToDie = new List<PlayerController>();
	
	/// <summary>
	/// yCoinProc, bCoinProc and rCoinProc are set back to 1, 0 and 0 by ResetGame and then shifted
	/// by CheckCoinProcs as the score passes the coin colour distances.
	/// </summary>
	public float diamondProc = 0.1f;
	public float rewardDiamondProc = 0.5f;
	public float bCoinProc = 0f;
	public float rCoinProc = 0f;
	public float yCoinProc = 1f;
	public List<Material> coinMats = new List<Material> ();
	public List<Mesh> coinGlowMeshes = new List<Mesh> ();
	
	public bool catchedPowerups = false;
	public int maxPowerupLevel = 5;
	public float secondsForPowerupLevel = 2f;
	public float magnetSpawnProc = 0.1f;
	public float boostSpawnProc = 0.05f;
	public float tempShieldSpawnProc = 0.05f;
	public float coinsx2PowerupSpawnProc = 0.05f;
	/// <summary>
	/// Per-game spawn chances read by GetRandomPowerupType. ResetGame copies the base values back
	/// unless ShopManager reports that type as improved. A value of exactly 1 switches that type to
	/// a count of tracks without it.
	/// </summary>
	public float curMagnetSpawnProc;
	public float curBoostSpawnProc;
	public float curTempShieldSpawnProc;
	public float curCoinsx2PowerupSpawnProc;
	public float procToAddAfterMagnet = 0.04f;
	public float curMagnetPower = 5f;
	public Magnet magnet = null;
	public float boostHeight = 5f;
	public float boostSpeed = 30f;
	public CoinPath coinPath = null;
	/// <summary>
	/// Raw score, without the 1.5 multiplier, that a bomb flight must cover before FixedUpdate
	/// tries to stop it.
	/// </summary>
	public float bombDistance = 200f;
	public bool isBombBoostActive = false;
	public float totalDistanceTraveled = 0f;
	/// <summary>
	/// After each switch outside tutorial and practice, the limit becomes this value times
	/// baseGameSpeed, for example 700 × 22 = 15400.
	/// </summary>
	public float partialScoreLimitIncrement = 700f;
	/// <summary>
	/// This starting value is copied in Start and restored by SetGame, so the first switch of each
	/// game uses it.
	/// </summary>
	public float partialScoreLimitToChangeMinigame = 100f;
	public AmbientManager.world lastWorldUnlocked = AmbientManager.world.Barcelona;
	public  bool isChangeWorldActive = true;
	/// <summary>
	/// AddScore counts curDistanceToChangeWorld down, but only for players who own London or Tokyo
	/// and only while isChangeWorldActive is set.
	/// </summary>
	public  float distanceToChangeWorld = 5000f;
	public  int gamesToChangeWorld = 10;
	public float distanceToUnlockLondon = 4800f;
	public float distanceToUnlockTokyo = 1200f;
	public float distanceToUnlockMoscow = 1900f;

	/// <summary>
	/// The x, y and z components are the left, middle and right lane x positions for MINIGAME01,
	/// used by SetWorld and when a boost ends.
	/// </summary>
	public Vector3 MG1LanesX = new Vector3(-2f, 0f, 2f);
	public Vector3 MG4LanesX = new Vector3(-3f, 0f, 3f);
	public Vector2 scenaryLimits = new Vector2(-2.5f, 2.5f);

	public float coinGoodGroup = 0.25f;
	public Vector2 coinBadGroupProc = new Vector2(500, 3501);
	public Vector2 coinGoodGroupProc = new Vector2(3501, 7001);
	
	public float diamondGoodGroup = 0.15f;
	public Vector2 diamondBadGroupProc = new Vector2(1, 3);
	public Vector2 diamondGoodGroupProc = new Vector2(3, 6);
	
	public Vector2 presentGroupProc = new Vector2(0.1f, 0.2f);
	public Vector2 presentBadGroupProc = new Vector2(1, 3);
	public Vector2 presentGoodGroupProc = new Vector2(3, 4);
	
	/// <summary>
	/// When false, or during the tutorial, WaitAndShowRevive skips every revive offer and ends the
	/// game after its wait.
	/// </summary>
	public bool isReviveActive = true;
	public float timeToRevive = 5f;
	/// <summary>
	/// Counted down by FixedUpdate only in MENU while decreaseReviveTime and reviveTimeRunOut are
	/// both set. EndGame(true) waits for it to reach 0.
	/// </summary>
	internal float curTimeToRevive;
	internal bool decreaseReviveTime = true;
	bool reviveTimeRunOut = false;
	/// <summary>
	/// Per-game allowances. ResetGame, StartGame (without countdown) and EndGame copy them into the
	/// current*Left counters.
	/// </summary>
	public int revivesAllowed = 1;
	public int diamondRevivesAllowed = 2;
	public int bombsAllowed = 1;
	
	/// <summary>
	/// PauseGame sets curPauseCount to this plus one, so with 3 ResumeGame shows 3, 2, 1 for half a
	/// second each before play resumes.
	/// </summary>
	public int pauseCount = 3;

	public PoolManager poolManager = null;
	public PoolManager poolManagerItems = null;
	public LevelManager levelManager = null;
	public SettingsManager settingsManager = null;
	public CollectableManager collectableManager = null;
	public TutorialManager tutorialManager = null;
	public Minigame01Manager minigame01Manager;
	public Minigame02Manager minigame02Manager;
	public Minigame03Manager minigame03Manager;
	public Minigame04Manager minigame04Manager;
	public AudioManager audioManager;
	public HookManager hookManager;
	
	/// <summary>
	/// Set from the active manager's forcedGravity when it is non-zero, otherwise from
	/// REGULAR_GRAVITY.
	/// </summary>
	public float gravity = REGULAR_GRAVITY;

	/// <summary>
	/// In MINIGAME01 deaths, players whose local y is below this play the ground death and those
	/// above play the air death.
	/// </summary>
	float playerHeight = 1.5f;
	
	/// <summary>
	/// Progression speed without temporary boosts. curGameSpeed also carries boostSpeed,
	/// initialBoostSpeed or the bomb's 150, which are taken away again when those effects end.
	/// </summary>
	float baseGameSpeed = 22f;
	[SerializeField]
	float curGameSpeed = 22f;

	bool isGravityActive = true;
	
	/// <summary>
	/// Local z of the switch trigger. The new manager is placed at switchPositionZ − 4, and a
	/// forced change uses 0.
	/// </summary>
	float switchPositionZ = -1f;

	[SerializeField]
	internal float initialBoostSpeed = 130f;
	[SerializeField]
	internal bool isInitialBoostActive = false;
	public float curInitialBoostAcumDistance = 0f;
	/// <summary>
	/// Set by LaunchInitialBoost. Below 1000 the boost scores ×2, otherwise ×3, and exactly 500
	/// sets the speed after the boost to 21.6 instead of 26.1.
	/// </summary>
	float initialBoostDistance = 500f;
	
	int magnetLevel = 0;
	
	/// <summary>
	/// Base powerup durations. The real length is duration + (level − 1) × secondsForPowerupLevel:
	/// 10 s at level 3 with 2 s per level lasts 14 s.
	/// </summary>
	[SerializeField]
	internal float magnetDuration = 10f;
	float magnetPower = 5f;
	int boostLevel = 0;
	[SerializeField]
	internal float boostDuration = 10f;
	int shieldLevel = 0;
	[SerializeField]
	internal float shieldDuration = 10f;
	int coinsx2Level = 0;
	[SerializeField]
	internal float coinsx2Duration = 10f;

	/// <summary>
	/// At 0 CheckCoinProcs and SetCoinColorDistances return at once. Levels 1 to 5 set the score
	/// thresholds in bCoinDistance and rCoinDistance.
	/// </summary>
	int coinColorLevel = 0;
	float bCoinDistance = 0;
	float rCoinDistance = 0;

	/// <summary>
	/// Backing fields for IsMagnetActive, IsBoostActive and the shield and coin properties. Their
	/// setters run the side effects, and writing a field directly skips them.
	/// </summary>
	[SerializeField]
	bool isMagnetActive = false;
	[SerializeField]
	bool isBoostActive = false;
	/// <summary>
	/// True until StopWarmUp runs its intro once. ResetGame(false) sets it again when returning to
	/// the menu.
	/// </summary>
	internal bool warmUp = true;
	[SerializeField]
	bool isFullShieldActive = false;
	[SerializeField]
	bool isTemporaryShieldActive = false;
	[SerializeField]
	bool isCoinsx2PowerupActive = false;
	
	/// <summary>
	/// Ownership flags. hasLondon and hasTokyo allow the world-change countdown, hasMidas doubles
	/// coins, and hasMedallion gives one free revive per game.
	/// </summary>
	bool hasBarcelona = true;
	bool hasLondon = false;
	bool hasTokyo = false;
	bool hasMoscow = false;
	bool hasMidas = false;
	bool hasMedallion = false;
	bool hasPractice = false;
	bool hasNoAds = false;
	bool hasUnlockWorlds = false;
	/// <summary>
	/// ResetGame and ReviveGame copy this into isFullShieldActive whenever a full shield was
	/// active, so it only stays on for owners.
	/// </summary>
	bool hasFullShield = false;
	internal bool isChangingWorld = false;
	
	internal bool isTrampolineBoostActive = false;
	/// <summary>
	/// Raw score covered during the current bomb flight. StartBomb zeroes it and FixedUpdate may
	/// push it back 25 at a time.
	/// </summary>
	float curBombAcumDistance = 0f;

	float boostAcumTime = 0f;
	float tempShieldAcumTime = 0f;
	float coinsx2PowerupAcumTime = 0f;
	
	/// <summary>
	/// Best overall score plus separate practice bests per discipline. EndGame updates only the one
	/// that matches the mode.
	/// </summary>
	float maxScore = 0f;
	float maxScoreMG1 = 0f;
	float maxScoreMG2 = 0f;
	float maxScoreMG4 = 0f;
	int totalCoins = 0;
	/// <summary>
	/// Cleared by ResetGame. AddCoins shows the 30-coin feedback only at exactly 30.
	/// </summary>
	internal int coinsInARow = 0;
	int totalHookCoins = 0;
	int totalDiamonds = 0;
	internal bool diamondRewarded = false;
	internal int cosmeticHookPrizesEver = 0;
	
	/// <summary>
	/// Score counted toward the next discipline change. MinigameSwitch clears it, and
	/// AddPartialScore is its only writer here apart from the PartialScore setter.
	/// </summary>
	float partialScore = 0f;
	/// <summary>
	/// Captured in Start before anything changes partialScoreLimitToChangeMinigame.
	/// </summary>
	float initPartialScoreLimitToChangeMinigame;

	/// <summary>
	/// Remaining distance and games before a world change. EndGame takes one from the game count on
	/// every finished game.
	/// </summary>
	internal float curDistanceToChangeWorld;
	internal int curGamesToChangeWorld;
	
	int closeCalls = 0;
	internal Obstacle.obstacleName closeCallObstacle;
	/// <summary>
	/// Lets AddCoins start only one IncreaseCoinPitch per frame. The coroutine clears it at the end
	/// of that frame.
	/// </summary>
	bool coinPickedThisFrame = false;
	internal bool newRecordUIShown = false;
	internal bool magnetIntermittence = false;
	bool tempShieldIntermittence = false;
	
	internal int totalGamesPlayed;
	internal float totalTimePlayed = 0f;
	internal float totalTimePlayedMG01 = 0f;
	internal float totalTimePlayedMG02 = 0f;
	internal float totalTimePlayedMG04 = 0f;
	
	/// <summary>
	/// Reset to 0 per game. It drops by one when a picked-up boost ends, but not when the initial
	/// or bomb boost ends.
	/// </summary>
	internal int boostsSpawned = 0;

	/// <summary>
	/// True while SpeedUp runs, which keeps FixedUpdate's normal speed increase from competing with
	/// it.
	/// </summary>
	bool speedUpAfterWorldChange;
	internal bool checkTouchWarmup = false;

	internal bool isPaused;
	/// <summary>
	/// Set by PauseGame and counted down by ResumeGame. ResetGame sets it to 1.
	/// </summary>
	int curPauseCount;
	/// <summary>
	/// Makes WaitAndShowRevive run at most once per death. It is cleared by ResetGame, ReviveGame,
	/// ThrowBomb and StopBomb.
	/// </summary>
	[SerializeField]
	private bool waitingForRevive;

	internal int currentRevivesLeft;
	internal int currentDiamondRevivesLeft;
	internal int currentBombsLeft;

	/// <summary>
	/// Speed before a trampoline jump, restored by OnTrampolineExit and GameOver.
	/// </summary>
	float gameSpeedBeforeBoost;

	/// <summary>
	/// When UnloadHook sees 4, it shows the app rater and sets -1, which AppRaterShowed reports as
	/// already shown.
	/// </summary>
	internal int hookPrizeCount = 0;

	Trampoline lastTrampoline;

	/// <summary>
	/// Each player's moveDirection saved by PauseGame in player order and read back by index in
	/// ResumeGame. It must be filled before ResumeGame runs.
	/// </summary>
	List<Vector3> moves = new List<Vector3> ();

	GameObject hookScene;

	/// <summary>
	/// These flags are private and only ever set to true, so each achievement below is sent at most
	/// once while this instance lives.
	/// </summary>
	bool ach1Given = false;
	bool ach2Given = false;
	bool ach3Given = false;
	bool ach4Given = false;
	bool ach5Given = false;
	bool ach6Given = false;
	bool ach7Given = false;
	bool ach8Given = false;
	bool ach9Given =false;
	bool ach10Given = false;
	
	/// <summary>
	/// Unity runs Awake before any Start, so SharedInstance is already valid by the time Start
	/// calls it.
	/// </summary>
	void Awake ()
	{
		_instance = this;
	}
	
	public static GameManager SharedInstance ()
	{
		return _instance;
	}
	
	void Start ()
	{
		// Reseeds Unity's random generator with a value from 0 to 999 drawn from its current
		// state.
		Random.seed = Random.Range (0, 1000);

		// Keeps the device screen from dimming during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// The phase is forced to NONE whether or not the tutorial was reset first.
		if (isTutorialActive) {
			tutorialManager.ResetTutorial ();
		}
		tutorialManager.currentTutorialPhase = TutorialManager.phase.NONE;

		// Saved here so SetGame can restore the starting limit for each game.
		initPartialScoreLimitToChangeMinigame = partialScoreLimitToChangeMinigame;
		smoothCamera = Camera.main.GetComponent<SmoothCamera> ();
		smoothCamera.mTransform = smoothCamera.transform;

		// Builds a sequence only when the inspector left it empty. A first-ever player always
		// starts with MINIGAME01, and others start with their current type.
		if (minigameSequence.Count < 1) {
			if (FirstMinigameEver == minigameType.NONE) {
				SetRandomMinigameSequence (minigameType.MINIGAME01, minigameType.RANDOM);
			}
			else {
				SetRandomMinigameSequence (currentMinigameType, minigameType.RANDOM);
			}
		}

		minigameTypeBeforePractice = currentMinigameType;
		minigameTypeBeforeTutorial = currentMinigameType;

		// Only the first discipline's manager is turned on. MINIGAME03 has no case here.
		switch (minigameSequence [0])
		{
		case minigameType.MINIGAME01:
			minigame01Manager.gameObject.SetActive(true);
			currentMinigameManager = minigame01Manager;
			SharedInstance().collectableManager.AddValue (CollectableManager.statType.MINIGAME01_PLAYED, 1);
			break;
		case minigameType.MINIGAME02:
			minigame02Manager.gameObject.SetActive(true);
			currentMinigameManager = minigame02Manager;
			SharedInstance().collectableManager.AddValue (CollectableManager.statType.MINIGAME02_PLAYED, 1);
			break;
		// Swimming starts with the sea turned off.
		case minigameType.MINIGAME04:
			minigame04Manager.gameObject.SetActive(true);
			currentMinigameManager = minigame04Manager;
			AmbientManager.Instance.ToggleSea (false);
			SharedInstance().collectableManager.AddValue (CollectableManager.statType.MINIGAME04_PLAYED, 1);
			break;
		}

		// Both the played and the spawning type start at the first entry so tracks match the
		// active manager.
		currentMinigameType = minigameSequence [0];
		currentMinigameSpawning = minigameSequence [0];
		ambient.parent = currentMinigameManager.mTransform;
		curGameSpeed = initialGameSpeed;
		baseGameSpeed = initialGameSpeed;
		
		// Fills the coin pool before any track can ask for coins.
		poolManagerItems.SpawnCoins (poolManagerItems.coinInstances);
		
		// The pool is looked up by tag, and SetGame and the main menu only run when it is found.
		GameObject poolManagerGO = GameObject.FindGameObjectWithTag ("PoolManager");
		if (poolManagerGO)
		{
			poolManager = poolManagerGO.GetComponent<PoolManager>();
			poolManager.SortTutorialTracks ();
			SetGame (true);
			UIManager.instance.ShowMain ();
		}

		// Falls back to the pool's skybox when none is set yet.
		if (!AmbientManager.Instance.currentSkybox && poolManager)
			AmbientManager.Instance.currentSkybox = poolManager.skybox;

		if (AmbientManager.Instance.currentSkybox) {
			AmbientManager.Instance.currentSkybox.parent = AmbientManager.Instance.transform;
			switch (AmbientManager.Instance.currentWorld)
			{
			case AmbientManager.world.Barcelona:
			case AmbientManager.world.Default:
			default:
				// z −70 is the menu position. StopWarmUp later moves it to 42 when play begins.
				AmbientManager.Instance.currentSkybox.localPosition = new Vector3 (0f, -16f, -70f);
				AmbientManager.Instance.seaAnimator = poolManager.sea;
				AmbientManager.Instance.seaAnimator.transform.parent = AmbientManager.Instance.transform;
				AmbientManager.Instance.seaAnimator.transform.localPosition = new Vector3 (-125f, -4.5f, 142f);
				AmbientManager.Instance.seaWavesMoving = poolManager.sea.GetComponent<SeaParticleManager>().seaParticlesMoving;
				AmbientManager.Instance.seaWavesQuiet = poolManager.sea.GetComponent<SeaParticleManager>().seaParticlesQuiet;
				AmbientManager.SetEnabled(false);
				break;
			case AmbientManager.world.London:
				AmbientManager.Instance.currentSkybox.localPosition = new Vector3 (0f, -19f, -70f);
				break;
			case AmbientManager.world.Tokyo:
				AmbientManager.Instance.currentSkybox.localPosition = new Vector3 (0f, -16f, -70f);
				break;
			case AmbientManager.world.Moscow:
				AmbientManager.Instance.currentSkybox.localPosition = new Vector3 (0f, -16f, -70f);
				break;
			}
		}
	}

	void FixedUpdate ()
	{
		// Counts every physics step in every state, unlike the per-discipline timers below.
		totalTimePlayed += Time.fixedDeltaTime;

		if (currentGameState == gameState.PLAYING) {
			// During a bomb flight only score is added. Speed progression, powerup timers and coin
			// colours are paused.
			if (isBombBoostActive) {
				AddScore (scoreFactor * CurGameSpeed * Time.deltaTime, true);
				// The bomb flight ends once it has covered bombDistance of raw score. If the
				// player is still above a SWITCH or T track, the stop is pushed back 25 units each
				// step so the landing does not happen on a junction.
				if (curBombAcumDistance >= bombDistance) {
					bool stopBomb = true;
					RaycastHit hit;
					// 1 << 9 selects layer 9 only. The ray starts 25 units above the first player
					// and reaches 100 down, so it still finds the track while the player is
					// raised.
					LayerMask trackMask = 1 << 9;
					if (Physics.Raycast (currentMinigameManager.players [0].mTransform.position + Vector3.up * 25f, Vector3.down, out hit, 100f, trackMask) && hit.transform && hit.transform.CompareTag ("Track")) {
						Track hitTrack = hit.transform.GetComponent<Track> ();
						if (hitTrack.special == Track.trackSpecial.SWITCH || hitTrack.special == Track.trackSpecial.T) {
							curBombAcumDistance -= 25f;
							stopBomb = false;
						}
					}
					if (stopBomb) {
						StopBomb ();
					}
				}
			}
			else {
				// Per-discipline play time, later sent with the death report.
				switch (currentMinigameType) {
					case minigameType.MINIGAME01:
						totalTimePlayedMG01 += Time.fixedDeltaTime;
						break;
					case minigameType.MINIGAME02:
						totalTimePlayedMG02 += Time.fixedDeltaTime;
						break;
					case minigameType.MINIGAME04:
						totalTimePlayedMG04 += Time.fixedDeltaTime;
						break;
				}

				// Ending is pushed back 50 units at a time while the front or next track is a
				// switch, so the boost never ends over a junction.
				if (isInitialBoostActive && curInitialBoostAcumDistance >= initialBoostDistance) {
					bool endBoost = true;
					if (levelManager.trackList [0].special == Track.trackSpecial.SWITCH || levelManager.trackList [1].special == Track.trackSpecial.SWITCH) {
						curInitialBoostAcumDistance -= 50f;
						endBoost = false;
					}
					if (endBoost) {
						IsBoostActive = false;
						currentMinigameManager.initialBoost.EndEffect ();
						isInitialBoostActive = false;
						// Exactly 500 is the short boost, which resets speed to 21.6. Every other
						// distance resets it to 26.1.
						if (initialBoostDistance == 500f) {
							baseGameSpeed = 21.6f;
							curGameSpeed = 21.6f;
						}
						else {
							baseGameSpeed = 26.1f;
							curGameSpeed = 26.1f;
						}
						// Removing the handler before adding it keeps exactly one subscription
						// however often this runs.
						IntermittentEffect.OnStartIntermittence -= BeginIntermittence;
						IntermittentEffect.OnStartIntermittence += BeginIntermittence;
						IntermittentEffect.OnEndIntermittence -= FinishIntermittence;
						IntermittentEffect.OnEndIntermittence += FinishIntermittence;
						// Tells the players to start flashing. DontRequireReceiver avoids errors
						// when a player has no handler.
						switch (currentMinigameType) {
							case minigameType.MINIGAME01:
								for (int i = 0; i < minigame01Manager.players.Count; i++)
									minigame01Manager.players [i].SendMessage ("BeginIntermittence", SendMessageOptions.DontRequireReceiver);
								break;
							case minigameType.MINIGAME02:
								minigame02Manager.players [0].SendMessage ("BeginIntermittence", SendMessageOptions.DontRequireReceiver);
								break;
							case minigameType.MINIGAME04:
								minigame04Manager.players [0].SendMessage ("BeginIntermittence", SendMessageOptions.DontRequireReceiver);
								break;
						}
					}
				}

				// Score only accrues while the manager reports that it is moving.
				if (currentMinigameManager.move) {
					AddScore (scoreFactor * CurGameSpeed * Time.deltaTime, true);
				}

				// Speed increases only outside the tutorial, outside boosts and the world-change
				// speed-up, and below maxGameSpeed.
				if (!isTutorialActive && !isBoostActive && !speedUpAfterWorldChange && curGameSpeed < maxGameSpeed) {
					float increment = 0f;
					for (int i = 0; i < gameSpeedIncrementLimit.Length; i++) {
						if (i == 0) {
							if (curGameSpeed <= gameSpeedIncrementLimit [i]) {
								increment = gameSpeedIncrementFactor [i];
								break;
							}
						}
						else {
							if (curGameSpeed > gameSpeedIncrementLimit [i - 1] && curGameSpeed <= gameSpeedIncrementLimit [i]) {
								increment = gameSpeedIncrementFactor [i];
								break;
							}
							if (curGameSpeed >= gameSpeedIncrementLimit [i]) {
								increment = gameSpeedIncrementFactor [i + 1];
							}
						}
					}
					// Both speeds rise together, so a boost added on top of curGameSpeed keeps its
					// size and is subtracted cleanly later.
					curGameSpeed += increment * Time.deltaTime;
					baseGameSpeed += increment * Time.deltaTime;
				}

				// Powerup timers and coin colour drift advance only in normal play, not during a
				// bomb flight.
				CheckPowerupDuration ();
				CheckCoinProcs ();
			}
		}
		else if (currentGameState == gameState.MENU && decreaseReviveTime && reviveTimeRunOut) {
			curTimeToRevive -= Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Adds a raw distance to every score counter, applying the boost and bomb multipliers. Both
	/// FixedUpdate branches call it on every physics step.
	/// </summary>
	public void AddScore (float scoreToAdd, bool addToPartial = true)
	{
		// The world-change countdown needs London or Tokyo owned. It stops at 0 or below and
		// ignores multipliers.
		if (SharedInstance().hasLondon || SharedInstance().hasTokyo) {
			if (curDistanceToChangeWorld > 0 && isChangeWorldActive) {
				curDistanceToChangeWorld -= scoreToAdd;
			}
		}

		// With the initial boost shorter than 1000 and no bomb, 10 raw points add 20 to
		// singleScore and 20 to the boost distance. With the bomb alone they add 15 to singleScore
		// and 10 to curBombAcumDistance.
		float tempMult = 1f;

		// The boost distance uses the multiplier before the bomb's 0.5 is added, so the two
		// counters do not affect each other.
		if (isInitialBoostActive) {
			if (initialBoostDistance < 1000f) {
				tempMult += 1f;
			}
			else {
				tempMult += 2f;
			}
			curInitialBoostAcumDistance += scoreToAdd * tempMult;
		}
		if (isBombBoostActive) {
			tempMult += .5f;
			curBombAcumDistance += scoreToAdd;
		}

		// realSingleScore always takes the raw value, which gives analytics a distance free of
		// boosts.
		singleScore += scoreToAdd * tempMult;
		realSingleScore += scoreToAdd;

		// Partial score is skipped during the tutorial and practice, while a switch track is
		// already placed, and when the caller asks. The multiplier is counted only while
		// isBoostActive is set.
		if (!isTutorialActive && !levelManager.isSwitchTrackPlaced && addToPartial && !practiceMode) {
			AddPartialScore (scoreToAdd * (isBoostActive ? tempMult : 1f));
		}

		// Lifetime distance and the SCORE stat include the multiplier.
		totalDistanceTraveled += scoreToAdd * tempMult;

		if (collectableManager) {
			collectableManager.AddValue (CollectableManager.statType.SCORE, scoreToAdd * tempMult);
		}
		// The record banner shows once per game, and only when a previous best above 0 exists, so
		// a first-ever game never shows it.
		if (!practiceMode) {
			if (singleScore > maxScore && !newRecordUIShown && maxScore > 0) {
				UIManager.ShowFeedback (UIManager.PositiveFeedbackType.newRecord);
				newRecordUIShown = true;
			}
		}
		else {
			// Practice compares against the best for the current discipline. MINIGAME03 has no
			// best and no banner.
			switch (currentMinigameType) {
				case minigameType.MINIGAME01:
					if (singleScore > maxScoreMG1 && !newRecordUIShown && maxScoreMG1 > 0) {
						UIManager.ShowFeedback (UIManager.PositiveFeedbackType.newRecord);
						newRecordUIShown = true;
					}
					break;
				case minigameType.MINIGAME02:
					if (singleScore > maxScoreMG2 && !newRecordUIShown && maxScoreMG2 > 0) {
						UIManager.ShowFeedback (UIManager.PositiveFeedbackType.newRecord);
						newRecordUIShown = true;
					}
					break;
				case minigameType.MINIGAME04:
					if (singleScore > maxScoreMG4 && !newRecordUIShown && maxScoreMG4 > 0) {
						UIManager.ShowFeedback (UIManager.PositiveFeedbackType.newRecord);
						newRecordUIShown = true;
					}
					break;
			}
		}

		// The score label is only refreshed when FPSHelper allows an update this frame.
		if (FPSHelper.UpdateAllowed(FPSHelper.ControlFunction.scoreUpdater))
			UIManager.UpdateScore (singleScore);

		// Checked on every call, but each flag makes its achievement fire only once.
		if (singleScore >= 1000 && !ach1Given) {
			GameSocialManager.CompleteAchievement("ACHIEVEMENT_ID_01", true);
			ach1Given = true;
		}
		if (singleScore >= 5000 && !ach2Given) {
			GameSocialManager.CompleteAchievement("ACHIEVEMENT_ID_02", true);
			ach2Given = true;
		}
		if (singleScore >= 10000 && !ach3Given) {
			GameSocialManager.CompleteAchievement("ACHIEVEMENT_ID_03", true);
			ach3Given = true;
		}
		if (singleScore >= 50000 && !ach4Given) {
			GameSocialManager.CompleteAchievement("ACHIEVEMENT_ID_04", true);
			ach4Given = true;
		}
		if (singleScore >= 100000 && !ach5Given) {
			GameSocialManager.CompleteAchievement("ACHIEVEMENT_ID_05", true);
			ach5Given = true;
		}
	}

	/// <summary>
	/// Each of Midas, the coins ×2 item and the coins ×2 powerup doubles the value, so one coin
	/// with all three counts as 8.
	/// </summary>
	public void AddCoins (int coinValue, bool addToStats = true)
	{
		if (hasMidas) {
			coinValue *= 2;
		}

		if (isCoinsx2Active) {
			coinValue *= 2;
		}

		if (isCoinsx2PowerupActive) {
			coinValue *= 2;
		}

		// Run and lifetime totals both take the multiplied value.
		singleCoins += coinValue;
		totalCoins += coinValue;

		if (collectableManager && addToStats) {
			collectableManager.AddValue (CollectableManager.statType.COINS_PICKED, coinValue);
		}

		UIManager.UpdateCoins (singleCoins);
		
		// A zero value still updates totals and UI but returns before the streak, sound and
		// achievements.
		if (coinValue == 0)
			return;
		
		// The streak counts pickups, not coin value.
		coinsInARow ++;
		if (coinsInARow == 30) {
			UIManager.ShowFeedback (UIManager.PositiveFeedbackType.pick30Coins);
		}
		
		// Several coins in one frame start only one pitch coroutine.
		if (!coinPickedThisFrame) {
			coinPickedThisFrame = true;
			StartCoroutine ("IncreaseCoinPitch");
		}
		
		// Each pickup restarts the AudioManager coin pitch timer.
		AudioManager.Instance.AcumCoinPitchTime = 0f;

		// Coin achievements use this run's multiplied coins.
		if (singleCoins >= 500 && !ach6Given) {
			GameSocialManager.CompleteAchievement("ACHIEVEMENT_ID_06", true);
			ach6Given = true;
		}
		if (singleCoins >= 1000 && !ach7Given) {
			GameSocialManager.CompleteAchievement("ACHIEVEMENT_ID_07", true);
			ach7Given = true;
		}
		if (singleCoins >= 1500 && !ach8Given) {
			GameSocialManager.CompleteAchievement("ACHIEVEMENT_ID_08", true);
			ach8Given = true;
		}
		if (singleCoins >= 3000 && !ach9Given) {
			GameSocialManager.CompleteAchievement("ACHIEVEMENT_ID_09", true);
			ach9Given = true;
		}
		if (singleCoins >= 5000 && !ach10Given) {
			GameSocialManager.CompleteAchievement("ACHIEVEMENT_ID_10", true);
			ach10Given = true;
		}
	}
	
	private void AddPartialScore (float scoreToAdd)
	{
		partialScore += scoreToAdd;
	}
	
	/// <summary>
	/// Multiplies the whole current score: 1000 with multiplier 1.2 becomes 1200, adds 200 to
	/// distance travelled and sets the SCORE stat to 1200. Each call compounds on the result of the
	/// last.
	/// </summary>
	public void UpdateScoreMinigameSwitch ()
	{
		if (!isTutorialActive) {
			float oldScore = singleScore;
			// Skipped entirely in the tutorial.
			singleScore = singleScore * scoreMultiplier;
			float newScoreToAdd = singleScore - oldScore;
			totalDistanceTraveled += newScoreToAdd;
			if (collectableManager) {
				collectableManager.SetValue (CollectableManager.statType.SCORE, singleScore);
			}
		}
	}
	
	/// <summary>
	/// Store credits go to the lifetime total and are saved at once. The run's singleCoins is
	/// unchanged.
	/// </summary>
	public void AddCoinsStore (int coins)
	{
		totalCoins += coins;
		SettingsManager.SaveGameStats (true);
	}
	
	public void AddDiamondsStore (int diamonds) {
		totalDiamonds += diamonds;
		SettingsManager.SaveGameStats (true);
	}
	
	public void SetScoreMultiplier (float newMultiplier)
	{
		scoreMultiplier = newMultiplier;
		SettingsManager.SaveGameStats (true);
	}
	
	/// <summary>
	/// Grows by multiplierToAdd, is clamped to maxScoreMultiplier and is saved after every call.
	/// </summary>
	public void AddScoreMultiplier ()
	{
		scoreMultiplier += multiplierToAdd;
		if (scoreMultiplier >= maxScoreMultiplier) {
		    scoreMultiplier = maxScoreMultiplier;
		}
		SettingsManager.SaveGameStats (true);
	}
	
	/// <summary>
	/// Moves to the next discipline: either the next sequence entry for RANDOM or the given type.
	/// It then resets the partial score and, outside the tutorial, sets a new partial limit.
	/// </summary>
	public void MinigameSwitch (minigameType type = minigameType.RANDOM)
	{
		// Ignored during the 5 s after a change.
		if (justChangedMinigame)
			return;

		levelManager.isSwitchingMinigame = true;

		// Advances first so that RANDOM reads the next entry. ChangeMinigame then walks the index
		// on to the entry of the type it switched to.
		currentMinigameSequenceIndex++;
		if (currentMinigameSequenceIndex >= minigameSequence.Count) {
			currentMinigameSequenceIndex = 0;
		}

		// The partial score restarts for the next stage even if ChangeMinigame returns early.
		partialScore = 0;

		if (type == minigameType.RANDOM) {
		    ChangeMinigame (minigameSequence [currentMinigameSequenceIndex], false);
		}
		else {
		    ChangeMinigame (type, false);

		    // Advances until the index lands on the requested type again. With the type in the
		    // list once, this goes a full circle and ends where ChangeMinigame left it.
		    do {
			    SharedInstance().currentMinigameSequenceIndex++;
			    if (SharedInstance().currentMinigameSequenceIndex >= SharedInstance().minigameSequence.Count) {
			        SharedInstance().currentMinigameSequenceIndex = 0;
			    }
		    }
		    while (SharedInstance().minigameSequence[SharedInstance().currentMinigameSequenceIndex] != type);
		}

		// The triathlon counts as complete when the rotation returns to the discipline the game
		// started with.
		if ((int)currentMinigameType == initialMinigame) {
			SharedInstance().collectableManager.AddValue (CollectableManager.statType.COMPLETE_TRIATHLON, 1);
		}

		// Example: at base speed 22 the next limit is 700 × 22 = 15400.
		if (!practiceMode && !isTutorialActive) {
		    partialScoreLimitToChangeMinigame = partialScoreLimitIncrement * baseGameSpeed;
		}

		// The tutorial ends when its rotation comes back to the first discipline.
		if (isTutorialActive) {
			levelManager.isSwitchTrackPlaced = false;
		    if (currentMinigameType == minigameSequence[0]) {
				tutorialManager.EndTutorial ();
		    }
		}

		// A tutorial request drops curGameSpeed back to baseGameSpeed, removing any boost surplus.
		if (tutorialManager.nextChangeGameReduceSpeed) {
			curGameSpeed = baseGameSpeed;
			tutorialManager.nextChangeGameReduceSpeed = false;
		}
	}
	
	/// <summary>
	/// Swaps the active manager to the given type. forcedChange, used for resets, practice and
	/// tutorial exits, skips the 5 s lock and the switch track and places the manager at z 0. reset
	/// also rebuilds the level.
	/// </summary>
	public void ChangeMinigame (minigameType minigameType, bool reset, bool forcedChange = false)
	{
		// A forced change ignores the 5 s lock, but no call changes to the type already active.
		if (!forcedChange && justChangedMinigame)
			return;

		if (currentMinigameType == minigameType)
			return;
		
	    if (!forcedChange) {
			// Reads the local z of the switch trigger on the front track (the next one when the front
			// is no switch), so the new minigame can be placed just before it (switchPositionZ - 4 below).
			if (levelManager.trackList.Count > 0 && levelManager.trackList[0] != null && levelManager.trackList[0].special == Track.trackSpecial.SWITCH) {
				if (levelManager.trackList[0].minigameSwitchTrigger) {
				    switchPositionZ = levelManager.trackList[0].minigameSwitchTrigger.localPosition.z;
				}
			}
			else if (levelManager.trackList.Count > 1 && levelManager.trackList[1] != null && levelManager.trackList[1].minigameSwitchTrigger) {
				switchPositionZ = levelManager.trackList[1].minigameSwitchTrigger.localPosition.z;
			}
	    }
	    else {
			// A forced change has no switch trigger to line up with.
			switchPositionZ = 0;
	    }
		
		// Kept for choosing the switch track between the two types and for the analytics name.
		minigameType minigameTypeBeforeSwitch = currentMinigameType;

		// Coroutines on the old manager and on this object stop before subscribers reset
		// themselves.
		currentMinigameManager.StopAllCoroutines ();
		base.StopAllCoroutines ();
		ResetGameCallback ();
		
		// The coin path no longer follows a track from the old layout.
		coinPath.trackUnderPivot = null;

		// Deactivated before the reference changes so the old manager is the one hidden.
		currentMinigameManager.gameObject.SetActive (false);

		if (reset) {
			levelManager.ResetLevel (true);
		}

		if (!isTutorialActive) {
			levelManager.isSwitchTrackPlaced = false;
		}

		// Ending a boost here runs the setter while currentMinigameManager still points to the old
		// manager, so its lane and animation cleanup applies to the players being hidden.
		if (isBoostActive) {
			IsBoostActive = false;
		}
		
		// Stops running and diving sounds for the players being hidden.
		for (int i = 0; i < currentMinigameManager.players.Count; i++)
		{
			if(currentMinigameManager.players[i] != null){
				currentMinigameManager.players[i].audioPlayer.CancelRun();
				currentMinigameManager.players[i].audioPlayer.CancelCrouchDive();
			}
		}
		
		// Saves every track from the first SWITCH onward: [A, SWITCH, B, C] saves SWITCH, B and C
		// and drops A.
		if (!forcedChange) {
			bool spawnTracks = false;

			for (int i = 0; i < levelManager.trackList.Count; i++) {
				if (levelManager.trackList[i] != null) {
					if (spawnTracks && levelManager.trackList[i].special != Track.trackSpecial.SWITCH) {
						levelManager.savedTrackList.Add(levelManager.trackList[i]);
					}
					else if (levelManager.trackList[i].special == Track.trackSpecial.SWITCH) {
						levelManager.savedTrackList.Add (levelManager.trackList[i]);
						spawnTracks = true;
					}
				}
			}
			// Copies the forced-track settings into the former* fields when a name is set.
			if (!string.IsNullOrEmpty(LevelManager.forcedTrackName)) {
				levelManager.formerForced = LevelManager.forcedTrackName;
				levelManager.formerRect = LevelManager.forcedTrackSpecial;
				levelManager.formerDiff = LevelManager.forcedTrackDifficulty;
				levelManager.formerCont = LevelManager.forcedTrackContent;
			}
		}
		
		// MINIGAME03 gets no played stat.
		switch (minigameType) {
			case minigameType.MINIGAME01:
				currentMinigameManager = minigame01Manager;
				SharedInstance().collectableManager.AddValue (CollectableManager.statType.MINIGAME01_PLAYED, 1);
				break;
			case minigameType.MINIGAME02:
				currentMinigameManager = minigame02Manager;
				SharedInstance().collectableManager.AddValue (CollectableManager.statType.MINIGAME02_PLAYED, 1);
				break;
			case minigameType.MINIGAME03:
				currentMinigameManager = minigame03Manager;
				break;
			case minigameType.MINIGAME04:
				currentMinigameManager = minigame04Manager;
				SharedInstance().collectableManager.AddValue (CollectableManager.statType.MINIGAME04_PLAYED, 1);
				break;
		}
		
		currentMinigameType = minigameType;
		// In Barcelona the sea is hidden only for swimming.
		if (AmbientManager.Instance.currentWorld == AmbientManager.world.Barcelona) {
			if (currentMinigameType == minigameType.MINIGAME04) {
				AmbientManager.Instance.ToggleSea (false);
			}
			else {
				AmbientManager.Instance.ToggleSea (true);
			}
		}

		// Outside the tutorial the spawning type follows, and the index walks to the new type's
		// entry.
		if (!isTutorialActive) {
			currentMinigameSpawning = minigameType;
			do {
				currentMinigameSequenceIndex++;
				if (currentMinigameSequenceIndex >= minigameSequence.Count) {
					currentMinigameSequenceIndex = 0;
				}
			} 
			while (minigameSequence[currentMinigameSequenceIndex] != currentMinigameType);
		}
		
		currentMinigameManager.gameObject.SetActive (true);
		
		// Reset only after activation so the manager's objects are live.
		currentMinigameManager.ResetGame (true);
		smoothCamera.EnableInput ();
		
		// Running and cycling players restart footstep audio only while the game is in PLAYING.
		if (currentMinigameType != minigameType.MINIGAME04 && currentGameState == gameState.PLAYING) {
			for(int i = 0; i < currentMinigameManager.players.Count; i++){
				if(currentMinigameManager.players[i] != null){
					currentMinigameManager.players[i].audioPlayer.RunSwim();
				}
			}
		}
		
		// The ambient object is reparented to the new manager and zeroed so it travels with it.
		ambient.parent = currentMinigameManager.mTransform;
		ambient.localPosition = Vector3.zero;
		ambient.localEulerAngles = Vector3.zero;

		// Cycling always restarts facing FRONT.
		minigame02Manager.currentAxis = Minigame02Manager.Axis.FRONT;
		
		if (!forcedChange) {
			levelManager.ResetLevel(false);

			// Uses the pool's switch track for this pair, with its name cut before the first '('
			// so an instance name such as "X(Clone)" becomes "X".
			levelManager.SetTrack(poolManager.GetRandomSwitchTrack(minigameTypeBeforeSwitch, currentMinigameType).name.Split(new char[]{'('})[0], Track.trackSpecial.SWITCH, Track.trackDifficulty.EASY, Track.trackContent.PLAIN);
			// Placed 4 units before the trigger: a trigger at z 30 puts the manager at z 26.
			currentMinigameManager.mTransform.position = new Vector3(0, 0, switchPositionZ-4);
			
			justChangedMinigame = true;
			
			// After 5 seconds EnableMinigameChange clears the lock.
			Invoke("EnableMinigameChange", 5f);

			levelManager.TrackSetup(true);
			
			// The switch camera clip only plays in Barcelona, Tokyo and Moscow.
			if (AmbientManager.Instance.currentWorld == AmbientManager.world.Barcelona || AmbientManager.Instance.currentWorld == AmbientManager.world.Tokyo || AmbientManager.Instance.currentWorld == AmbientManager.world.Moscow) {
				// The clip speed follows the game speed: at 44 against an initial 22 it plays at
				// 2×.
				smoothCamera.camAnimator.speed = curGameSpeed / initialGameSpeed;
				if (AmbientManager.Instance.currentWorld == AmbientManager.world.Barcelona) {
					smoothCamera.camAnimator.Play("SWITCH_GO_BARCELONA", 0, 1f);
				}
				else if (AmbientManager.Instance.currentWorld == AmbientManager.world.Tokyo || AmbientManager.Instance.currentWorld == AmbientManager.world.Moscow) {
					smoothCamera.camAnimator.Play("SWITCH_GO_TOKYO", 0, 1f);
				}
				smoothCamera.CallSwitchBack (true);
			}

			// Restarts the run animation of the new discipline. Swimming uses Run(false).
			switch(currentMinigameType){
				case minigameType.MINIGAME01:
					MG01AnimController.Run ();
					break;
				case minigameType.MINIGAME02:
					MG02AnimController.Run ();
					break;
				case minigameType.MINIGAME04:
					MG04AnimController.Run (false);
					break;
			}
		}
		else {
			// A forced change resets the manager a second time and clears invincibility.
			currentMinigameManager.ResetGame (true);
			// Animations only start straight away when the intro is skipped or play is already
			// running.
			if (invincibility) {
			    Invincibility = false;
			}
			if (skipIntro || currentGameState == gameState.PLAYING) {
			    switch (currentMinigameType) {
				case minigameType.MINIGAME01:
				    MG01AnimController.Run ();
				    break;
				case minigameType.MINIGAME02:
				    MG02AnimController.Run ();
				    break;
				case minigameType.MINIGAME04:
				    MG04AnimController.Run (false);
				    break;
			    }
			}
	    }

		// Swimming enters through its intro camera mode. Other types use the camera mode with the
		// same number.
		if (currentMinigameType != minigameType.MINIGAME04) {
			smoothCamera.SetMode ((SmoothCamera.mode)currentMinigameType);
		} else {
			smoothCamera.SetMode(SmoothCamera.mode.MINIGAME04_INTRO);
		}
		
		for(int i = 0; i < currentMinigameManager.players.Count; i++){
			if(currentMinigameManager.players[i] != null)
				currentMinigameManager.players[i].ResetPlayer (false, true);
		}

		// With reset, the track length starts over, and a forced reset also sets up fresh tracks.
		if (reset) {
		    levelManager.trackLength = 0f;
		    if (forcedChange) {
				levelManager.TrackSetup (false);
		    }
		} else {
		    // A temporary shield carries over to the new players. If it is already in its last 2 s
		    // of shieldDuration, the flashing is cancelled before the shield is set up again.
		    if (isTemporaryShieldActive) {
				if (tempShieldAcumTime > shieldDuration - 2) {
				    for(int i = 0; i < currentMinigameManager.players.Count; i++){
						if(currentMinigameManager.players[i] != null){
					    	currentMinigameManager.players[i].SetupShield (false);
					    	currentMinigameManager.players[i].shield.SendMessage ("CancelIntermittence", false, SendMessageOptions.DontRequireReceiver);
						}
				    }
				}
				for(int i = 0; i < currentMinigameManager.players.Count; i++){
					if(currentMinigameManager.players[i] != null)
				    	currentMinigameManager.players[i].SetupShield (true);
				}
		    }
		    else {
				for(int i = 0; i < currentMinigameManager.players.Count; i++){
					if(currentMinigameManager.players[i] != null)
				    	currentMinigameManager.players[i].SetupShield (false);
				}
		    }
		    
		    // The magnet follows players[2] when the manager has more than one player, otherwise
		    // players[0]. In its last 2 s it is attached but set up as inactive.
		    if (isMagnetActive) {
				PlayerController carryingPlayer = null;
				if (currentMinigameManager.players.Count > 1 && currentMinigameManager.players[2] != null) {
				    	carryingPlayer = currentMinigameManager.players[2];
				} else if(currentMinigameManager.players[0] != null){
					carryingPlayer = currentMinigameManager.players[0];
				}
				if (magnet.acumTime > magnetDuration - 2) {
				    	carryingPlayer.magnet.SendMessage("CancelIntermittence", false, SendMessageOptions.DontRequireReceiver);
				    	carryingPlayer.SetupMagnet (false, true);
				}
				else {
				    	carryingPlayer.SetupMagnet (true, true);
				}
				magnet.carryingPlayer = carryingPlayer;
				magnet.mTransform.parent = carryingPlayer.mTransform;
				magnet.mTransform.localPosition = new Vector3 (0, .5f, 0);
		    }
		    else {
				for(int i = 0; i < currentMinigameManager.players.Count; i++){
					if(currentMinigameManager.players[i] != null)
				    	currentMinigameManager.players[i].SetupMagnet (false, true);
				}
		    }
		}

		// Clears the switching flags so level spawning resumes normally.
		levelManager.isSwitchingMinigame = false;
		levelManager.placingSwitch = false;
		
		// Restarts the moving obstacles that were active on the first three tracks.
		for(int i = 0; i < 3; i++){
			if(i < levelManager.trackList.Count && levelManager.trackList[i] != null){
				for(int j = 0; j < levelManager.trackList[i].movingObstacles.Count; j++){
					if(i < levelManager.trackList.Count && levelManager.trackList[i].movingObstacles[j] != null && levelManager.trackList[i] != null && levelManager.trackList[i].movingObstacles[j].isActive){
						levelManager.trackList[i].movingObstacles[j].isActive = false;
						levelManager.trackList[i].movingObstacles[j].EnableMovement();
					}
				}
			}
		}
		
		// Barcelona and Tokyo turn gravity back on. London, on a non-forced change, sets player
		// height to −11 for swimming or −6.5 otherwise and hides shadows.
		switch (AmbientManager.Instance.currentWorld) {
			case AmbientManager.world.Barcelona:
				if(!isGravityActive){
					isGravityActive = true;
				}
				break;
			case AmbientManager.world.London:
				if (!forcedChange) {
					for (int i=0; i<currentMinigameManager.players.Count; i++) {
						if(currentMinigameManager.players[i] != null){
							if (currentMinigameType == minigameType.MINIGAME04) {
								currentMinigameManager.players[i].mTransform.localPosition = new Vector3 (currentMinigameManager.players[i].mTransform.localPosition.x, -11, currentMinigameManager.players [i].mTransform.localPosition.z);
							} else {
								currentMinigameManager.players [i].mTransform.localPosition = new Vector3 (currentMinigameManager.players [i].mTransform.localPosition.x, -6.5f, currentMinigameManager.players [i].mTransform.localPosition.z);
							}
							if (SharedInstance ().currentMinigameManager.players [i].shadow)
								SharedInstance ().currentMinigameManager.players [i].shadow.gameObject.SetActive (false);
						}
					}
				}
				break;
			case AmbientManager.world.Tokyo:
				if(!isGravityActive){
					isGravityActive = true;
				}
				break;
			case AmbientManager.world.Moscow:
				break;
			case AmbientManager.world.Default:
				break;
		}
		// Sends a screen hit named from the two enum names, for example
		// "Switch_MINIGAME01_MINIGAME02".
		GoogleAnalytics.Client.SendScreenHit("Switch_" + minigameTypeBeforeSwitch + "_" + currentMinigameType);
	}
	
	/// <summary>
	/// Changes discipline in the middle of a boost or bomb flight. It carries over lane, height,
	/// shield, magnet and boost so the flight continues in the new manager. It does not check
	/// justChangedMinigame but sets it afterwards.
	/// </summary>
	public void ChangeMinigameSpecial (minigameType minigameTo)
	{
		// Guarded by its own flag and skipped when already in the target type.
		if (isChangingMinigameSpecial || currentMinigameType == minigameTo)
			return;

		isChangingMinigameSpecial = true;
		ResetGameCallback ();
		
		switchPositionZ = 0;

		// Reads trackList[0] and trackList[1] without count checks, so at least two tracks must
		// exist.
		if (levelManager.trackList [0].special == Track.trackSpecial.SWITCH) {
		    if (levelManager.trackList [0].minigameSwitchTrigger) {
				switchPositionZ = levelManager.trackList [0].minigameSwitchTrigger.localPosition.z;
		    }
		} else if (levelManager.trackList [1].minigameSwitchTrigger) {
		    switchPositionZ = levelManager.trackList [1].minigameSwitchTrigger.localPosition.z;
		}
		
		minigameType minigameTypeBeforeSwitch = currentMinigameType;
		
		// State captured from the old discipline so the rebuilt boost can start in the same place.
		float distanceFromCoin = 0;
		float zRotation = 0;
		PlayerController.lane lastLane = PlayerController.lane.MIDDLE;
		float lastX = 0;
		// Every new player is later moved to this height so the flight does not jump.
		float currentY = currentMinigameManager.players[0].mTransform.position.y;
		
		// Hides the old boost object and stops its looping sound.
		if (IsBoostActive) {
		    switch (minigameTypeBeforeSwitch) {
				case minigameType.MINIGAME01:
				    lastLane = minigame01Manager.initialBoost.currentLane;
				    minigame01Manager.initialBoost.gameObject.SetActive (false);
				    audioManager.StopClip(audioManager.powerupBoostMG1, AudioManager.soundType.SFX);
				    break;
				case minigameType.MINIGAME02:
				    minigame02Manager.currentAxis = Minigame02Manager.Axis.FRONT;
				    minigame02Manager.players[0].mTransform.localEulerAngles = Vector3.zero;
				    minigame02Manager.initialBoost.gameObject.SetActive (false);
				    switch (minigame02Manager.currentAxis) {
						case Minigame02Manager.Axis.FRONT:
						    lastX = minigame02Manager.players[0].mTransform.localPosition.x;
						    zRotation = 0;
						    break;
						case Minigame02Manager.Axis.RIGHT:
						    lastX = -minigame02Manager.players[0].mTransform.localPosition.z;
						    zRotation = -90;
						    break;
						case Minigame02Manager.Axis.LEFT:
						    lastX = minigame02Manager.players[0].mTransform.localPosition.z;
						    zRotation = 90;
						    break;
						case Minigame02Manager.Axis.BACK:
						    lastX = -minigame02Manager.players[0].mTransform.localPosition.x;
						    zRotation = 180;
						    break;
				    }
				    audioManager.StopClip(audioManager.powerupBoostMG2, AudioManager.soundType.SFX);
				    break;
				case minigameType.MINIGAME04:
				    lastLane = minigame04Manager.players[0].currentLane;
				    minigame04Manager.initialBoost.gameObject.SetActive (false);
					audioManager.StopClip(audioManager.powerupBoostMG4, AudioManager.soundType.SFX);
					break;
		    }
		    
		    // Offset of the coin path from the manager, used later to place the coin path at the
		    // same distance behind the switch.
		    distanceFromCoin = Vector3.Distance (currentMinigameManager.mTransform.position, coinPath.mTransform.position);
		}
		
		currentMinigameManager.gameObject.SetActive (false);
		
		// Movement is zeroed and the boost camera set before the new manager shows. The boost
		// sound loops unless a bomb is in flight.
		switch (minigameTo) {
			case minigameType.MINIGAME01:
			    for (int i = 0; i < minigame01Manager.players.Count; ++i) {
					minigame01Manager.players [i].moveDirection = Vector3.zero;
			    }
			    currentMinigameManager = minigame01Manager;
			    SmoothCamera.SetMode (SmoothCamera.mode.BOOST_MG1);
			    if (!isBombBoostActive) {
					audioManager.PlayClip(audioManager.powerupBoostMG1, true, AudioManager.soundType.SFX);
			    }
			    collectableManager.AddValue (CollectableManager.statType.MINIGAME01_PLAYED, 1);
			    break;
			case minigameType.MINIGAME02:
			    minigame02Manager.players[0].moveDirection = Vector3.zero;
			    minigame02Manager.players[0].mTransform.localEulerAngles = Vector3.zero;
			    minigame02Manager.players[0].currentPassengerLegs.transform.localEulerAngles = Vector3.zero;
			    minigame02Manager.players[0].currentPassengerPink.transform.localEulerAngles = Vector3.zero;
			    minigame02Manager.players[0].currentPassengerSmart.transform.localEulerAngles = Vector3.zero;
			    currentMinigameManager = minigame02Manager;
			    smoothCamera.SetMode (SmoothCamera.mode.BOOST_MG2);
			    if (!isBombBoostActive) {
					audioManager.PlayClip(audioManager.powerupBoostMG2, true, AudioManager.soundType.SFX);
			    }
			    collectableManager.AddValue (CollectableManager.statType.MINIGAME02_PLAYED, 1);
			    break;
			case minigameType.MINIGAME04:
			    minigame04Manager.players[0].moveDirection = Vector3.zero;
			    currentMinigameManager = minigame04Manager;
			    SmoothCamera.SetMode (SmoothCamera.mode.BOOST_MG4);
			    if (!isBombBoostActive) {
					audioManager.PlayClip(audioManager.powerupBoostMG4, true, AudioManager.soundType.SFX);
			    }
			    collectableManager.AddValue (CollectableManager.statType.MINIGAME04_PLAYED, 1);
			    break;
		}
		
		currentMinigameType = minigameTo;
		// Walks the sequence index to the new type.
		do {
		    currentMinigameSequenceIndex++;
		    if (currentMinigameSequenceIndex >= minigameSequence.Count) {
				currentMinigameSequenceIndex = 0;
		    }
		} 
		while (minigameSequence[currentMinigameSequenceIndex] != currentMinigameType);
		
		// Same rule as in ChangeMinigame: the first SWITCH and every track after it are saved.
		bool spawnTracks = false;
		
		for(int i = 0; i < levelManager.trackList.Count; i++) {
		    if (spawnTracks && levelManager.trackList[i].special != Track.trackSpecial.SWITCH) {
				levelManager.savedTrackList.Add(levelManager.trackList[i]);
		    }
		    else if (levelManager.trackList[i].special == Track.trackSpecial.SWITCH) {
				levelManager.savedTrackList.Add (levelManager.trackList[i]);
				spawnTracks = true;
		    }
		}
		
		if (!string.IsNullOrEmpty(LevelManager.forcedTrackName)) {
			levelManager.formerForced = LevelManager.forcedTrackName;
			levelManager.formerRect = LevelManager.forcedTrackSpecial;
			levelManager.formerDiff = LevelManager.forcedTrackDifficulty;
			levelManager.formerCont = LevelManager.forcedTrackContent;
		}

		// The level is rebuilt around a switch track between the two types, with the manager 4
		// units before the trigger.
		levelManager.ResetLevel(false);
		
		levelManager.SetTrack(poolManager.GetRandomSwitchTrack(minigameTypeBeforeSwitch, currentMinigameType).name.Split(new char[]{'('})[0], Track.trackSpecial.SWITCH, Track.trackDifficulty.EASY, Track.trackContent.PLAIN);
		currentMinigameManager.mTransform.position = new Vector3(0, 0, switchPositionZ-4);
		
		// Locks out ordinary switches for 5 seconds.
		justChangedMinigame = true;
		Invoke ("EnableMinigameChange", 5f);

		levelManager.TrackSetup (true);
		
		// In Barcelona the sea is hidden only for swimming.
		if (AmbientManager.Instance.currentWorld == AmbientManager.world.Barcelona) {
			if (currentMinigameType == minigameType.MINIGAME04) {
				AmbientManager.Instance.ToggleSea (false);
			}
			else {
				AmbientManager.Instance.ToggleSea (true);
			}
		}
		
		currentMinigameManager.gameObject.SetActive (true);
		
		ambient.gameObject.transform.parent = currentMinigameManager.mTransform;
		ambient.gameObject.transform.localPosition = Vector3.zero;
		ambient.gameObject.transform.localEulerAngles = Vector3.zero;
		
		// Shadows are hidden and every new player is set to the captured height.
		for (int i = 0; i < currentMinigameManager.players.Count; i++) {
		    if (currentMinigameManager.players[i].shadow) {
				currentMinigameManager.players[i].shadow.gameObject.SetActive(false);
		    }
			currentMinigameManager.players[i].mTransform.position = new Vector3 (currentMinigameManager.players [i].mTransform.position.x, currentY, currentMinigameManager.players [i].mTransform.position.z);
		}
		
		// Sets a new partial limit, for example 700 × 22 = 15400, outside practice and the
		// tutorial.
		if (!practiceMode && !isTutorialActive) {
			partialScoreLimitToChangeMinigame = partialScoreLimitIncrement * baseGameSpeed;
		}
		
		// The shield state is applied directly to the new players.
		for (int i = 0; i < currentMinigameManager.players.Count; i++) {
		    currentMinigameManager.players [i].SetupShield (isTemporaryShieldActive);
		}
		
		// The magnet carrier follows the same rule as in ChangeMinigame, and the magnet is set up
		// as inactive in its last 2 s.
		if (isMagnetActive) {
		    PlayerController carryingPlayer = null;
		    if (currentMinigameManager.players.Count > 1) {
				carryingPlayer = currentMinigameManager.players [2];
		    } else {
				carryingPlayer = currentMinigameManager.players [0];
		    }
		    if (magnet.acumTime > magnetDuration - 2) {
				carryingPlayer.SetupMagnet (false, true);
		    }
		    else {
				carryingPlayer.SetupMagnet (true, true);
		    }
		    magnet.carryingPlayer = carryingPlayer;
		    magnet.mTransform.parent = carryingPlayer.mTransform;
		    magnet.mTransform.localPosition = new Vector3 (0, .5f, 0);
		}
		
		// All three animation controllers get the bomb pose, whichever discipline is shown.
		if (isBombBoostActive) {
		    MG01AnimController.Bomb ();
		    MG02AnimController.Bomb ();
		    MG04AnimController.Bomb ();
		}
		
		// Rebuilds the boost in the new discipline with gravity off.
		if (IsBoostActive) {
		    isGravityActive = false;
		    switch (currentMinigameType) {
				case minigameType.MINIGAME01:
					minigame01Manager.initialBoost.gameObject.SetActive (true);
				    if (minigame01Manager.initialBoost)
						minigame01Manager.initialBoost.changeMinigameParticles.Play ();
				    MG01AnimController.Boost(true);
				    SmoothCamera.SetMode (SmoothCamera.mode.BOOST_MG1);
				    
				    // With boostHeight 5, the MINIGAME01 boost object flies at 14.5 and the
				    // players at 9.5.
				    minigame01Manager.initialBoost.transform.position = new Vector3(minigame01Manager.initialBoost.transform.position.x, boostHeight + 9.5f, minigame01Manager.initialBoost.transform.position.z);
				    
				    for (int i = 0; i < minigame01Manager.players.Count; i++)
				    {
						minigame01Manager.players[i].mTransform.localPosition = new Vector3 (0, minigame01Manager.players[i].mTransform.localPosition.y, minigame01Manager.players[i].mTransform.localPosition.z);
						minigame01Manager.players[i].mTransform.localEulerAngles = Vector3.zero;
						minigame01Manager.players[i].moveDirection = Vector3.zero;
						
						minigame01Manager.players[i].mTransform.position = new Vector3(minigame01Manager.players[i].mTransform.position.x, boostHeight + 4.5f, minigame01Manager.players[i].mTransform.position.z);
				    }

				    // Coming from cycling, which has no lanes, the boost is placed by x position.
				    // Otherwise it keeps the lane.
				    if (minigameTypeBeforeSwitch == minigameType.MINIGAME02) {
						minigame01Manager.SetBoostOnLane (PlayerController.lane.NONE, lastX);
				    } else {
						minigame01Manager.SetBoostOnLane (lastLane, 0);
				    }
				    break;
				case minigameType.MINIGAME02:
					minigame02Manager.players [0].mTransform.localEulerAngles = Vector3.zero;
				    // A picked-up boost item is returned to the item pool and marked unpicked
				    // before initialBoost takes its place.
				    if (minigame02Manager.boost && minigame02Manager.boost.itemGlow) {
						minigame02Manager.boost.transform.parent = poolManagerItems.mTransform;
						minigame02Manager.boost.isPicked = false;
				    }
				    minigame02Manager.boost = minigame02Manager.initialBoost;
				    minigame02Manager.boost.transform.localPosition = new Vector3 (0, 1.65f, 0);
				    if (minigame02Manager.boost.alaDeltaHolder) {
						minigame02Manager.boost.alaDeltaHolder.SetTrigger("STOP");
				    }
				    minigame02Manager.boost.gameObject.SetActive (true);
				    if (minigame02Manager.initialBoost)
						minigame02Manager.initialBoost.changeMinigameParticles.Play ();
				    MG02AnimController.BoostForced();
				    SmoothCamera.SetMode (SmoothCamera.mode.BOOST_MG2);
				    minigame02Manager.SetBoostOnLane (lastLane, 0);
				    break;
				case minigameType.MINIGAME04:
				    minigame04Manager.isIntroPlaying = false;
				    if (minigame04Manager.boost && minigame04Manager.boost.itemGlow) {
						minigame04Manager.boost.transform.parent = poolManagerItems.mTransform;
						minigame04Manager.boost.isPicked = false;
				    }
				    minigame04Manager.boost = minigame04Manager.initialBoost;
				    minigame04Manager.boost.gameObject.SetActive (true);
				    minigame04Manager.boost.transform.localPosition = new Vector3 (0, 2.1f, 0);
				    if (minigame04Manager.boost.roflCopter) {
						minigame04Manager.boost.roflCopter.SetBool ("STOP", false);
				    }
				    if (minigame04Manager.initialBoost)
						minigame04Manager.initialBoost.changeMinigameParticles.Play ();
				    MG04AnimController.Boost();
				    SmoothCamera.SetMode (SmoothCamera.mode.BOOST_MG4);
				    if (minigameTypeBeforeSwitch == minigameType.MINIGAME02) {
						minigame04Manager.SetBoostOnLane (PlayerController.lane.NONE, lastX);
				    }
				    else {
						minigame04Manager.SetBoostOnLane (lastLane, 0);
				    }
				    break;
		    }

		    // Gravity follows the new manager's forcedGravity when it is non-zero.
		    if (currentMinigameManager.forcedGravity != 0) {
				gravity = currentMinigameManager.forcedGravity;
		    }
		    else {
				gravity = REGULAR_GRAVITY;
		    }

		    coinPath.mTransform.localEulerAngles = new Vector3(0, zRotation, 0);
		    // The coin path keeps its offset behind the switch: a trigger at z 30 and a distance
		    // of 12 put it at z 18.
		    coinPath.mTransform.position = Vector3.zero - Vector3.forward*distanceFromCoin + Vector3.forward * switchPositionZ;
		}
		
		// Restarts the moving obstacles that were active on the first three tracks.
		for(int i = 0; i < 3; i++){
		    if(i < levelManager.trackList.Count){
				for(int j = 0; j < levelManager.trackList[i].movingObstacles.Count; j++){
					if(i < levelManager.trackList.Count && levelManager.trackList[i].movingObstacles[j] != null && levelManager.trackList[i].movingObstacles[j].isActive){
						levelManager.trackList[i].movingObstacles[j].isActive = false;
						levelManager.trackList[i].movingObstacles[j].EnableMovement();
					}
				}
			}
		}
		
		// Control returns but gravity stays off because the flight continues.
		controlBlocked = false;
		isGravityActive = false;
		
		isChangingMinigameSpecial = false;

		GoogleAnalytics.Client.SendScreenHit("Switch_" + minigameTypeBeforeSwitch + "_" + currentMinigameType);
	}	

	/// <summary>
	/// Counts down the pause, then returns to PLAYING and restores animations, movement and audio.
	/// firstLaunch also opens the single-use menu.
	/// </summary>
	public IEnumerator ResumeGame (bool firstLaunch = false)
	{
		// With curPauseCount 4 this shows 3, 2 and 1, each for 0.5 s.
		while (curPauseCount > 1) {
			curPauseCount--;
			UIManager.UpdateCountdown (curPauseCount);
			yield return new WaitForSeconds (.5f);
		}
		
		isPaused = false;
		UIManager.HideCountdownTimer ();
		
		// FixedUpdate starts scoring again from here.
		currentGameState = gameState.PLAYING;
		
		smoothCamera.PauseAnimator (false);
		switch(currentMinigameType){
			case minigameType.MINIGAME01:
				MG01AnimController.PauseAnimations (false);
				// runAfterResume and swimAfterResume are one-shot flags and are cleared once used.
				if (runAfterResume) {
					MG01AnimController.Run ();
					runAfterResume = false;
				}
				break;
			case minigameType.MINIGAME02:
				MG02AnimController.PauseAnimations (false);
				if (runAfterResume) {
					MG02AnimController.Run ();
					runAfterResume = false;
				}
				break;
			case minigameType.MINIGAME04:
				MG04AnimController.PauseAnimations (false);
				if (runAfterResume) {
				    MG04AnimController.Run (false);
				    runAfterResume = false;
				}
				else if (swimAfterResume) {
				    MG04AnimController.Run (true);
				    swimAfterResume = false;
				}
				else if (minigame04Manager.players [0].isCrouching) {
				    minigame04Manager.players[0].particleEffects.GetParticleSystem(ParticleEffects.effect.DIVING, ParticleEffects.color.WALL_BLUE).Play();
				}
				else if (!minigame04Manager.players [0].isJumping) {
				    minigame04Manager.players[0].particleEffects.GetParticleSystem(ParticleEffects.effect.SWIM, ParticleEffects.color.WALL_BLUE).Play(true);
				}
				break;
		}

		for(int i = 0; i < currentMinigameManager.players.Count; i++){
		    // Movement saved by PauseGame is restored by index. A vertical part below 20 is
		    // divided by 1.5, so 12 becomes 8 and 25 stays 25.
		    currentMinigameManager.players[i].moveDirection = new Vector3(moves[i].x, moves[i].y < 20 ? moves[i].y/1.5f : moves[i].y, moves[i].z);
		}

		AmbientManager.SetEnabled(true);

		// Footstep audio restarts only for players below y 0.5, outside swimming.
		if (currentMinigameType != minigameType.MINIGAME04) {
			for(int i = 0; i < currentMinigameManager.players.Count; i++){
				if(currentMinigameManager.players[i].mTransform.position.y < .5f){
					currentMinigameManager.players[i].audioPlayer.RunSwim();
				}
			}
		}
		
		for(int i = 0; i < currentMinigameManager.players.Count; i++){
		    if(currentMinigameManager.players[i].isCrouching){
				currentMinigameManager.players[i].audioPlayer.CrouchDive();
			}
		}
		
		// The single-use menu opens on first launch outside the tutorial, or again if more than
		// 0.5 s of it was left.
		if (firstLaunch && !isTutorialActive) {
		    UIManager.ShowSingleUse (true, 0);
		}

		if (UIManager.instance.singleUseMenuTimeLeft > .5f) {
			UIManager.ShowSingleUse(true, UIManager.instance.singleUseMenuTimeLeft);
		}
	}
	
	/// <summary>
	/// Brings every per-game value back to its start. startNewGame then either begins a game
	/// through a countdown or lets SetGame start it. Otherwise it returns to the menu, leaving
	/// practice mode and playing menu music.
	/// </summary>
	public void ResetGame (bool startNewGame, minigameType minigameToStart)
	{
		// Resets swipe input and invincibility first so no old input or protection carries into
		// the next game.
		Swipe.Reset ();
		Invincibility = false;
		// Layers 8 and 11 collide again unless forced invincibility keeps them apart.
		if (!forcedInvincibility) {
			Physics.IgnoreLayerCollision (8, 11, false);
		}
		AmbientManager.Instance.StopTide ();
		
		UIManager.HidePowerupStatus ();
		
		// Rebuilds the leaderboard opponents for this mode when FacebookManager exists.
		if (FacebookManager.Instance) {
		    levelManager.SetLeaderboardUsersForCurrentGame (FacebookManager.Instance.GenerateUsersForLeaderboard (GetCurrentLeaderboard ()));
		}
		
		UIManager.ToggleFacebookSpot(true);
		StopAllCoroutines ();
		UIManager.HideFacebookSpot ();
		currentMinigameManager.StopAllCoroutines ();
		// Players stop their coroutines. Raising players are also flagged to stop, and their run
		// and dive sounds are cancelled.
		for (int i = 0; i < currentMinigameManager.players.Count; i++) {
		    currentMinigameManager.players [i].StopAllCoroutines ();
		    if (currentMinigameManager.players [i].raising) {
				currentMinigameManager.players [i].stopRaise = true;
		    }
		    currentMinigameManager.players[i].audioPlayer.CancelRun();
		    currentMinigameManager.players[i].audioPlayer.CancelCrouchDive();
		}
		
		// Missions are reset, refilled when configured or below the maximum, and saved.
		if (collectableManager) {
		    collectableManager.ResetActiveMissions (false);
		    if (collectableManager.getNewMissionsOnLevelReset || collectableManager.activeMissionList.Count < collectableManager.maxActiveMissions) {
				collectableManager.GetNewMissions ();
		    }
		    SettingsManager.SaveMissionList (false);
		    SettingsManager.SaveAchievementList (false);
		}
		
		// The tutorial restarts with its own speed and normal animation speed.
		if (isTutorialActive) {
		    tutorialManager.ResetTutorial ();
		    tutorialManager.reduceSpeed = false;
		    curGameSpeed = tutorialManager.tutorialGameSpeed;
		    switch (currentMinigameType) {
				case minigameType.MINIGAME01:
				    MG01AnimController.SetAnimSpeed (1f);
				    break;
				case minigameType.MINIGAME02:
				    MG02AnimController.SetAnimSpeed (1f);
				    break;
				case minigameType.MINIGAME04:
				    MG04AnimController.SetAnimSpeed (1f);
				    break;
			}
		}
		else {
			currentMinigameSpawning = currentMinigameType;
		}
		
		// The manager is reset before the level, and saved tracks are dropped so no switch layout
		// carries over.
		currentMinigameManager.ResetGame (true);
		levelManager.ResetLevel (true);
		levelManager.savedTrackList.Clear ();

		levelManager.isCannonTrackPlaced = false;
		if (deathObstacle) {
			deathObstacle.Reset ();
		}
		deathObstacle = null;
		// Both speeds go back to initialGameSpeed, which also removes any boost or bomb surplus.
		baseGameSpeed = initialGameSpeed;
		curGameSpeed = initialGameSpeed;
		isChangingWorld = false;
		controlBlocked = false;
		isPaused = false;
		waitingForRevive = false;
		// 1 means ResumeGame shows no countdown unless PauseGame sets it again.
		curPauseCount = 1;
		Time.timeScale = 1;
		
		isChangingMinigameSpecial = false;
		justChangedMinigame = false;
		
		singleScore = 0f;
		realSingleScore = 0f;
		diamondRewarded = false;
		// Coins collected during the tutorial are kept.
		if(!SharedInstance().isTutorialActive)
			singleCoins = 0;
		coinsInARow = 0;
		UIManager.UpdateScore (singleScore);
		UIManager.UpdateCoins (singleCoins);

		isBombBoostActive = false;
		
		isInitialBoostActive = false;
		IsGravityActive = true;

		boostsSpawned = 0;

		// Revive, diamond revive and bomb counters go back to their per-game allowances.
		currentRevivesLeft = revivesAllowed;
		currentDiamondRevivesLeft = diamondRevivesAllowed;
		decreaseReviveTime = true;
		reviveTimeRunOut = false;
		currentBombsLeft = bombsAllowed;
		medallionUsed = false;
		newRecordUIShown = false;
		speedUpAfterWorldChange = false;
		
		// The inventory save is labelled with this object's name and "ResetGame".
		SettingsManager.SaveInventory(string.Format("{0}, {1}", name, "ResetGame"), true);
		// Improved spawn chances from the shop are left as they are.
		if (!ShopManager.instance.magnetImproved) {
			SharedInstance().curMagnetSpawnProc = SharedInstance().magnetSpawnProc;
		}
		if (!ShopManager.instance.boostImproved) {
			SharedInstance().curBoostSpawnProc = SharedInstance().boostSpawnProc;
		}
		if (!ShopManager.instance.tempShieldImproved) {
			SharedInstance().curTempShieldSpawnProc = SharedInstance().tempShieldSpawnProc;
		}
		if (!ShopManager.instance.coinsx2PowerupImproved) {
			SharedInstance().curCoinsx2PowerupSpawnProc = SharedInstance().coinsx2PowerupSpawnProc;
		}
		// Coin colours start again with only the first colour.
		yCoinProc = 1f;
		bCoinProc = 0f;
		rCoinProc = 0f;

		if (isMagnetActive) {
			IsMagnetActive = false;
		}
		// Magnet power goes back to its base even if no magnet was active.
		curMagnetPower = magnetPower;
		if (magnet) {
			magnet.MagnetPower = curMagnetPower;
		}

		if (isBoostActive) {
			IsBoostActive = false;
			currentMinigameManager.initialBoost.gameObject.SetActive(false);
		}

		if (isTemporaryShieldActive) {
		    IsTemporaryShieldActive = false;
		}

		// A full shield only stays on for players who own it.
		if (isFullShieldActive) {
			isFullShieldActive = hasFullShield;
		}

		if (isCoinsx2PowerupActive) {
		    IsCoinsx2PowerupActive = false;
		}
		// Set through the property so the coin multiplier UI refreshes.
		IsCoinsx2Active = false;

		// The managers return to their origin. minigame03Manager is not moved.
		minigame01Manager.mTransform.localPosition = Vector3.zero;
		minigame02Manager.mTransform.localPosition = Vector3.zero;
		minigame04Manager.mTransform.localPosition = Vector3.zero;

		smoothCamera.PauseAnimator (false);
		smoothCamera.stop = true;
		smoothCamera.Animator (true);
		
		if (startNewGame) {
		    if (!skipIntro) {
				StartCoroutine (smoothCamera.SetAnimatorState ("IDLE", 0.99f, false));

				// Starts a game that waits for a countdown. PauseGame keeps swim animations
				// running, and ResumeGame(true) then counts down and starts the run through
				// runAfterResume.
				StartGame (true);
			
				PauseGame (currentMinigameType == minigameType.MINIGAME04 ? false : true);
				runAfterResume = true;
				StartCoroutine (ResumeGame (true));
		    }
		    else {
				// With skipIntro, SetGame below calls StartGame directly.
				StartCoroutine (smoothCamera.SetAnimatorState ("IDLE", 0f, true));
		    }
		}
		else {
		    // Leaving practice forces a change back to the discipline used before practice.
		    if(practiceMode){
		    	ChangeMinigame (minigameTypeBeforePractice, true, true);
		    }
		    switch (currentMinigameType) {
				case minigameType.MINIGAME01:
				    MG01AnimController.Reset (false);
				    break;
				case minigameType.MINIGAME02:
				    MG02AnimController.Reset (false);
				    break;
				case minigameType.MINIGAME04:
				    MG04AnimController.Reset (false, false);
				    minigame04Manager.isIntroPlaying = true;
				    break;
		    }
			// Back at the menu, practice is off and warmUp is armed for StopWarmUp.
			practiceMode = false;
			warmUp = true;

			// z −70 is the menu skybox position.
			AmbientManager.Instance.currentSkybox.localPosition =  new Vector3 (AmbientManager.Instance.currentSkybox.position.x, AmbientManager.Instance.currentSkybox.position.y, -70f);
			StartCoroutine (smoothCamera.SetAnimatorState ("FRONT", 0.99f, skipIntro));
			smoothCamera.SetMode((SmoothCamera.mode)currentMinigameType);
			AudioManager.Instance.FadeOutClip (AudioManager.Instance.mainMusic [AudioManager.Instance.mainMusicIndex], AudioManager.soundType.MUSIC);
			AudioManager.Instance.StopClip (AudioManager.Instance.menuMusic [AudioManager.Instance.menuMusicIndex], AudioManager.soundType.MUSIC);
			AudioManager.Instance.PlayClip (AudioManager.Instance.menuMusic [AudioManager.Instance.menuMusicIndex], true, AudioManager.soundType.MUSIC, true, 1f);
		}

		// Music pitch returns to normal and any pitch effect still running is told to stop.
		AudioManager.Instance.cancelModifyPitch = true;
		AudioManager.Instance.SetPitch (AudioManager.Instance.mainMusic [AudioManager.Instance.mainMusicIndex], AudioManager.soundType.MUSIC, 1f);
		// Subscribers reset before SetGame builds the new level.
		ResetGameCallback ();
		Resources.UnloadUnusedAssets();
		SetGame (true);

		// The T-track probability is set only before any T track has spawned this session.
		if (startNewGame && !isTutorialActive && levelManager.TTracksSpawned == 0) {
			levelManager.SetCurrentTTrackProbability(levelManager.TTrackProc);
		}
	}
	
	/// <summary>
	/// Turns the tutorial on or off, doing nothing if it is already in that state, then restarts
	/// the tutorial and the level.
	/// </summary>
	public void ToggleTutorial (bool activate)
	{
	    if (activate) {
			if (isTutorialActive) {
			    return;
			}

			// Set before SetRandomMinigameSequence so the fixed tutorial rotation is used.
			isTutorialActive = true;
			
			minigameTypeBeforeTutorial = currentMinigameType;
			smoothCamera.camAnimator.enabled = false;
			minigameSequence.Clear ();
			SetRandomMinigameSequence (minigameTypeBeforeTutorial, minigameType.RANDOM);
			poolManager.SortTutorialTracks ();
	    }
	    else {
			if (!isTutorialActive) {
			    return;
			}

			isTutorialActive = false;
			
			// Switching off returns to the discipline played before the tutorial with a forced
			// change.
			if (currentMinigameType != minigameTypeBeforeTutorial) {
			    currentMinigameSpawning = minigameTypeBeforeTutorial;
			    ChangeMinigame (minigameTypeBeforeTutorial, true, true);
			}

			smoothCamera.camAnimator.enabled = false;
	    }

	    tutorialManager.ResetTutorial ();
		levelManager.ResetLevel (true);
	    SetGame (true);
	}
	
	/// <summary>
	/// Rebuilds the level for a fresh start, using tutorial speed when the tutorial is on.
	/// resetSpeed false, used by SetWorld, keeps speed but moves the manager back to the origin.
	/// </summary>
	public void SetGame (bool resetSpeed = true)
	{
		if (!isTutorialActive) {
			// Only a world change zeroes the manager's position and rotation.
			if(!resetSpeed){
				currentMinigameManager.mTransform.position = Vector3.zero;
				currentMinigameManager.mTransform.localEulerAngles = Vector3.zero;
			}
			levelManager.ResetLevel(true);
			levelManager.trackLength = 0;
			if (resetSpeed) {
				curGameSpeed = initialGameSpeed;
			}
			currentMinigameSpawning = currentMinigameType;
		} else if (tutorialManager) {
			levelManager.ResetLevel (true);
			tutorialManager.ResetTutorial ();
			tutorialManager.StartTutorial ();
			curGameSpeed = tutorialManager.tutorialGameSpeed;
		}
		// Each new game starts with the starting partial limit.
		partialScoreLimitToChangeMinigame = initPartialScoreLimitToChangeMinigame;
		levelManager.trackLength = 0;
		levelManager.TrackSetup (true);
		// The sea is hidden only for swimming.
		if (currentMinigameType == minigameType.MINIGAME04) {
		    AmbientManager.Instance.ToggleSea (false);
		} else {
		    AmbientManager.Instance.ToggleSea (true);
		}
		// Skipping the intro goes straight to the in-game UI and StartGame.
		if (skipIntro) {
			warmUp = false;
			UIManager.instance.HideMain ();
			UIManager.instance.ShowInGame ();
			StartGame ();
		}
	}

	/// <summary>
	/// Plays the intro once per warm-up and shows the best score that matches the mode.
	/// </summary>
	public void StopWarmUp ()
	{
		if (warmUp) {
			// Finds the camera again if Start has not cached it yet.
			if (!smoothCamera) {
				smoothCamera = Camera.main.GetComponent<SmoothCamera>();
			}
			warmUp = false;
		    smoothCamera.camAnimator.speed = 1f;
		    if (!skipIntro) {
				StartCoroutine (smoothCamera.SetAnimatorState ("INTRO", 0f, false));
			    // Moves the skybox from its current z to 42 over 1.5 s during the intro. Skipping
			    // the intro places it there at once.
			    StartCoroutine (AmbientManager.Instance.LerpSkyboxPos (AmbientManager.Instance.currentSkybox.position.z, 42, 1.5f));
		    }
		    else {
				StartCoroutine (smoothCamera.SetAnimatorState ("INTRO", 0.99f, true));
				AmbientManager.Instance.currentSkybox.localPosition = new Vector3 (AmbientManager.Instance.currentSkybox.position.x, AmbientManager.Instance.currentSkybox.position.y, 42f);
		    }
		}

		// Practice shows the best score for the current discipline.
		if (!practiceMode) {
			UIManager.UpdateMaxScore (maxScore);
		}
		else {
			switch (currentMinigameType) {
				case minigameType.MINIGAME01:
					UIManager.UpdateMaxScore (maxScoreMG1);
					break;
				case minigameType.MINIGAME02:
					UIManager.UpdateMaxScore (maxScoreMG2);
					break;
				case minigameType.MINIGAME04:
					UIManager.UpdateMaxScore (maxScoreMG4);
					break;
			}
		}

	}

	/// <summary>
	/// Loads the hook machine scene in the background and shows it once loaded.
	/// </summary>
	public void LoadHook (HookManager.lastUI lastUI, bool hideDiamonds = false) {
	    StartCoroutine (LoadHookMachine (lastUI, hideDiamonds));
	}
	
	public void UnloadHook () {
	    Destroy (hookScene);
	    Resources.UnloadUnusedAssets ();

		// The fourth hook prize shows the app rater once, and -1 marks it as shown.
		if (hookPrizeCount == 4) {
			UIManager.instance.ShowAppRater();
			hookPrizeCount = -1;
		}
	}

	public bool AppRaterShowed ()
	{
		if (hookPrizeCount == -1) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Loads the scene additively and holds activation until progress reaches 0.9, the point where
	/// Unity has finished loading and waits to activate.
	/// </summary>
	IEnumerator LoadHookMachine (HookManager.lastUI lastUI, bool hideDiamonds = false) {
	    AsyncOperation async = Application.LoadLevelAdditiveAsync("HookMachine");
	    async.allowSceneActivation = false;

	    while (!async.isDone) {
			yield return new WaitForSeconds(Time.deltaTime);
			if (async.progress >= 0.9f && !async.allowSceneActivation) {
		    	async.allowSceneActivation = true;
			}
	    }

	    // The scene's root object is found by tag so UnloadHook can destroy it later.
	    hookScene = GameObject.FindGameObjectWithTag ("HookScene");
		SharedInstance().hookManager.Show (lastUI, hideDiamonds);
	}

	/// <summary>
	/// Switches to another world's pool and rebuilds the scene over several waits. It either
	/// resumes a run with a speed ramp or returns to the shop UI, depending on changeWorldAndPlay.
	/// isChangingWorld is cleared at the end.
	/// </summary>
	public IEnumerator SetWorld (PoolManager pool)
	{
		// A missing pool ends the coroutine with nothing changed.
		if (!pool)
			yield break;

		poolManager = pool;
		poolManager.SortTutorialTracks ();
		currentMinigameManager.ResetGame (true);

		if (currentMinigameType == minigameType.MINIGAME01) {
			// The three runners go to the left, middle and right lane x positions, all using the
			// first runner's height and depth.
			currentMinigameManager.players [0].mTransform.localPosition = new Vector3 (MG1LanesX.x, currentMinigameManager.players [0].mTransform.localPosition.y, currentMinigameManager.players [0].mTransform.localPosition.z);
			currentMinigameManager.players [1].mTransform.localPosition = new Vector3 (MG1LanesX.y, currentMinigameManager.players [0].mTransform.localPosition.y, currentMinigameManager.players [0].mTransform.localPosition.z);
			currentMinigameManager.players [2].mTransform.localPosition = new Vector3 (MG1LanesX.z, currentMinigameManager.players [0].mTransform.localPosition.y, currentMinigameManager.players [0].mTransform.localPosition.z);
			smoothCamera.SetMode (SmoothCamera.mode.MINIGAME01);
		}
		else if (currentMinigameType == minigameType.MINIGAME04) {
			smoothCamera.mTransform.localPosition = new Vector3 (smoothCamera.mTransform.localPosition.x, 4f, smoothCamera.mTransform.localPosition.z);
			smoothCamera.SetMode (SmoothCamera.mode.MINIGAME04_INTRO);
			currentMinigameManager.players [0].particleEffects.GetParticleSystem (ParticleEffects.effect.WATER_DROPS, ParticleEffects.color.WALL_BLUE).Stop ();
		}

		// Gravity goes back on through the property.
		levelManager.testing = false;
		IsGravityActive = true;

		AmbientManager.Instance.currentSkybox = poolManager.skybox;
		AmbientManager.Instance.currentSkybox.parent = AmbientManager.Instance.transform;

		// Each world sets its skybox at z 42, the in-play position. Barcelona and the default
		// world also reparent the sea and disable the ambient.
		switch (AmbientManager.Instance.currentWorld) {
			case AmbientManager.world.London:
				AmbientManager.Instance.currentSkybox.localPosition = new Vector3 (0f, -19f, 42f);
				break;
			case AmbientManager.world.Tokyo:
				AmbientManager.Instance.currentSkybox.localPosition = new Vector3 (0f, -16f, 42f);
				break;
			case AmbientManager.world.Moscow:
				AmbientManager.Instance.currentSkybox.localPosition = new Vector3 (0f, -16f, 42f);
				break;
			case AmbientManager.world.Barcelona:
			case AmbientManager.world.Default:
			default:
				AmbientManager.Instance.currentSkybox.localPosition = new Vector3 (0f, -26f, 42f);
				AmbientManager.Instance.seaAnimator = poolManager.sea;
				AmbientManager.Instance.seaAnimator.transform.parent = AmbientManager.Instance.transform;
				AmbientManager.Instance.seaAnimator.transform.localPosition = new Vector3 (-125f, -4.5f, 142f);
				AmbientManager.Instance.seaWavesMoving = poolManager.sea.GetComponent<SeaParticleManager>().seaParticlesMoving;
				AmbientManager.Instance.seaWavesQuiet = poolManager.sea.GetComponent<SeaParticleManager>().seaParticlesQuiet;
				AmbientManager.SetEnabled (false);
				break;
		}

		ambient.transform.parent = SharedInstance ().currentMinigameManager.mTransform;
		ambient.transform.localPosition = Vector3.zero;
		ambient.transform.localEulerAngles = Vector3.zero;

		// Rebuilds the level without resetting speed.
		SetGame (false);

		for (int i = 0; i < currentMinigameManager.players.Count; i++) {
			currentMinigameManager.players [i].mTransform.localScale = new Vector3 (1f, 1f, 1f);
			if (AmbientManager.Instance.changeWorldAndPlay) {
				IntermittentEffect.OnStartIntermittence -= BeginIntermittence;
				IntermittentEffect.OnStartIntermittence += BeginIntermittence;
				IntermittentEffect.OnEndIntermittence -= FinishIntermittence;
				IntermittentEffect.OnEndIntermittence += FinishIntermittence;
				currentMinigameManager.players [i].SendMessage ("BeginIntermittence", SendMessageOptions.DontRequireReceiver);
			}
		}

		// Powerups are cleared only after this 0.5 s wait when the run continues in the new world.
		yield return new WaitForSeconds (0.5f);

		if (AmbientManager.Instance.changeWorldAndPlay) {
			if (isMagnetActive) {
				IsMagnetActive = false;
			}
			curMagnetPower = magnetPower;
			if (magnet) {
				magnet.MagnetPower = curMagnetPower;
			}
			if (isTemporaryShieldActive) {
				IsTemporaryShieldActive = false;
			}
			if (isCoinsx2PowerupActive) {
				IsCoinsx2PowerupActive = false;
			}
		}

		// When play continues, the camera turns a full 360° in 0.5 s. Otherwise it is posed at a
		// 300° pitch for the shop.
		if (AmbientManager.Instance.changeWorldAndPlay) {
			StartCoroutine (smoothCamera.Rotate (false, smoothCamera.mTransform.localEulerAngles, new Vector3 (360f, 0f, 0f), 0.5f, false));
		}
		else {
			smoothCamera.Animator (true);
			smoothCamera.stop = true;
			StartCoroutine (smoothCamera.SetAnimatorState ("FRONT", 0f, false));
			yield return new WaitForSeconds (0.05f);
			smoothCamera.Animator (false);
			smoothCamera.mTransform.localEulerAngles = new Vector3 (300f, smoothCamera.mTransform.localEulerAngles.y, smoothCamera.mTransform.localEulerAngles.z);
		}

		// Continuing players drop from y 15, and swimmers are raised to the reference height over
		// 1 s.
		for (int i = 0; i < currentMinigameManager.players.Count; i++) {
			if (AmbientManager.Instance.changeWorldAndPlay) {
				currentMinigameManager.players [i].mTransform.position = new Vector3 (currentMinigameManager.players [i].mTransform.position.x, 15f, currentMinigameManager.players [i].mTransform.position.z);
				if (currentMinigameType == minigameType.MINIGAME04) {
					StartCoroutine (currentMinigameManager.players [i].Raise (currentMinigameManager.players [i].mTransform.position.y, currentMinigameManager.minigameReferenceHeight, 1f, true));
				}
			}
			else {
				currentMinigameManager.players [i].mTransform.position = new Vector3 (currentMinigameManager.players [i].mTransform.position.x, currentMinigameManager.minigameReferenceHeight, currentMinigameManager.players [i].mTransform.position.z);
			}
		}

		yield return new WaitForSeconds (0.5f);

		// Shadows return and the run restarts, with cycling landing through HitTheFloor.
		if (AmbientManager.Instance.changeWorldAndPlay) {
			for (int i = 0; i < currentMinigameManager.players.Count; i++) {
				currentMinigameManager.players [i].shadow.gameObject.SetActive (true);
			}
			switch (currentMinigameType) {
				case minigameType.MINIGAME01:
					MG01AnimController.Run ();
					break;
				case minigameType.MINIGAME02:
					StartCoroutine (MG02AnimController.Instance.HitTheFloor ());
					break;
				case minigameType.MINIGAME04:
					MG04AnimController.Run (false);
					break;
			}
			controlBlocked = false;
		}
		else {
			// In the shop path the animations reset and the skybox goes back to the menu z of −70.
			switch (currentMinigameType) {
				case minigameType.MINIGAME01:
					MG01AnimController.Reset (false);
					break;
				case minigameType.MINIGAME02:
					MG02AnimController.Reset (false);
					break;
				case minigameType.MINIGAME04:
					MG04AnimController.Reset (false, false);
					break;
			}
			AmbientManager.Instance.currentSkybox.localPosition = new Vector3 (AmbientManager.Instance.currentSkybox.position.x, AmbientManager.Instance.currentSkybox.position.y, -70f);
		}

		AmbientManager.Instance.SetParameters ();
		smoothCamera.particleRef.courtain.Play ("Cortina_OPEN");
		SettingsManager.SaveGameStats (true);

		// The UI changes after the curtain has been open for 0.5 s.
		yield return new WaitForSeconds (0.5f);

		if (AmbientManager.Instance.changeWorldAndPlay) {
			UIManager.instance.ShowInGame ();
			UIManager.ShowPowerupStatus ();
		}
		else {
			UIManager.instance.ShowShopCommon ();
			UIManager.instance.ShowShopCommonClouds ();
			UIManager.instance.ShowShopPowerups (false);
		}

		if (AmbientManager.Instance.changeWorldAndPlay) {
			// Speed drops to the initial value and SpeedUp brings it back to the old speed over 5
			// s.
			float currentSpeed = curGameSpeed;
			curGameSpeed = initialGameSpeed;
			StartCoroutine (SpeedUp (5f, currentSpeed));
			smoothCamera.stop = false;
			currentMinigameManager.move = true;
			if (currentMinigameType != minigameType.MINIGAME04) {
				smoothCamera.SetMode ((SmoothCamera.mode)SharedInstance ().currentMinigameType);
			}
			else {
				smoothCamera.SetMode (SmoothCamera.mode.MINIGAME04_INTRO);
			}
			for (int i = 0; i < currentMinigameManager.players.Count; i++) {
				currentMinigameManager.players [i].mTransform.position = new Vector3 (currentMinigameManager.players [i].mTransform.position.x, currentMinigameManager.minigameReferenceHeight, currentMinigameManager.players [i].mTransform.position.z);
			}
		}

		isChangingWorld = false;
	}

	/// <summary>
	/// Eases curGameSpeed toward endSpeed. t grows by deltaTime / time, and each step lerps from
	/// the speed already reached, so most of the change comes early. Paused frames do not advance
	/// t.
	/// </summary>
	IEnumerator SpeedUp (float time, float endSpeed)
	{
		speedUpAfterWorldChange = true;
		float t = 0f;
		float rate = 1f / time;
		while (t < 1f) {
			if (!isPaused) {
				curGameSpeed = Mathf.Lerp (curGameSpeed, endSpeed, t);
				t += Time.deltaTime * rate;
			}
			yield return new WaitForSeconds (Time.deltaTime);
		}
		// The exact target is set at the end, then normal speed increases resume.
		curGameSpeed = endSpeed;
		speedUpAfterWorldChange = false;
	}

	void EnableMinigameChange () {
		justChangedMinigame = false;
	}

	/// <summary>
	/// One medallion revive per game. GameOver's revive path sets it, and ResetGame and EndGame
	/// clear it.
	/// </summary>
	bool medallionUsed = false;
	
	/// <summary>
	/// Enters PLAYING and sets gravity, leaderboard data, animations, camera, stats and music. With
	/// showCountDown the animations are only reset, because ResumeGame starts them after the
	/// countdown.
	/// </summary>
	public void StartGame (bool showCountDown = false)
	{
		if(currentGameState == gameState.HOOK){
			hookManager.Hide ();
		}

		currentGameState = gameState.PLAYING;
		// Tells AdManager that a game started, when it exists.
		if(AdManager.Instance){
			AdManager.Instance.GamePlayed ();
		}
		
		GoogleAnalytics.Client.SendEventHit("Games", "Start", string.Empty, -1);

		if (currentMinigameManager.forcedGravity != 0) {
		    gravity = currentMinigameManager.forcedGravity;
		}
		else {
		    gravity = REGULAR_GRAVITY;
		}

		// Practice mode compares against the best for the current discipline.
		if (FacebookManager.Instance) {
		    levelManager.maxScoreToCheck = SharedInstance().MaxScore;
		    if (SharedInstance().practiceMode) {
				switch (SharedInstance().currentMinigameType) {
				    case minigameType.MINIGAME01:
						levelManager.maxScoreToCheck = SharedInstance().MaxScoreMG1;
						break;
				    case minigameType.MINIGAME02:
						levelManager.maxScoreToCheck = SharedInstance().MaxScoreMG2;
						break;
				    case minigameType.MINIGAME04:
						levelManager.maxScoreToCheck = SharedInstance().MaxScoreMG4;
						break;
				}
		    }

		    levelManager.SetLeaderboardUsersForCurrentGame (FacebookManager.Instance.GenerateUsersForLeaderboard (GetCurrentLeaderboard ()));
		}
		
		// Any obstacle left from a previous death is reset.
		if (deathObstacle) {
			deathObstacle.Reset ();
		}
		deathObstacle = null;

		// Without a countdown the run starts now, the per-game allowances are restored and the
		// single-use menu opens.
		if (!showCountDown) {
		    switch (currentMinigameType) {
			case minigameType.MINIGAME01:
			    MG01AnimController.Run ();
			    collectableManager.AddValue (CollectableManager.statType.MINIGAME01_PLAYED, 1);
			    break;
			case minigameType.MINIGAME02:
			    MG02AnimController.Run ();
			    collectableManager.AddValue (CollectableManager.statType.MINIGAME02_PLAYED, 1);
			    break;
			case minigameType.MINIGAME04:
			    MG04AnimController.Run (false);
			    collectableManager.AddValue (CollectableManager.statType.MINIGAME04_PLAYED, 1);
			    break;
		    }

			if (currentMinigameType != minigameType.MINIGAME04) {
				for(int i = 0; i < currentMinigameManager.players.Count; i++){
					currentMinigameManager.players[i].audioPlayer.RunSwim();
				}
			}

		    smoothCamera.lookAt = false;
		    StartCoroutine (smoothCamera.SetAnimatorState ("IDLE", 0f, true));

			currentRevivesLeft = revivesAllowed;
			currentDiamondRevivesLeft = diamondRevivesAllowed;
			currentBombsLeft = bombsAllowed;

			// A sensitivity of 10 is replaced by lastSensitivity.
			if (Accelerometer.Instance.sensitivity == 10) {
				Accelerometer.Instance.sensitivity = Accelerometer.Instance.lastSensitivity;
			}
		    
		    if (!isTutorialActive)
				UIManager.ShowSingleUse (true, 0);
		}
		else {
		    switch (currentMinigameType) {
			case minigameType.MINIGAME01:
			    MG01AnimController.Reset (false);
			    collectableManager.AddValue (CollectableManager.statType.MINIGAME01_PLAYED, 1);
			    break;
			case minigameType.MINIGAME02:
			    MG02AnimController.Reset (false);
			    collectableManager.AddValue (CollectableManager.statType.MINIGAME02_PLAYED, 1);
			    break;
			case minigameType.MINIGAME04:
			    collectableManager.AddValue (CollectableManager.statType.MINIGAME04_PLAYED, 1);
			    break;
		    }
			StartCoroutine (smoothCamera.SetAnimatorState ("IDLE", .99f, true));
		}

		// The cosmetic achievement is sent at most once per call, however many players wear one.
		bool achievementGiven = false;
		for (int i = 0; i < currentMinigameManager.players.Count; i++) {
			if(currentMinigameManager.players[i].Accelerometer)
				currentMinigameManager.players[i].Accelerometer.Calibrate ();
		    currentMinigameManager.players[i].shield.SendMessage ("CancelIntermittence", false, SendMessageOptions.DontRequireReceiver);
		    currentMinigameManager.players [i].magnet.SendMessage ("CancelIntermittence", false, SendMessageOptions.DontRequireReceiver);

		    if (currentMinigameManager.players [i].currentCosmetic != PlayerController.cosmetic.NONE && !achievementGiven) {
				GameSocialManager.CompleteAchievement ("ACHIEVEMENT_ID_11", true);
				achievementGiven = true;
		    }
		}

		AmbientManager.SetEnabled (true);

		if (currentMinigameType != minigameType.MINIGAME04) {
			smoothCamera.SetMode ((SmoothCamera.mode)currentMinigameType);
		}
		else {
			smoothCamera.SetMode (SmoothCamera.mode.MINIGAME04_INTRO);
		}

	    // The T-track probability is set again for each game outside the tutorial.
	    if (!isTutorialActive) {
			levelManager.SetCurrentTTrackProbability (levelManager.TTrackProc);
	    }

		collectableManager.AddValue (CollectableManager.statType.GAMES_STARTED, 1);
		
		// Stored so MinigameSwitch can detect a full lap back to this discipline.
		initialMinigame = (int)currentMinigameType;
		
		LaunchMusic ();
	}
	
	/// <summary>
	/// Fades out menu music and restarts the main theme from the top.
	/// </summary>
	internal void LaunchMusic () {
			AudioManager.Instance.FadeOutClip(AudioManager.Instance.menuMusic [AudioManager.Instance.menuMusicIndex], AudioManager.soundType.MUSIC);
			AudioManager.Instance.StopClip(AudioManager.Instance.mainMusic [AudioManager.Instance.mainMusicIndex], AudioManager.soundType.MUSIC);
			AudioManager.Instance.PlayClip(AudioManager.Instance.mainMusic [AudioManager.Instance.mainMusicIndex], true, AudioManager.soundType.MUSIC);
	}
	
	/// <summary>
	/// Moves the game to MENU after a death, undoing trampoline, magnet and shield effects, then
	/// starts the revive wait.
	/// </summary>
	public void GameOver ()
	{
		Time.timeScale = 1f;

		// A trampoline jump gives back the speed it saved and turns gravity on.
		if (isTrampolineBoostActive) {
			CurGameSpeed = gameSpeedBeforeBoost;
			isGravityActive = true;
			isTrampolineBoostActive = false;
		}
	
		if (isMagnetActive) {
			IsMagnetActive = false;
		}
		if (isTemporaryShieldActive) {
			IsTemporaryShieldActive = false;
		}
		
		// Only cycling needs its swipe input turned off.
		switch (currentMinigameType) {
			case minigameType.MINIGAME01:
				break;
			case minigameType.MINIGAME02:
				minigame02Manager.DeactivateSwipe ();
				break;
			case minigameType.MINIGAME03:
				break;
		}

		UIManager.ToggleFacebookSpot (false);
		UIManager.HidePowerupStatus ();
		AmbientManager.SetEnabled (false);
		currentGameState = gameState.MENU;

		// The revive decision starts after a 5 s wait.
		StartCoroutine (SharedInstance().WaitAndShowRevive (5f, true));
	}
	
	/// <summary>
	/// Decides what follows a death: a medallion revive, a revive or bomb offer with a countdown,
	/// or the end of the game after wait seconds. EndGame is started by name so ReviveGame and
	/// ThrowBomb can stop it by name.
	/// </summary>
	public IEnumerator WaitAndShowRevive (float wait, bool waitAtStart = false)
	{
		// The state is checked before and after the wait because a revive or bomb may bring the
		// game back to PLAYING in between.
		if (waitingForRevive || currentGameState == gameState.PLAYING)
			yield break;

		if (waitAtStart) {
			yield return new WaitForSeconds (wait);
		}	
		
		if (waitingForRevive || currentGameState == gameState.PLAYING)
			yield break;
		
		// Marks this death as handled so later calls return.
		waitingForRevive = true;

		// An owned medallion revives once per game and ends this coroutine. No EndGame is started.
		if (hasMedallion && !medallionUsed && !isTutorialActive) {
		    UIManager.ShowMedallionused ();
		    medallionUsed = true;
		    yield break;
		}

		if (isReviveActive && !isTutorialActive) {
		    // Revive and bomb offers need both shop stock and a per-game allowance left.
		    if ((ShopManager.instance.ReviveCount > 0 && currentRevivesLeft > 0) || (ShopManager.instance.BombCount > 0 && currentBombsLeft > 0)) {
				UIManager.instance.StopAllCoroutines ();
				UIManager.ShowSingleUse (false, 0);
				// The single-use menu hides 0.5 s before the revive time runs out.
				UIManager.instance.StartCoroutine ("HideSingleUse", timeToRevive - 0.5f);
				yield return new WaitForSeconds (1f);
		    }
		    
		    if (currentGameState == gameState.PLAYING)
				yield break;

		    // The revive countdown only starts in MENU, unpaused and outside a bomb flight.
		    if (currentGameState == gameState.MENU && !isPaused && !isBombBoostActive) {
		    	if (currentDiamondRevivesLeft > 0 || ((ShopManager.instance.ReviveCount > 0 && currentRevivesLeft > 0) || (ShopManager.instance.BombCount > 0 && currentBombsLeft > 0))) {
					AudioManager.Instance.PitchOutClip (AudioManager.Instance.mainMusic [AudioManager.Instance.mainMusicIndex], AudioManager.soundType.MUSIC, 0.6f, 3f);
					// Diamond revive cost doubles with each use: with 2 allowed, the first costs
					// 2^0 = 1 and the second 2^1 = 2.
					if (currentDiamondRevivesLeft > 0)
						UIManager.ShowDead (totalDiamonds, (int)Mathf.Pow (2, (diamondRevivesAllowed - currentDiamondRevivesLeft)));
					// EndGame(true) waits for the revive countdown before finishing.
					StartCoroutine ("EndGame", true);
				} else {
				    yield return new WaitForSeconds (wait);
					StartCoroutine ("EndGame", false);
				}
		    } else {
				yield return new WaitForSeconds (wait);
				StartCoroutine ("EndGame", false);
		    }
		} else {
		    yield return new WaitForSeconds (wait);
			StartCoroutine ("EndGame", false);
		}

		// The score is sent before any EndGame is cancelled.
		if (FacebookManager.Instance) {
		    FacebookManager.Instance.SendScore (singleScore, GetCurrentLeaderboard ());
		}

		// If a revive or bomb has already happened, the pending EndGame is stopped.
		if(currentMinigameManager.players[0].isAlive || isBombBoostActive){
		    StopCoroutine ("EndGame");
		}
	}
	
	/// <summary>
	/// Plays the death for every player in playersToDie, chosen by hit side and killer. It then
	/// freezes other obstacles, aims the camera, calls GameOver, reports the death when a track is
	/// under the lead player, and empties playersToDie.
	/// </summary>
	private IEnumerator PerformKilling (Obstacle.obstacleType killer)
	{
		// Waits to the end of the frame so every collision of this frame has added its player to
		// playersToDie.
		yield return new WaitForEndOfFrame ();
		
		// The tide comes back on for the death.
		AmbientManager.Instance.stopTide = false;
		AmbientManager.Instance.isTideActive = true;
		for(int i = 0; i < currentMinigameManager.players.Count; i++){
			if(currentMinigameManager.players[i] != null){
				currentMinigameManager.players[i].audioPlayer.CancelRun();
				currentMinigameManager.players[i].audioPlayer.CancelCrouchDive();
			}
		}
		smoothCamera.SetMode((SmoothCamera.mode)currentMinigameType);

		bool assignLookAt = true;
		
		// Tutorial deaths are counted for the tutorial manager.
		if (isTutorialActive) {
		    tutorialManager.TutorialDeaths++;
		}

		Tide tide = null;

		if (deathObstacle) {
			tide = deathObstacle.GetComponent<Tide> ();
		}

		// The lead swimmer's tide follows the killing tide.
		if (currentMinigameType == minigameType.MINIGAME04 && deathObstacle != null && tide != null && playersToDie [0] != null) {
		    playersToDie [0].tide.SetTideActive (tide.isActive);
		}
		
		switch (currentMinigameType) {
		    case minigameType.MINIGAME01:
				for (int i = 0; i < minigame01Manager.players.Count; i++) {
				    if (minigame01Manager.players [i] != null && !playersToDie.Contains (minigame01Manager.players [i])) {
						minigame01Manager.players [i].shadow.gameObject.SetActive (false);
						minigame01Manager.players [i].isAlive = false;
						// MINIGAME01 runners not in playersToDie also stop: those below
						// PlayerHeight skid, and those above fall back 0.7 units and are lowered
						// to 0.07 over 0.5 s.
						if (minigame01Manager.players [i].mTransform.localPosition.y < PlayerHeight) {
						    MG01AnimController.PlayAnimation (MG01AnimController.GetAnimatorController (minigame01Manager.players [i].currentCharacter).Animator, "DERRAPE", 0, 0f);
						} else {
						    MG01AnimController.PlayAnimation (MG01AnimController.GetAnimatorController (minigame01Manager.players [i].currentCharacter).Animator, "DEATH_AIR", 0, 0f);
						    minigame01Manager.players [i].mTransform.localPosition = minigame01Manager.players [i].mTransform.localPosition + minigame01Manager.players [i].mTransform.forward * -.7f;
						    StartCoroutine (minigame01Manager.players [i].Raise (minigame01Manager.players [i].mTransform.localPosition.y, .07f, .5f));
						}
				    }
				}
				MG01AnimController.Instance.smartAnimator.SendMessage ("SetGlasses", false, SendMessageOptions.DontRequireReceiver);
				break;
		    case minigameType.MINIGAME02:
				MG02AnimController.Instance.smartAnimator.SendMessage ("SetGlasses", false, SendMessageOptions.DontRequireReceiver);
				break;
		    case minigameType.MINIGAME04:
				MG04AnimController.Instance.buzoAnimator.SendMessage ("SetGlasses", false, SendMessageOptions.DontRequireReceiver);
				break;
		}
		// Turns on tide objects on the first three tracks. It expects at least three entries in
		// trackList.
		for (int i = 0; i < 3; i++) {
			if (levelManager.trackList [i] != null) {
				for (int j = 0; j < levelManager.trackList [i].tideObjects.Count; j++) {
					if (levelManager.trackList [i].tideObjects [j] != null) {
						levelManager.trackList [i].tideObjects [j].enabled = true;
						levelManager.trackList [i].tideObjects [j].SetTideActive (true);
					}
				}
			}
		}
		
		// These flags choose the longer death sequences handled after the hit-side switch below.
		bool deathByHammock = false;
		bool deathByVehicle = false;
		bool deathByVolley = false;
		bool deathByOctopus = false;
		bool deathByCrocodile = false;
		bool deathByBomb = false;
		bool deathByOrca = false;
		bool deathByTentacle = false;
		bool deathByNarval = false;

		for (int i = 0; i < playersToDie.Count; i++) {
		    if (playersToDie [i] != null) {
				playersToDie [i].isAlive = false;
				playersToDie [i].moveDirection = Vector3.zero;
				playersToDie [i].SendMessage ("ToggleAccelerometer", false, SendMessageOptions.DontRequireReceiver);
				
				// Players outside swimming step back 1 unit so the death pose does not overlap the
				// obstacle.
				if (currentMinigameType != minigameType.MINIGAME04) {
				    playersToDie [i].mTransform.localPosition -= 1f * playersToDie [i].mTransform.forward;
				}

				// A hole always counts as a front hit.
				if (killer == Obstacle.obstacleType.HOLE) {
				    playersToDie [i].currentHitSide = PlayerController.hitSide.FRONT;
				}
				
				// Side hits map each special killer to its flag. Other killers play the side death
				// on every controller, and a jumping swimmer is moved 4.5 units sideways and 11.5
				// forward over 1.2 s.
				switch (playersToDie [i].currentHitSide) {
				    case PlayerController.hitSide.LEFT:
						if (killer == Obstacle.obstacleType.SURFACE) {
						    MG04AnimController.Death ("DEATH_FROM_ABOVE");
						} else if (killer == Obstacle.obstacleType.HAMMOCK) {
						    deathByHammock = true;
						} else if (killer == Obstacle.obstacleType.VOLLEY_NET) {
						    deathByVolley = true;
						} else if (killer == Obstacle.obstacleType.OCTOPUS) {
						    deathByOctopus = true;
						} else if (killer == Obstacle.obstacleType.CROCODILE) {
						    deathByCrocodile = true;
						} else if (killer == Obstacle.obstacleType.ORCA) {
						    deathByOrca = true;
						} else if (killer == Obstacle.obstacleType.TENTACLE) {
						    deathByTentacle = true;
						} else if (killer == Obstacle.obstacleType.BOMB) {
						    deathByBomb = true;
						} else if (killer == Obstacle.obstacleType.NARVAL) {
						    deathByNarval = true;
						} else if (currentMinigameType == minigameType.MINIGAME01 && killer == Obstacle.obstacleType.VEHICLE) {
						    deathByVehicle = true;
						} else {
						    MG01AnimController.Death (playersToDie [i].currentCharacter, "DEATH_HIT_LEFT", 0, 0f);
						    MG02AnimController.Death ("DEATH_LEFT");
						    if (currentMinigameType == minigameType.MINIGAME04) {
								if (killer == Obstacle.obstacleType.MINE || killer == Obstacle.obstacleType.SHARK) {
								    MG04AnimController.Death ("DEATH_ON_CAMERA");
								} else {
								    MG04AnimController.Death ("DEATH_LEFT");
								    if (playersToDie [i].isJumping) {
										playersToDie [i].mTransform.localEulerAngles = Vector3.zero;
										if (minigame04Manager.players [0] != null) {
										    StartCoroutine (minigame04Manager.players [0].SimpleMoveXAxis (minigame04Manager.players [0].mTransform.localPosition.x, 4.5f, 1.2f));
										    StartCoroutine (minigame04Manager.players [0].SimpleMoveZAxis (minigame04Manager.players [0].mTransform.localPosition.z, 11.5f, 1.2f));
										}
										playersToDie [i].tide.enabled = true;
										playersToDie [i].tide.SetTideActive (true);
								    }
								}
						    }
						}
						break;
				    case PlayerController.hitSide.RIGHT:
						if (killer == Obstacle.obstacleType.SURFACE) {
						    MG04AnimController.Death ("DEATH_FROM_ABOVE");
						} else if (killer == Obstacle.obstacleType.HAMMOCK) {
						    deathByHammock = true;
						} else if (killer == Obstacle.obstacleType.VOLLEY_NET) {
						    deathByVolley = true;
						} else if (killer == Obstacle.obstacleType.OCTOPUS) {
						    deathByOctopus = true;
						} else if (killer == Obstacle.obstacleType.CROCODILE) {
						    deathByCrocodile = true;
						} else if (killer == Obstacle.obstacleType.ORCA) {
						    deathByOrca = true;
						} else if (killer == Obstacle.obstacleType.TENTACLE) {
						    deathByTentacle = true;
						} else if (killer == Obstacle.obstacleType.BOMB) {
						    deathByBomb = true;
						} else if (killer == Obstacle.obstacleType.NARVAL) {
						    deathByNarval = true;
						} else if (currentMinigameType == minigameType.MINIGAME01 && killer == Obstacle.obstacleType.VEHICLE) {
						    deathByVehicle = true;
						} else {
						    MG01AnimController.Death (playersToDie [i].currentCharacter, "DEATH_HIT_RIGHT", 0, 0f);
						    MG02AnimController.Death ("DEATH_RIGHT");
						    if (currentMinigameType == minigameType.MINIGAME04) {
								if (killer == Obstacle.obstacleType.MINE || killer == Obstacle.obstacleType.SHARK) {
								    MG04AnimController.Death ("DEATH_ON_CAMERA");
								} else {
								    MG04AnimController.Death ("DEATH_RIGHT");
								    if (playersToDie [i].isJumping) {
										playersToDie [i].mTransform.localEulerAngles = Vector3.zero;
										if (minigame04Manager.players [0] != null) {
										    StartCoroutine (minigame04Manager.players [0].SimpleMoveXAxis (minigame04Manager.players [0].mTransform.localPosition.x, -4.5f, 1.2f));
										    StartCoroutine (minigame04Manager.players [0].SimpleMoveZAxis (minigame04Manager.players [0].mTransform.localPosition.z, 11.5f, 1.2f));
										}
										playersToDie [i].tide.enabled = true;
										playersToDie [i].tide.SetTideActive (true);
								    }
								}
						    }
						}
						break;
				    // Every other hit side is handled by killer type alone.
				    case PlayerController.hitSide.FRONT:
				    case PlayerController.hitSide.TOP:
				    case PlayerController.hitSide.BOTTOM:
				    case PlayerController.hitSide.BACK:
				    case PlayerController.hitSide.NONE:
				    default:
						switch (killer) {
						    case Obstacle.obstacleType.VEHICLE:
								if (currentMinigameType == minigameType.MINIGAME01) {
								    deathByVehicle = true;
								} else if (currentMinigameType == minigameType.MINIGAME02) {
								    MG02AnimController.Death ("DEATH_REGULAR_OBSTACLE");
								    StartCoroutine (MG02AnimController.Instance.PlayStarParticles (playersToDie [i]));
								    assignLookAt = false;
								}
								break;
						    case Obstacle.obstacleType.SURFACE:
								MG04AnimController.Death ("DEATH_FROM_ABOVE");
								break;
						    case Obstacle.obstacleType.BOMB:
								deathByBomb = true;
								break;
						    // A wall death turns off gravity and keeps the camera where it is.
						    case Obstacle.obstacleType.WALL:
								isGravityActive = false;
								assignLookAt = false;
								break;
						    case Obstacle.obstacleType.REGULAR_OBSTACLE:
						    default:
								// Pink and Smart characters are pushed 1 and 0.5 units forward so
								// their death pose reaches the obstacle.
								if (playersToDie [i].currentCharacter == PlayerController.character.PINK) {
								    playersToDie [i].mTransform.localPosition = playersToDie [i].mTransform.localPosition + playersToDie [i].mTransform.forward * 1f;
								} else if (playersToDie [i].currentCharacter == PlayerController.character.SMART) {
								    playersToDie [i].mTransform.localPosition = playersToDie [i].mTransform.localPosition + playersToDie [i].mTransform.forward * .5f;
								}
								
								MG01AnimController.Death (playersToDie [i].currentCharacter, "DEATH_REGULAR_OBSTACLE", 0, 0f);
								if (currentMinigameType == minigameType.MINIGAME02) {
								    MG02AnimController.Death ("DEATH_REGULAR_OBSTACLE");
								    StartCoroutine (MG02AnimController.Instance.PlayStarParticles (playersToDie [i]));
								    assignLookAt = false;
								}
								// Swimmers choose the air, from-below or front death by their
								// state.
								if (playersToDie [i].isJumping) {
									MG04AnimController.Death ("DEATH_AIR");
								} else if (playersToDie [i].isCrouching) {
									MG04AnimController.Death ("DEATH_FROM_BELOW");
								} else {
									MG04AnimController.Death ("DEATH_FRONT");
								}
								// A T-wall death is remembered by the cycling manager for
								// StartBomb.
								if (killer == Obstacle.obstacleType.T_WALL) {
								    minigame02Manager.diedAgainstT = true;
								}
								break;
						    case Obstacle.obstacleType.DODGE_OBSTACLE:
								MG01AnimController.Death (playersToDie [i].currentCharacter, "DEATH_REGULAR_OBSTACLE", 0, 0f);
								MG02AnimController.Death ("DEATH_DODGE_OBSTACLE");
								if (playersToDie [i].isJumping) {
									MG04AnimController.Death ("DEATH_AIR");
								} else if (playersToDie [i].isCrouching) {
									MG04AnimController.Death ("DEATH_FROM_BELOW");
								} else {
									MG04AnimController.Death ("DEATH_FRONT");
								}
								playersToDie [i].mTransform.localPosition -= new Vector3 (0f, 0f, .5f);
								break;
						    case Obstacle.obstacleType.CROUCH_OBSTACLE:
								MG02AnimController.Death ("DEATH_CROUCH_OBSTACLE");
								break;
						    // A fall starts its own revive wait after 0.5 s instead of posing.
						    case Obstacle.obstacleType.FALLING:
								StartCoroutine (SharedInstance().WaitAndShowRevive (.5f, false));
								assignLookAt = false;
								break;
						    case Obstacle.obstacleType.HOLE:
								assignLookAt = false;
								MG02AnimController.Death ("DEATH_HOLE");
								break;
						    case Obstacle.obstacleType.VOLLEY_NET:
								deathByVolley = true;
								break;
						    case Obstacle.obstacleType.HAMMOCK:
								deathByHammock = true;
								break;
						    // Mines and sharks lower the swimmer to y 0 and, outside the middle
						    // lane, to x 0 in 0.1 s for the on-camera death.
						    case Obstacle.obstacleType.MINE:
						    case Obstacle.obstacleType.SHARK:
								if (killer == Obstacle.obstacleType.SHARK && deathObstacle && deathObstacle.anim) {
								    deathObstacle.anim.SetTrigger ("ONSLAUGHT");
								}
								playersToDie [i].tide.SetTideActive (false);

								playersToDie [i].tide.enabled = false;

								if (playersToDie [0] != null) {
										playersToDie [0].StopAllCoroutines ();
										StartCoroutine (playersToDie [0].Raise (playersToDie [0].mTransform.position.y, 0f, .1f));
										if (playersToDie[0].currentLane != PlayerController.lane.MIDDLE) {
											StartCoroutine(playersToDie[0].SimpleMoveXAxis(playersToDie[0].mTransform.position.x, 0, .1f));
										}
								}

								MG04AnimController.Death ("DEATH_ON_CAMERA");
								smoothCamera.SetMode ((SmoothCamera.mode)currentMinigameType);
								assignLookAt = false;
								break;
						    case Obstacle.obstacleType.JELLYFISH:
								MG04AnimController.Death ("DEATH_JELLYFISH");
								playersToDie [i].particleEffects.GetParticleSystem (ParticleEffects.effect.ELECTRIFY, ParticleEffects.color.WALL_BLUE).Play (true);
								break;
						    case Obstacle.obstacleType.OCTOPUS:
								deathByOctopus = true;
								break;
						    case Obstacle.obstacleType.SQUID:
								MG04AnimController.Death ("DEATH_AIR");
								break;
						    case Obstacle.obstacleType.CROCODILE:
								deathByCrocodile = true;
								break;
						    case Obstacle.obstacleType.ORCA:
								deathByOrca = true;
								break;
						    case Obstacle.obstacleType.TENTACLE:
								deathByTentacle = true;
								break;
						    case Obstacle.obstacleType.NARVAL:
								deathByNarval = true;
								break;
						}
						break;
				}
				
				// Hammock deaths hide the player, drop a magnet the player carries, and play the
				// hammock clip. Each death flag is cleared after use so it only applies to this
				// player.
				if (deathByHammock) {
				    playersToDie [i].SendMessage ("SetRenderer", false, SendMessageOptions.DontRequireReceiver);
				    if (isMagnetActive && magnet.carryingPlayer == playersToDie [i]) {
						playersToDie [i].SetupMagnet (false, true);
				    }
				    switch (currentMinigameType) {
						case minigameType.MINIGAME01:
						    StartCoroutine (MG01AnimController.Instance.PlayHammockAnim (playersToDie [i]));
						    break;
						case minigameType.MINIGAME02:
						    StartCoroutine (MG02AnimController.Instance.PlayHammockAnim (playersToDie [i]));
						    break;
					}
				    assignLookAt = false;
				    deathByHammock = false;
				}

				if (deathByVehicle) {
					MG01AnimController.Death (playersToDie [i].currentCharacter, "VOLLEY_BOUNCE", 0, 0f);
				    assignLookAt = false;
				    // Vehicle victims are moved to local z 0 and raised to 3 at x 0 in 0.1 s.
				    playersToDie [i].mTransform.localPosition = new Vector3 (playersToDie [i].mTransform.localPosition.x, playersToDie [i].mTransform.localPosition.y, 0);
					StartCoroutine (playersToDie [i].Raise (playersToDie [i].mTransform.localPosition.y, 3f, .1f));
					StartCoroutine (playersToDie [i].SimpleMoveXAxis (playersToDie [i].mTransform.localPosition.x, 0, .1f));
				    deathByVehicle = false;
				}
				
				if (deathByVolley) {
				    isGravityActive = false;
				    // Volley deaths turn off gravity and set the player 1.5 units up at their own
				    // x. Cyclists are centred at x 0 instead.
				    playersToDie [i].mTransform.localPosition = playersToDie [i].mTransform.right * playersToDie [i].mTransform.localPosition.x + playersToDie [i].mTransform.up * 1.5f + playersToDie [i].mTransform.forward * 0f;
				    if (currentMinigameType == minigameType.MINIGAME02) {
						playersToDie [i].mTransform.localPosition = playersToDie [i].mTransform.right * 0f + playersToDie [i].mTransform.up * playersToDie [i].mTransform.localPosition.y + playersToDie [i].mTransform.forward * 0f;
				    }
				    MG01AnimController.Death (playersToDie [i].currentCharacter, "DEATH_VOLLEY_NET", 0, 0f);
				    MG02AnimController.Death ("DEATH_VOLLEY_NET");
				    assignLookAt = false;
				}
				
				// The player is placed 2.2 units in front of the octopus.
				if (deathByOctopus) {
				    playersToDie [i].mTransform.position = deathObstacle.mTransform.position - Vector3.forward * 2.2f;
				    deathObstacle.SendMessage ("SetTideActive", false, SendMessageOptions.DontRequireReceiver);
				    MG04AnimController.Death ("DEATH_OCTOPUS");
				    assignLookAt = false;
				}

				if (deathByCrocodile) {
				    if (deathObstacle) {
						deathObstacle.Unsoften ();
						playersToDie [i].StopAllCoroutines ();
						// Crocodile, orca and tentacle deaths place the player 5.25, 6 and 1 units
						// before the obstacle after stopping their coroutines.
						playersToDie [i].mTransform.position = playersToDie [i].mTransform.right * deathObstacle.mTransform.position.x + playersToDie [i].mTransform.up * deathObstacle.mTransform.position.y + playersToDie [i].mTransform.forward * (deathObstacle.mTransform.position.z - 5.25f);
				    }
				    MG04AnimController.Death ("DEATH_CROCODILE");
				    assignLookAt = false;
				}

				if (deathByBomb) {
				    switch (currentMinigameType) {
						case minigameType.MINIGAME01:
						    MG01AnimController.BombDeath ();
						    break;
						case minigameType.MINIGAME02:
						    MG02AnimController.BombDeath ();
						    if (minigame02Manager.players [0] != null) {
						    	minigame02Manager.players [0].mTransform.position = new Vector3(minigame02Manager.players [0].mTransform.position.x, .95f, minigame02Manager.players [0].mTransform.position.z);
							}
						    break;
						case minigameType.MINIGAME04:
						    MG04AnimController.BombDeath ();
						    break;
				    }
				    assignLookAt = false;
				}

				if (deathByOrca) {
				    if (deathObstacle) {
						deathObstacle.Unsoften ();
						playersToDie [i].StopAllCoroutines ();
						playersToDie [i].mTransform.position = playersToDie [i].mTransform.right * deathObstacle.mTransform.position.x + playersToDie [i].mTransform.up * deathObstacle.mTransform.position.y + playersToDie [i].mTransform.forward * (deathObstacle.mTransform.position.z - 6);
				    }
				    assignLookAt = false;
				    MG04AnimController.PlayAnimation ("DEATH_AIR", 0, 0.5f);
				}

				if (deathByTentacle) {
				    if (deathObstacle) {
						deathObstacle.Unsoften ();
						playersToDie [i].StopAllCoroutines ();
						playersToDie [i].mTransform.position = playersToDie [i].mTransform.right * deathObstacle.mTransform.position.x + playersToDie [i].mTransform.up * deathObstacle.mTransform.position.y + playersToDie [i].mTransform.forward * (deathObstacle.mTransform.position.z - 1);
				    }
				    assignLookAt = false;
				    MG04AnimController.Death ("DEATH_TENTACLE");
				    playersToDie [i].tide.SetTideActive (false);
				    playersToDie [i].tide.enabled = false;
				    smoothCamera.SetMode (SmoothCamera.mode.TOKYO_TENTACLE_DEATH);
				}

				// The killing obstacle is stopped if it moves.
				if (deathObstacle) {
				    MovingObstacle mobs = deathObstacle.GetComponent<MovingObstacle> ();
				    if (mobs) {
						mobs.KillObstacle ();
				    }
				}

				// Every other moving obstacle in the level freezes.
				for (int k = 0; k < levelManager.trackList.Count; k++) {
				    if (levelManager.trackList [k] != null) {
						for (int j = 0; j < levelManager.trackList [k].movingObstacles.Count; j++) {
						    if (levelManager.trackList [k].movingObstacles [j] != null && levelManager.trackList [k].movingObstacles [j].GetObstacle () && levelManager.trackList [k].movingObstacles [j].GetObstacle () != deathObstacle) {
								levelManager.trackList [k].movingObstacles [j].DisableMovement (false);
						    }
						}
				    }
				}
				
				// Players are lowered to their discipline's reference height over 0.35 s, except
				// for killers whose death already places them.
				switch (currentMinigameType) {
				    case minigameType.MINIGAME01:
						if (killer != Obstacle.obstacleType.VOLLEY_NET && killer != Obstacle.obstacleType.VEHICLE) {
						    StartCoroutine (playersToDie [i].Raise (playersToDie [i].mTransform.localPosition.y, minigame01Manager.minigameReferenceHeight, 0.35f));
						}
						break;
				    case minigameType.MINIGAME02:
						if (killer != Obstacle.obstacleType.BOMB && killer != Obstacle.obstacleType.VOLLEY_NET && killer != Obstacle.obstacleType.FALLING) {
						    StartCoroutine (playersToDie [i].Raise (playersToDie [i].mTransform.localPosition.y, minigame02Manager.minigameReferenceHeight, 0.35f));
						}
						break;
				    case minigameType.MINIGAME04:
						if (killer != Obstacle.obstacleType.MINE && killer != Obstacle.obstacleType.SHARK && killer != Obstacle.obstacleType.SURFACE && killer != Obstacle.obstacleType.CROCODILE && killer != Obstacle.obstacleType.TENTACLE) {

						    playersToDie [i].tide.SetTideActive (false);
						    playersToDie [i].tide.enabled = false;
						    // Swimmers hit while jumping or from the side sink with the tide to
						    // the tide height plus the reference height. Others follow the killing
						    // tide when there is one.
						    if (playersToDie [i].isJumping || playersToDie [i].currentHitSide == PlayerController.hitSide.LEFT || playersToDie [i].currentHitSide == PlayerController.hitSide.RIGHT) {
								StartCoroutine (playersToDie [i].Raise (playersToDie [i].mTransform.localPosition.y, AmbientManager.Instance.tidePos + minigame04Manager.minigameReferenceHeight, 0.35f, false, false, false, true));
						    } else {
								StartCoroutine (playersToDie [i].Raise (playersToDie [i].mTransform.localPosition.y, AmbientManager.Instance.tidePos + minigame04Manager.minigameReferenceHeight, 0.35f, false, false, false, tide ? tide.isActive : false));
						    }
						}
						// A surface death follows the obstacle's tide, or drops the diver holder 1
						// unit when there is none.
						if (killer == Obstacle.obstacleType.SURFACE) {
						    if (tide) {
								if(playersToDie[0] != null){
									playersToDie[0].tide.SetTideActive(tide.isActive);
								}
						    } else {
								SharedInstance().minigame04Manager.buzoHolder.localPosition -= Vector3.up;
						    }
						} else if (killer == Obstacle.obstacleType.BOMB || killer == Obstacle.obstacleType.OCTOPUS) {
						    if (playersToDie [0] != null) {
								playersToDie [0].tide.SetTideActive (true);
						    }
						}
						break;
				}
				
				if (playersToDie [i].shadow) {
				    playersToDie [i].shadow.gameObject.SetActive (false);
				}
		    }
		}
		
		collectableManager.AddValue (CollectableManager.statType.DEATHS, 1);
		
		// Without a special pose, the camera looks at the average position of up to three victims,
		// using the first victim's z.
		if (assignLookAt) {
		    smoothCamera.Animator (false);
		    if (playersToDie.Count == 1) {
		    	if (playersToDie [0] != null)
					smoothCamera.lookAtTarget.position = playersToDie [0].mTransform.position;
		    }
		    else if (playersToDie.Count == 2) {
		    	if (playersToDie [0] != null && playersToDie [1] != null)
					smoothCamera.lookAtTarget.position = new Vector3 ((playersToDie [0].mTransform.position.x + playersToDie [1].mTransform.position.x) / 2, (playersToDie [0].mTransform.position.y + playersToDie [1].mTransform.position.y) / 2, playersToDie [0].mTransform.position.z);
		    }
		    else if (playersToDie.Count == 3) {
				if (playersToDie [0] != null && playersToDie [1] != null && playersToDie [2] != null)
					smoothCamera.lookAtTarget.position = new Vector3 ((playersToDie [0].mTransform.position.x + playersToDie [1].mTransform.position.x + playersToDie [2].mTransform.position.x) / 3, (playersToDie [0].mTransform.position.y + playersToDie [1].mTransform.position.y + playersToDie [2].mTransform.position.y) / 3, playersToDie [0].mTransform.position.z);
		    }
		    smoothCamera.lookAt = true;
		}
		
		GameOver ();
		
		// Layer 9 only. The ray starts 2 units above the lead player and reaches 20 down, and
		// without a Track hit the report is skipped.
		int layerMask = (1 << 9);
		RaycastHit hit = new RaycastHit ();
		if(currentMinigameManager.players[0]){
			Physics.Raycast (currentMinigameManager.players [0].mTransform.position + 2f * Vector3.up, Vector3.down, out hit, 20f, layerMask);
			if (!hit.transform || !hit.transform.CompareTag ("Track")) {
				playersToDie.Clear ();
				yield break;
			}
		}

		// The reason joins the hit side and the obstacle name, for example "FRONT_" followed by
		// the name.
		string deathObstacleName = string.Empty;
		if (deathObstacle) deathObstacleName = deathObstacle.obsName.ToString ();
		string deathReason = string.Empty;
		if (playersToDie[0] != null) {
			deathReason = playersToDie[0].currentHitSide.ToString () + "_" + deathObstacleName;
		}

		// The track name is cut before the first '(' so instance suffixes are left out.
		GoogleAnalytics.Client.SendEventHit("Death", AmbientManager.Instance.currentWorld.ToString(), hit.transform.name.Split(new char[]{'('})[0] + ":" + deathObstacleName, -1);
		// The death report sends the discipline as a number starting at 1, with that discipline's
		// play time.
		switch (currentMinigameType) {
			case minigameType.MINIGAME01:
				SendDeathValues.sendDeath(this, ((int)currentMinigameType) + 1, curGameSpeed, hit.transform.name.Split(new char[]{'('})[0], (int)totalTimePlayedMG01, singleScore, (int)playersToDie[0].currentLane, deathReason);
				break;
			case minigameType.MINIGAME02:
				SendDeathValues.sendDeath(this, ((int)currentMinigameType) + 1, curGameSpeed, hit.transform.name.Split(new char[]{'('})[0], (int)totalTimePlayedMG02, singleScore, 0, deathReason);
				break;
			case minigameType.MINIGAME04:
				SendDeathValues.sendDeath(this, ((int)currentMinigameType) + 1, curGameSpeed, hit.transform.name.Split(new char[]{'('})[0], (int)totalTimePlayedMG04, singleScore, (int)playersToDie[0].currentLane, deathReason);
				break;
		}

		playersToDie.Clear ();
	}
	
	/// <summary>
	/// Finishes the game after an optional revive countdown: it records scores, counters and stats,
	/// saves, and shows the end screen and jingle. ReviveGame and ThrowBomb may stop it by name
	/// before it ends.
	/// </summary>
	private IEnumerator EndGame (bool wait)
	{
		// Does nothing if the lead player is alive again or a bomb is flying.
		if(currentMinigameManager.players[0].isAlive || isBombBoostActive)
			yield break;

		curTimeToRevive = timeToRevive;
		// With wait, FixedUpdate counts curTimeToRevive down and this loop waits for it to reach
		// 0.
		if (wait) {
			reviveTimeRunOut = true;
			while (curTimeToRevive > 0f) {
				yield return new WaitForSeconds (Time.deltaTime);
			}
		}
		reviveTimeRunOut = false;
		curTimeToRevive = timeToRevive;
		
		// A player with no magnet level is pointed to the shop.
		if (magnetLevel == 0 ) {
			UIManager.ActivateTutorialShop ();
		}
		
		UIManager.instance.HideInGame ();
		
		bool isNewRecord = false;
		
		// Only a normal game can set a new record and play the record jingle.
		if (!practiceMode) {
			if (maxScore < singleScore) {
				isNewRecord = true;
			}
			maxScore = Mathf.Max (maxScore, singleScore);
			UIManager.UpdateMaxScore (maxScore);
		}
		else {
			switch (currentMinigameType) {
				case minigameType.MINIGAME01:
					maxScoreMG1 = Mathf.Max (maxScoreMG1, singleScore);
			   		UIManager.UpdateMaxScore (maxScoreMG1);
					break;
				case minigameType.MINIGAME02:
					maxScoreMG2 = Mathf.Max (maxScoreMG2, singleScore);
			   		UIManager.UpdateMaxScore (maxScoreMG2);
					break;
				case minigameType.MINIGAME04:
					maxScoreMG4 = Mathf.Max (maxScoreMG4, singleScore);
			   		UIManager.UpdateMaxScore (maxScoreMG4);
					break;
			}
		}
		
		Time.timeScale = 1f;
		isGravityActive = true;
		catchedPowerups = false;

		// Per-game allowances and one-use flags are restored for the next game.
		currentRevivesLeft = revivesAllowed;
		currentDiamondRevivesLeft = diamondRevivesAllowed;
		currentBombsLeft = bombsAllowed;
		IsCoinsx2Active = false;
		medallionUsed = false;
		hasRevived = false;

		if (isTutorialActive) {
			tutorialManager.ResetTutorial ();
		}
		collectableManager.AddValue (CollectableManager.statType.GAMES_COMPLETE, 1);
		totalGamesPlayed++;
		// Each finished game takes one from the games left before a world change.
		curGamesToChangeWorld--;
		
		if (collectableManager) {
		    collectableManager.ResetActiveMissions (false);
		    SettingsManager.SaveMissionList (false);
		    SettingsManager.SaveAchievementList (false);
		}
		
		// Analytics keys carry the game number padded with zeros. The first event sends the
		// boosted score and the second the raw one.
		GoogleAnalytics.Client.SendEventHit("Death", "Distance", "GameNumber_" + Util.PadWithZeros(totalGamesPlayed, Util.PadSizeGames), Mathf.RoundToInt(singleScore));
		GoogleAnalytics.Client.SendEventHit("Death", "RealDistance", "GameNumber_" + Util.PadWithZeros(totalGamesPlayed, Util.PadSizeGames), Mathf.RoundToInt(realSingleScore));
		GoogleAnalytics.Client.SendEventHit("Death", "CoinsEarned", "GameNumber_" + Util.PadWithZeros(totalGamesPlayed, Util.PadSizeGames), singleCoins);
		
		UIManager.HideFacebookSpot ();
		
		SettingsManager.SaveInventory(string.Format("{0}, {1}", name, "EndGame"), false);
		
		SettingsManager.SaveGameStats (true);
		
		// Tutorial deaths restart at once without the end screen.
		if (isTutorialActive) {
			UIManager.instance.Restart ();
			yield break;
		}

		UIManager.ShowEndLevelStatic ();

		AudioManager.Instance.SetPitch (AudioManager.Instance.mainMusic [AudioManager.Instance.mainMusicIndex], AudioManager.soundType.MUSIC, 1f);
		AudioManager.Instance.StopClip (AudioManager.Instance.mainMusic [AudioManager.Instance.mainMusicIndex], AudioManager.soundType.MUSIC);
		AudioManager.Instance.StopClip (AudioManager.Instance.menuMusic [AudioManager.Instance.menuMusicIndex], AudioManager.soundType.MUSIC);

		// The jingle plays only with music on.
		if (settingsManager.isMusicActive) {
		    if (isNewRecord) {
				AudioManager.Instance.PlayClip (AudioManager.Instance.jingleNewRecord, false, AudioManager.soundType.MUSIC, true);
		    }
		    else {
				AudioManager.Instance.PlayClip (AudioManager.Instance.jingleEndGame, false, AudioManager.soundType.MUSIC, true);
		    }
		}
	}
	
	/// <summary>
	/// Advances powerup timers each physics step and ends each powerup when its levelled duration
	/// runs out. Timers stop while a world change is running.
	/// </summary>
	private void CheckPowerupDuration ()
	{
		// Only a picked-up boost is timed here. The initial boost ends in FixedUpdate.
		if (isBoostActive && !isInitialBoostActive) {
			if (!isChangingWorld) {
		    	boostAcumTime += Time.deltaTime;
			}
		    
		    // Control is blocked for the last 0.1 s: with duration 10, level 2 and 2 s per level
		    // the boost ends at 12 and blocks from 11.9.
		    if (boostAcumTime >= boostDuration + (SharedInstance ().boostLevel - 1) * SharedInstance ().secondsForPowerupLevel - 0.1f) {
				if (!controlBlocked)
					controlBlocked = true;
		    }
		    else {
				controlBlocked = false;
		    }
		    
		    if (boostAcumTime >= boostDuration + (SharedInstance ().boostLevel - 1) * SharedInstance ().secondsForPowerupLevel) {
				bool boostDurationOK = true;
				// Near a switch the end is pushed back 1 s at a time: always if the front track is
				// a switch, and for the next track only above speed 50.
				if (levelManager.trackList[0].special == Track.trackSpecial.SWITCH || (levelManager.trackList [1].special == Track.trackSpecial.SWITCH && curGameSpeed > 50f)) {
				    boostAcumTime--;
				    boostDurationOK = false;
				}
				if (boostDurationOK) {
				    IsBoostActive = false;
				    switch (currentMinigameType) {
					case minigameType.MINIGAME01:
					    if (minigame01Manager.initialBoost != null) {
							minigame01Manager.initialBoost.EndEffect ();
					    }
					    MG01AnimController.Run (); 
					    break;
					case minigameType.MINIGAME02:
					    if (minigame02Manager.boost != null) {
							minigame02Manager.boost.EndEffect ();
					    }
					    break;
					case minigameType.MINIGAME04:
					    if (minigame04Manager.boost != null) {
							minigame04Manager.boost.EndEffect ();
					    }
					    break;
				    }
				}
		    }
		}
		
		if (isTemporaryShieldActive) {
			if (!isChangingWorld) {
				tempShieldAcumTime += Time.deltaTime;
			}
		    // The shield starts flashing 2 s before it ends, once.
		    if (!tempShieldIntermittence && tempShieldAcumTime >= shieldDuration + (SharedInstance ().shieldLevel - 1) * SharedInstance ().secondsForPowerupLevel - 2) {
				IntermittentEffect.OnStartIntermittence -= BeginIntermittence;
				IntermittentEffect.OnStartIntermittence += BeginIntermittence;
				IntermittentEffect.OnEndIntermittence -= FinishIntermittence;
				IntermittentEffect.OnEndIntermittence += FinishIntermittence;
					
				for (int i = 0; i < currentMinigameManager.players.Count; i++) {
				    currentMinigameManager.players [i].shield.SendMessage ("BeginIntermittence", SendMessageOptions.DontRequireReceiver);
				}
				tempShieldIntermittence = true;
		    }
		    // A shield that runs out counts a stat and shows feedback.
		    if (tempShieldAcumTime >= shieldDuration + (SharedInstance ().shieldLevel - 1) * SharedInstance ().secondsForPowerupLevel) {
				IsTemporaryShieldActive = false;
				collectableManager.AddValue (CollectableManager.statType.PICKUP_SHIELD_LET_IT_END, 1);
				UIManager.ShowFeedback (UIManager.PositiveFeedbackType.pickShieldDontUse);
		    }
		}
		
		if (isCoinsx2PowerupActive) {
			if (!isChangingWorld) {
				coinsx2PowerupAcumTime += Time.deltaTime;
			}
		    if (coinsx2PowerupAcumTime >= coinsx2Duration + (SharedInstance ().coinsx2Level - 1) * SharedInstance ().secondsForPowerupLevel) {
				IsCoinsx2PowerupActive = false;
		    }
		}
	}
	
	/// <summary>
	/// Shifts coin colour chances past the distances set by SetCoinColorDistances, moving 0.0005
	/// each physics step and snapping to fixed values at the end.
	/// </summary>
	void CheckCoinProcs ()
	{
		if (coinColorLevel == 0) return;

		// Past rCoinDistance, bCoinProc moves into rCoinProc and then snaps to 0.05, 0.05 and 0.9.
		if (rCoinProc < 1f && singleScore > rCoinDistance) {
		    if (bCoinProc <= 0.05f ) {
				yCoinProc = .05f;
				bCoinProc = .05f;
				rCoinProc = .9f;
		    }
		    else {
				bCoinProc -= 0.0005f;
				rCoinProc += 0.0005f;
		    }
		}
		else if (bCoinProc < 1f && singleScore > bCoinDistance && singleScore < rCoinDistance) {
		    // Between the two distances, yCoinProc moves into bCoinProc. From 1 it takes 1900
		    // steps to reach 0.05, then snaps to 0.05, 0.95 and 0.
		    if (yCoinProc <= 0.05f) {
				yCoinProc = .05f;
				bCoinProc = .95f;
				rCoinProc = 0f;
		    }
		    else {
				yCoinProc -= 0.0005f;
				bCoinProc += 0.0005f;
		    }
		}
	}

	void BeginIntermittence ()
	{
	}

	void FinishIntermittence ()
	{
	}

	/// <summary>
	/// Starts a MINIGAME03 trampoline jump. The player is raised to the trampoline force with
	/// gravity off, and lands in the middle or on the side opposite the trampoline's lane.
	/// </summary>
	public void OnTrampolineEnter (Track track, Trampoline trampoline) {
		// Ignored while a gesture is already running.
		if (minigame03Manager.isGestureActive)
			return;
		lastTrampoline = trampoline;
		isTrampolineBoostActive = true;
		
		minigame03Manager.JumpedOnATrollTrampoline = trampoline.IsTroll;
		minigame03Manager.isChangeLaneActive = false;
		minigame03Manager.players [0].isJumping = true;
		minigame03Manager.players[0].shadow.gameObject.SetActive(false);
		// Speed is saved so OnTrampolineExit and GameOver can restore it.
		gameSpeedBeforeBoost = CurGameSpeed;
		isGravityActive = false;
		StartCoroutine (currentMinigameManager.players[0].Raise(currentMinigameManager.players [0].mTransform.localPosition.y, trampoline.trampolineForce, 0.5f));

		// A golden trampoline runs time at 2×. A regular one turns on the gesture trail instead.
		if (trampoline.IsGolden) {
		    smoothCamera.SetMode (SmoothCamera.mode.GOLDEN_TRAMPOLINE_BOOST);
			Time.timeScale = 2f;
		} else {
		    smoothCamera.SetMode (SmoothCamera.mode.TRAMPOLINE_BOOST);
		    
		    minigame03Manager.isGestureActive = true;
			minigame03Manager.trail.material = minigame03Manager.trailMat;
			minigame03Manager.trail.enabled = true;
		}

		MG03AnimController.SetPose (minigame03Manager.ShapeToPerform);
		MG03AnimController.PlayAnimation (MG03AnimController.Instance.buzoAnimator.Animator, "TRAMPOLINE_JUMP");

		// Time until the wall: a wall 30 units ahead at speed 22 gives about 1.36 s for the move
		// to the middle lane.
		float time = (track.wallHolder.position.z - currentMinigameManager.players[0].mTransform.position.z) / CurGameSpeed;
		StartCoroutine (currentMinigameManager.players[0].SwapLaneInAir (0, time, PlayerController.lane.MIDDLE));

		// Landing defaults to the middle. Left trampolines land on the right end and right
		// trampolines on the left.
		minigame03Manager.SetLandingParameters (null, PlayerController.lane.MIDDLE);
		if (trampoline.lane == PlayerController.lane.LEFT) {
			minigame03Manager.SetLandingParameters (track.rightEnd, PlayerController.lane.RIGHT);
		}
		else if (trampoline.lane == PlayerController.lane.RIGHT) {
			minigame03Manager.SetLandingParameters (track.leftEnd, PlayerController.lane.LEFT);
		}
	}

	/// <summary>
	/// Ends the trampoline jump: lowers the player, restores speed and time scale, and returns the
	/// pose to RUN.
	/// </summary>
	public void OnTrampolineExit () {
		if (!isTrampolineBoostActive)
			return;
		isTrampolineBoostActive = false;
		minigame03Manager.isGestureActive = false;
		
		// The drop takes 11 / curGameSpeed seconds, 0.5 s at speed 22, and is read before the
		// saved speed is restored.
		StartCoroutine (minigame03Manager.players[0].Raise (minigame03Manager.players [0].mTransform.position.y, .1f, 11f/curGameSpeed, true, true));
		
		CurGameSpeed = gameSpeedBeforeBoost;
		Time.timeScale = 1f;

		smoothCamera.SetMode ((SmoothCamera.mode)currentMinigameType);
		
		MG03AnimController.SetPose (minigame03Manager.ShapeToPerform);
		minigame03Manager.ShapeToPerform = "RUN";
		MG03AnimController.SetPose (minigame03Manager.ShapeToPerform);
	}

	/// <summary>
	/// Normal games use the triathlon board and practice uses the board for its discipline.
	/// MINIGAME03 practice also falls back to triathlon.
	/// </summary>
	public FacebookManager.Leaderboard GetCurrentLeaderboard ()
	{
		FacebookManager.Leaderboard leaderboard = FacebookManager.Leaderboard.TRIATHLON;
		if (practiceMode) {
			switch (currentMinigameType) {
				case minigameType.MINIGAME01:
					leaderboard = FacebookManager.Leaderboard.PRACTICE_RUN;
					break;
				case minigameType.MINIGAME02:
					leaderboard = FacebookManager.Leaderboard.PRACTICE_BIKE;
					break;
				case minigameType.MINIGAME04:
					leaderboard = FacebookManager.Leaderboard.PRACTICE_SWIM;
					break;
			}
		}
		return leaderboard;
	}

	public float MaxScore {
		get {
			return maxScore;
		}
		set {
			maxScore = value;
		}
	}

	public float MaxScoreMG1 {
		get {
			return maxScoreMG1;
		}
		set {
			maxScoreMG1 = value;
		}
	}

	public float MaxScoreMG2 {
		get {
			return maxScoreMG2;
		}
		set {
			maxScoreMG2 = value;
		}
	}

	public float MaxScoreMG4 {
		get {
			return maxScoreMG4;
		}
		set {
			maxScoreMG4 = value;
		}
	}

	public int TotalCoins {
		get {
			return totalCoins;
		}
		set {
			totalCoins = value;
		}
	}

	public int TotalDiamonds {
		get {
			return totalDiamonds;
		}
		set {
			totalDiamonds = value;
		}
	}

	public int TotalHookCoins {
		get {
			return totalHookCoins;
		}
		set {
			totalHookCoins = value;
		}
	}

	public SmoothCamera SmoothCamera {
		get {
			return smoothCamera;
		}
	}

	public float PlayerHeight {
		get {
			return playerHeight;
		}
	}

	public Trampoline LastTrampoline {
		get {
			return lastTrampoline;
		}
	}
    	
	public bool HasBarcelona {
		get {
			return hasBarcelona;
		}
		set {
			hasBarcelona = value;
		}
	}
	
	/// <summary>
	/// Setting London, Tokyo or Moscow to true sends that world's achievement every time.
	/// </summary>
	public bool HasLondon {
		get {
			return hasLondon;
		}
		set {
			hasLondon = value;
			if (hasLondon) {
				GameSocialManager.CompleteAchievement("ACHIEVEMENT_ID_12", true);
			}
		}
	}
	
	public bool HasTokyo {
		get {
			return hasTokyo;
		}
		set {
			hasTokyo = value;
			if (hasTokyo) {
				GameSocialManager.CompleteAchievement("ACHIEVEMENT_ID_13", true);
			}
		}
	}
	
	public bool HasMoscow {
		get {
			return hasMoscow;
		}
		set {
			hasMoscow = value;
			if (hasMoscow) {
				GameSocialManager.CompleteAchievement("ACHIEVEMENT_ID_14", true);
			}

		}
	}
	
	/// <summary>
	/// Refreshes the coin multiplier UI because Midas doubles coins.
	/// </summary>
	public bool HasMidas {
		get {
			return hasMidas;
		}
		set {
			hasMidas = value;
			UIManager.SetCoinsMultiplier ();
		}
	}
	
	public bool HasMedallion {
		get {
			return hasMedallion;
		}
		set {
			hasMedallion = value;
		}
	}

	public bool HasPractice {
		get {
			return hasPractice;
		}
		set {
			hasPractice = value;
		}
	}

	public bool HasNoAds {
		get {
			return hasNoAds;
		}
		set {
			hasNoAds = value;
		}
	}

	public bool HasUnlockWorlds {
		get {
			return hasUnlockWorlds;
		}
		set {
			hasUnlockWorlds = value;
			// Turns on all three worlds through their properties, which also sends their
			// achievements.
			if (hasUnlockWorlds) {
				SharedInstance().HasLondon = true;
				SharedInstance().HasTokyo = true;
				SharedInstance().HasMoscow = true;
				ShopManager.instance.ChangeActivateAmbientFree ();
			}
		}
	}

	public bool HasFullShield {
		get {
			return hasFullShield;
		}
		set {
			hasFullShield = value;
		}
	}

	public bool IsFullShieldActive {
		get {
			return isFullShieldActive;
		}
		set {
			isFullShieldActive = value;
		}
	}

	public int ShieldLevel {
		get {
			return shieldLevel;
		}
		set {
			shieldLevel = value;
		}
	}

	/// <summary>
	/// Every set restarts the shield timer and flashing, applies the shield to all players, and
	/// stops the shield sound when turned off.
	/// </summary>
	public bool IsTemporaryShieldActive {
		get {
			return isTemporaryShieldActive;
		}
		set {
			isTemporaryShieldActive = value;
			tempShieldAcumTime = 0f;
			tempShieldIntermittence = false;
			for (int i = 0; i < currentMinigameManager.players.Count; i++) {
				currentMinigameManager.players [i].SetupShield (value);
			}
			if (!value) {
				AudioManager.Instance.StopClip (AudioManager.Instance.powerupShield, AudioManager.soundType.SFX);
			}
		}
	}
	
	/// <summary>
	/// Turning gravity off also zeroes the movement of living players so they hold their height.
	/// </summary>
	public bool IsGravityActive {
		get {
			return isGravityActive;
		}
		set {
		    isGravityActive = value;

		    if (!value) {
				for (int i = 0; i < currentMinigameManager.players.Count; i++) {
					if(currentMinigameManager.players[i].isAlive){
				    	currentMinigameManager.players [i].moveDirection = Vector3.zero;
					}
			    }
		    }
		}
	}
		
	public float PartialScore {
		get {
			return partialScore;
		}
		set {
			partialScore = value;
		}
	}

	public float CurGameSpeed {
		get {
			return curGameSpeed;
		}
		set {
			curGameSpeed = value;
		}
	}
	
	public float BaseGameSpeed {
		get {
			return baseGameSpeed;
		}
	}

	/// <summary>
	/// Keeps the layer 8 and 11 collision ignore in step with the flag.
	/// </summary>
	public bool ForcedInvincibility {
		get {
			return forcedInvincibility;
		}
		set {
			forcedInvincibility = value;
			Physics.IgnoreLayerCollision (8, 11, forcedInvincibility);
		}
	}

	public bool Invincibility {
		get {
			return invincibility;
		}
		set {
			invincibility = value;
		}
	}

	public int CloseCalls {
		get {
			return closeCalls;
		}
	}
	
	/// <summary>
	/// After time seconds, counts a close call only if the player is still alive and the obstacle
	/// still exists.
	/// </summary>
	public IEnumerator CloseCallCount (PlayerController player, Obstacle obstacle, float time = 0.5f) {
		yield return new WaitForSeconds (time);
		if (player.isAlive && obstacle) {
		    closeCalls++;
		    closeCallObstacle = obstacle.obsName;
		    collectableManager.AddValue (CollectableManager.statType.CLOSE_CALLS, 1);
		    UIManager.ShowFeedback (UIManager.PositiveFeedbackType.closeCall);
		}
	}
	
	public void BeginPlayerIntermittence ()
	{
	}

	/// <summary>
	/// Invincibility ends only when no boost is active and the lead player has stopped flashing.
	/// </summary>
	public void FinishPlayerIntermittence ()
	{
	    if (!isBoostActive && currentMinigameManager && !currentMinigameManager.players [0].GetComponent<IntermittentEffect> ().isIntermittent) {
			invincibility = false;
	    }
	}
	
	/// <summary>
	/// Brings a dead run back to PLAYING with invincibility on. It stops EndGame and the revive
	/// wait, clears every powerup, and resets camera, animations and moving obstacles.
	/// </summary>
	public void ReviveGame ()
	{
		currentGameState = gameState.PLAYING;
		
		if (!forcedInvincibility) {
		    Physics.IgnoreLayerCollision (8, 11, false);
		}
		Invincibility = true;
		
		// Stops this object's coroutines, which include WaitAndShowRevive and EndGame.
		StopAllCoroutines ();
		
		hasRevived = true;
		
		Swipe.Reset ();
		AmbientManager.Instance.StopTide ();
		
		if (deathObstacle) {
			deathObstacle.Reset ();
		}
		deathObstacle = null;

		UIManager.instance.ShowInGame ();
		UIManager.ToggleFacebookSpot(true);
		
		// EndGame is also stopped by name because it was started by name.
		StopCoroutine ("EndGame");
		
		smoothCamera.stop = false;
		smoothCamera.Animator (true);
		StartCoroutine (smoothCamera.SetAnimatorState ("IDLE", 0.99f, true));
		if (isMagnetActive) {
		    IsMagnetActive = false;
		}
		curMagnetPower = magnetPower;
		if (magnet) {
			magnet.MagnetPower = curMagnetPower;
		}
		if (isBoostActive) {
		    IsBoostActive = false;
		}
		if (isTemporaryShieldActive) {
		    IsTemporaryShieldActive = false;
		}
		if (isFullShieldActive) {
			isFullShieldActive = hasFullShield;
		}
		if (isCoinsx2PowerupActive) {
		    IsCoinsx2PowerupActive = false;
		}
		isPaused = false;
		IsGravityActive = true;
		
		waitingForRevive = false;
		reviveTimeRunOut = false;
		decreaseReviveTime = true;

		// The manager puts its players back before the camera and animations reset.
		currentMinigameManager.ReviveGame ();

		smoothCamera.SetMode((SmoothCamera.mode)currentMinigameType);
		AmbientManager.SetEnabled (true);

		switch (currentMinigameType) {
			case minigameType.MINIGAME01:
			    MG01AnimController.Reset (true);
			    break;
			case minigameType.MINIGAME02:
			    MG02AnimController.Reset (true);
			    break;
			case minigameType.MINIGAME03:
			    MG03AnimController.Reset (true);
			    break;
			case minigameType.MINIGAME04:
			    MG04AnimController.Reset (true, true);
			    break;
		}
		// Moving obstacles on the first two tracks are reset and restarted.
		for (int i = 0; i < 2; i ++) {
			for (int j = 0; j < levelManager.trackList [i].movingObstacles.Count; j++) {
				if(levelManager.trackList[i].movingObstacles[j] == null){
					continue;
				}
				levelManager.trackList[i].movingObstacles[j].DisableMovement(true);
				levelManager.trackList[i].movingObstacles[j].EnableMovement ();
			}
		}
		
		// Music pitch returns to normal after the slowdown of the death.
		AudioManager.Instance.cancelModifyPitch = true;
		AudioManager.Instance.SetPitch (AudioManager.Instance.mainMusic [AudioManager.Instance.mainMusicIndex], AudioManager.soundType.MUSIC, 1f);
		AudioManager.Instance.PlayClip (AudioManager.Instance.revive, false, AudioManager.soundType.SFX);
		if (deathObstacle) {
			deathObstacle.Reset ();
		}
	}

	/// <summary>
	/// Freezes play in MENU and saves each player's movement for ResumeGame. pauseAnims false keeps
	/// animations running, as in the start countdown for swimming.
	/// </summary>
	public void PauseGame (bool pauseAnims = true)
	{
		isPaused = true;
		currentGameState = gameState.MENU;
		// One more than pauseCount so ResumeGame shows each number down to 1.
		curPauseCount = pauseCount + 1;
		
		smoothCamera.PauseAnimator (true);

		// The saved list is rebuilt on every pause so its order matches the current players.
		moves.Clear ();

		for (int i = 0; i < currentMinigameManager.players.Count; i++) {
		    moves.Add (currentMinigameManager.players [i].moveDirection);
		    currentMinigameManager.players [i].moveDirection = Vector3.zero;
		}
		
		switch(currentMinigameType){
			case minigameType.MINIGAME01:
			    MG01AnimController.PauseAnimations (pauseAnims);
			    break;
			case minigameType.MINIGAME02:
			    MG02AnimController.PauseAnimations(pauseAnims);
			    break;
			case minigameType.MINIGAME04:
			    MG04AnimController.PauseAnimations (pauseAnims);
			    // Swimmers stop their swim and dive particles.
			    minigame04Manager.players [0].particleEffects.GetParticleSystem (ParticleEffects.effect.SWIM, ParticleEffects.color.WALL_BLUE).Stop (true);
			    minigame04Manager.players [0].particleEffects.GetParticleSystem (ParticleEffects.effect.DIVING, ParticleEffects.color.WALL_BLUE).Stop ();
			    break;
		}
		
		AmbientManager.SetEnabled (false);
		
		for (int i = 0; i < currentMinigameManager.players.Count; i++) {
			currentMinigameManager.players[i].audioPlayer.CancelRun();
			currentMinigameManager.players[i].audioPlayer.CancelCrouchDive();
		}
		
		// A multiplier shown at the moment of pause is applied to the score now.
		if (UIManager.instance.isMultiplierShowing) {
			UIManager.instance.isMultiplierShowing = false;
			UpdateScoreMinigameSwitch ();
		}
	}
	
	public int MagnetLevel {
		get {
			return magnetLevel;
		}
		set {
			magnetLevel = value;
		}
	}
	
	public bool IsMagnetActive {
		get {
			return isMagnetActive;
		}
		set {
			isMagnetActive = value;
			// Turning the magnet off clears its flashing and stops its sound when AudioManager has
			// one.
			if (!value) {
				magnetIntermittence = false;
				if (AudioManager.Instance && AudioManager.Instance.powerupMagnet)
					AudioManager.Instance.StopClip (AudioManager.Instance.powerupMagnet, AudioManager.soundType.SFX);
			}
		}
	}
	
	public bool IsCoinsx2Active {
		get {
			return isCoinsx2Active;
		}
		set {
			isCoinsx2Active = value;
			UIManager.SetCoinsMultiplier ();
		}
	}
	
	/// <summary>
	/// Doubles coins in AddCoins. ResetGame and EndGame clear it through the property so the UI
	/// updates.
	/// </summary>
	bool isCoinsx2Active = false;

	public int BoostLevel {
		get {
			return boostLevel;
		}
		set {
			boostLevel = value;
		}
	}
	
	/// <summary>
	/// Starts or ends a boost. On: invincibility, no gravity, players raised, coin path and added
	/// speed. Off: speed restored, gravity on, lanes reset and flashing started for a picked-up
	/// boost.
	/// </summary>
	public bool IsBoostActive {
		get {
			return isBoostActive;
		}
		set {
			isBoostActive = value;
		    
			// Control is released and gravity turned off so players can be raised freely.
			if (value) {
				controlBlocked = false;
				Invincibility = true;
				isGravityActive = false;
                
				for (int i = 0; i < currentMinigameManager.players.Count; i++) {
				    currentMinigameManager.players [i].isJumping = false;
				    currentMinigameManager.players [i].isCrouching = false;
				}
                
				UIManager.changePositionBoost ();
				switch (currentMinigameType) {
					case minigameType.MINIGAME01:
					    // MINIGAME01 centres all runners and raises them to boostHeight + 4.5 over
					    // 1 s, with the boost object at boostHeight + 9.5.
					    StartCoroutine (MG01AnimController.Instance.Raise (minigame01Manager.initialBoost.transform, minigame01Manager.initialBoost.transform.position.y, boostHeight + 9.5f, 1f, true));

					    for (int i = 0; i < minigame01Manager.players.Count; i++) {
							minigame01Manager.players [i].IsChangingLane = false;
							minigame01Manager.players [i].mTransform.localPosition = new Vector3 (0, minigame01Manager.players [i].mTransform.localPosition.y, minigame01Manager.players [i].mTransform.localPosition.z);
							minigame01Manager.players [i].mTransform.localEulerAngles = Vector3.zero;
							minigame01Manager.players [i].StopAllCoroutines ();
							minigame01Manager.players [i].moveDirection = Vector3.zero;
							StartCoroutine (minigame01Manager.players [i].Raise (minigame01Manager.players [i].mTransform.position.y, boostHeight + 4.5f, 1f));
					    }

					    audioManager.PlayClip (audioManager.powerupBoostMG1, true, AudioManager.soundType.SFX);
				   
					    break;
					case minigameType.MINIGAME02:
					    minigame02Manager.players [0].StopAllCoroutines ();
					    minigame02Manager.players [0].moveDirection = Vector3.zero;
					    StartCoroutine (minigame02Manager.players [0].Raise (minigame02Manager.players [0].mTransform.position.y, boostHeight + 5f, 1f));
					    audioManager.PlayClip (audioManager.powerupBoostMG2, true, AudioManager.soundType.SFX);
					    break;
					case minigameType.MINIGAME04:
					    minigame04Manager.isIntroPlaying = false;
					    minigame04Manager.players [0].canJump = true;
					    minigame04Manager.players [0].canCrouch = true;
					    minigame04Manager.buzoHolder.localEulerAngles = Vector3.zero;
					    minigame04Manager.players [0].StopAllCoroutines ();
					    minigame04Manager.players [0].moveDirection = Vector3.zero;
					    StartCoroutine (minigame04Manager.players [0].Raise (minigame04Manager.players [0].mTransform.position.y, boostHeight + 5f, 1f));
					    minigame04Manager.players [0].particleEffects.GetParticleSystem (ParticleEffects.effect.SWIM, ParticleEffects.color.WALL_BLUE).Stop ();
					    audioManager.PlayClip (audioManager.powerupBoostMG4, true, AudioManager.soundType.SFX);
					    break;
				}
				if (currentMinigameManager.players[0].shadow)
			    	currentMinigameManager.players [0].shadow.gameObject.SetActive (false);
				// Only a picked-up boost creates a coin path.
				if(!isInitialBoostActive){
					coinPath.Create ();
				}

				// A picked-up boost adds boostSpeed, so 22 becomes 52. The initial boost saves the
				// current speed in backgroundSpeed and adds initialBoostSpeed.
				if (!isInitialBoostActive) {
					curGameSpeed += boostSpeed;
					AmbientManager.Instance.SetSeaSpeed (1.5f);
				} else {
					backgroundSpeed = curGameSpeed;
					curGameSpeed += initialBoostSpeed;
					AmbientManager.Instance.SetSeaSpeed (5f);
				}
		    } else {
				
				UIManager.restorePositionBoost ();
				
				// After a picked-up boost, the coin path is removed and the players start
				// flashing.
				if (!isInitialBoostActive) {
					coinPath.Destroy ();
				    IntermittentEffect.OnStartIntermittence -= BeginIntermittence;
				    IntermittentEffect.OnStartIntermittence += BeginIntermittence;
				    IntermittentEffect.OnEndIntermittence -= FinishIntermittence;
				    IntermittentEffect.OnEndIntermittence += FinishIntermittence;
				    switch(currentMinigameType){
						case minigameType.MINIGAME01:
							for(int i = 0; i < minigame01Manager.players.Count; i++)
								minigame01Manager.players[i].SendMessage ("BeginIntermittence", SendMessageOptions.DontRequireReceiver);
						    break;
						case minigameType.MINIGAME02:
						    minigame02Manager.players[0].SendMessage ("BeginIntermittence", SendMessageOptions.DontRequireReceiver);
						    break;
						case minigameType.MINIGAME04:
						    minigame04Manager.players[0].SendMessage ("BeginIntermittence", SendMessageOptions.DontRequireReceiver);
						    break;
				    }
				}
				
				// Gravity comes back on directly, bypassing the property.
				isGravityActive = true;
				
				smoothCamera.SetMode((SmoothCamera.mode)currentMinigameType);
				switch (currentMinigameType) {
					case minigameType.MINIGAME01:
					    minigame01Manager.ResetLanes ();
					    for (int i = 0; i < minigame01Manager.players.Count; i++) {
							if (minigame01Manager.players [i].shadow) {
							    minigame01Manager.players [i].shadow.gameObject.SetActive (true);
							}
							// Runners go back to their lane x from MG1LanesX.
							switch (minigame01Manager.players [i].currentLane) {
							    case PlayerController.lane.LEFT:
									minigame01Manager.players [i].mTransform.localPosition = new Vector3 (MG1LanesX.x, minigame01Manager.players [i].mTransform.localPosition.y, minigame01Manager.players [i].mTransform.localPosition.z);
									break;
							    case PlayerController.lane.MIDDLE:
									minigame01Manager.players [i].mTransform.localPosition = new Vector3 (MG1LanesX.y, minigame01Manager.players [i].mTransform.localPosition.y, minigame01Manager.players [i].mTransform.localPosition.z);
									break;
							    case PlayerController.lane.RIGHT:
									minigame01Manager.players [i].mTransform.localPosition = new Vector3 (MG1LanesX.z, minigame01Manager.players [i].mTransform.localPosition.y, minigame01Manager.players [i].mTransform.localPosition.z);
									break;
							}
					    }
					    MG01AnimController.Run ();
					    audioManager.StopClip (audioManager.powerupBoostMG1, AudioManager.soundType.SFX);
						for(int i = 0; i < minigame01Manager.players.Count; i++){
							minigame01Manager.players[i].audioPlayer.RunSwim();
						}
					    // Tower stats restart once the runners separate again.
					    collectableManager.SetValue (CollectableManager.statType.TOWER_2_FOR_SECONDS, 0);
					    collectableManager.SetValue (CollectableManager.statType.TOWER_3_FOR_SECONDS, 0);
					    controlBlocked = false;
					    break;
					case minigameType.MINIGAME02:
					    if (minigame02Manager.players[0].shadow) {
							minigame02Manager.players [0].shadow.gameObject.SetActive (true);
					    }
					    MG02AnimController.Run ();
					    audioManager.StopClip (audioManager.powerupBoostMG2, AudioManager.soundType.SFX);
					    // Cyclists and swimmers are marked as jumping so gravity brings them down.
					    currentMinigameManager.players [0].isJumping = true;
					    break;
					case minigameType.MINIGAME04:
					    currentMinigameManager.players [0].isJumping = true;
					    currentMinigameManager.players [0].isCrouching = false;
					    minigame04Manager.buzoHolder.localEulerAngles = Vector3.zero;
					    audioManager.StopClip (audioManager.powerupBoostMG4, AudioManager.soundType.SFX);
					    break;
				}
				
				boostAcumTime = 0;
				
				// Only picked-up boosts count against boostsSpawned.
				if (!isInitialBoostActive && !isBombBoostActive) {
				    boostsSpawned--;
				}
				
				coinPath.SetPivot (null);
				// A picked-up boost subtracts its boostSpeed. The initial boost restores both
				// speeds to backgroundSpeed.
				if (!isInitialBoostActive) {
				    curGameSpeed -= boostSpeed;
				}
				else {
				    curGameSpeed = backgroundSpeed;
					baseGameSpeed = backgroundSpeed;
				}
				
				AmbientManager.Instance.SetSeaSpeed (1);
				controlBlocked = false;
		    }
		}
	}
	
	public int Coinsx2Level {
		get {
			return coinsx2Level;
		}
		set {
			coinsx2Level = value;
		}
	}
	
	public bool IsCoinsx2PowerupActive {
		get {
			return isCoinsx2PowerupActive;
		}
		set {
			// Every set restarts the timer and tells the level to swap coin models.
			coinsx2PowerupAcumTime = 0;
			isCoinsx2PowerupActive = value;
			levelManager.SwapCoins (value);
			UIManager.SetCoinsMultiplier ();
		}
	}

	public int CoinColorLevel {
		get {
			return coinColorLevel;
		}
		set {
			coinColorLevel = value;
		}
	}

	/// <summary>
	/// Sets the score thresholds for coin colours. Level 1 only has the second colour at 1200,
	/// level 2 at 750, and levels 3 to 5 add the third colour at 2000, 1700 and 1500.
	/// </summary>
	public void SetCoinColorDistances () {
		if (coinColorLevel == 0)
			return;

		if (coinColorLevel == 1) {
			bCoinDistance = 1200f;
			rCoinDistance = float.MaxValue;
		}
		else if (coinColorLevel == 2) {
			bCoinDistance = 750f;
			rCoinDistance = float.MaxValue;
		}
		else if (coinColorLevel == 3) {
			bCoinDistance = 750f;
			rCoinDistance = 2000f;
		}
		else if (coinColorLevel == 4) {
			bCoinDistance = 750f;
			rCoinDistance = 1700f;
		}
		else if (coinColorLevel == 5) {
			bCoinDistance = 750f;
			rCoinDistance = 1500f;
		}
	}	
	
	/// <summary>
	/// Picks the powerup for a new track, or NONE, and updates the per-type counts of tracks
	/// without powerups that are used when a spawn chance is exactly 1.
	/// </summary>
	public Powerup.powerupType GetRandomPowerupType ()
	{
		// The tutorial never spawns powerups.
		if(isTutorialActive){
			return Powerup.powerupType.NONE;
		}
		
		List<Powerup.powerupType> spawningPowerups = new List<Powerup.powerupType> ();
		// One roll is shared by every type, so several types can pass at once and one of them is
		// then drawn.
		float rand = Random.value;
		
		float cur = 0f;
		
		if (currentMinigameManager.availablePowerups.Contains (Powerup.powerupType.MAGNET) && magnetLevel > 0) {
			cur = curMagnetSpawnProc;
			// Above speed 37 the chance drops by (speed − 37) / 90: 0.1 at speed 40 becomes about
			// 0.067, and at 46 it reaches 0.
			if (curGameSpeed - 37f > 0) {
				float speed = curGameSpeed - 37f;
				cur = curMagnetSpawnProc - speed / 90f;
			}
		    // A chance of exactly 1 spawns by count once levelManager.tracksWithoutPowerups is no
		    // more than the tracks since the last magnet.
		    if (curMagnetSpawnProc == 1f) {
				if (levelManager.tracksWithoutPowerups <= levelManager.curTracksWithoutMagnets) {
					spawningPowerups.Add (Powerup.powerupType.MAGNET);
				}
		    }
		    else if (rand <= cur) { 
				spawningPowerups.Add (Powerup.powerupType.MAGNET);
		    }
		}

		if (currentMinigameManager.availablePowerups.Contains (Powerup.powerupType.BOOSTMG1) && boostLevel > 0) {
		    cur = curBoostSpawnProc;
			if (curGameSpeed - 37f > 0) {
				float speed = curGameSpeed - 37f;
				cur = curBoostSpawnProc - speed / 90f;
			}
		    if (curBoostSpawnProc == 1f) {
				if (levelManager.tracksWithoutPowerups <= levelManager.curTracksWithoutBoosts) {
					spawningPowerups.Add (Powerup.powerupType.BOOSTMG1);
				}
		    }
		    else if (rand <= cur) {
				spawningPowerups.Add (Powerup.powerupType.BOOSTMG1);
		    }
		}
		
		if (currentMinigameManager.availablePowerups.Contains (Powerup.powerupType.BOOSTMG2) && boostLevel > 0) {
		    cur = curBoostSpawnProc;
			if (curGameSpeed - 37f > 0) {
				float speed = curGameSpeed - 37f;
				cur = curBoostSpawnProc - speed / 90f;
			}
		    if (curBoostSpawnProc == 1f) {
				if (levelManager.tracksWithoutPowerups <= levelManager.curTracksWithoutBoosts) {
					spawningPowerups.Add (Powerup.powerupType.BOOSTMG2);
				}
		    }
		    else if (rand <= cur) {
				spawningPowerups.Add (Powerup.powerupType.BOOSTMG2);
		    }
		}

		if (currentMinigameManager.availablePowerups.Contains (Powerup.powerupType.BOOSTMG4) && boostLevel > 0) {
		    cur = curBoostSpawnProc;
			if (curGameSpeed - 37f > 0) {
				float speed = curGameSpeed - 37f;
				cur = curBoostSpawnProc - speed / 90f;
			}
		    if (curBoostSpawnProc == 1f) {
				if (levelManager.tracksWithoutPowerups <= levelManager.curTracksWithoutBoosts) {
					spawningPowerups.Add (Powerup.powerupType.BOOSTMG4);
				}
		    }
		    else if (rand <= cur) {
				spawningPowerups.Add (Powerup.powerupType.BOOSTMG4);
		    }
		}
		
		if (currentMinigameManager.availablePowerups.Contains (Powerup.powerupType.SHIELD) && shieldLevel > 0) {
		    cur = curTempShieldSpawnProc;
			if (curGameSpeed - 37f > 0) {
				float speed = curGameSpeed - 37f;
				cur = curTempShieldSpawnProc - speed / 90f;
			}
		    if (curTempShieldSpawnProc == 1f) {
				if (levelManager.tracksWithoutPowerups <= levelManager.curTracksWithoutShields) {
					spawningPowerups.Add (Powerup.powerupType.SHIELD);
				}
		    }
		    else if (rand <= cur) {
				spawningPowerups.Add (Powerup.powerupType.SHIELD);
		    }
		}
		
		if (currentMinigameManager.availablePowerups.Contains (Powerup.powerupType.COINSX2) && coinsx2Level > 0) {
		    cur = curCoinsx2PowerupSpawnProc;
			if (curGameSpeed - 37f > 0) {
				float speed = curGameSpeed - 37f;
				cur = curCoinsx2PowerupSpawnProc - speed / 90f;
			}
		    if (curCoinsx2PowerupSpawnProc == 1f) {
				if (levelManager.tracksWithoutPowerups <= levelManager.curTracksWithoutCoinsx2) {
					spawningPowerups.Add (Powerup.powerupType.COINSX2);
				}
		    }
		    else if (rand <= cur) {
				spawningPowerups.Add (Powerup.powerupType.COINSX2);
		    }
		}
		
		// When nothing spawns, every count of tracks without a powerup grows by one.
		if (spawningPowerups.Count == 0) {
		    levelManager.curTracksWithoutMagnets += 1;
		    levelManager.curTracksWithoutShields += 1;
		    levelManager.curTracksWithoutCoinsx2 += 1;
		    levelManager.curTracksWithoutBoosts += 1;
			return Powerup.powerupType.NONE;
		} else if (spawningPowerups.Count == 1) {
			// The spawned type's count is set to 0 and the others grow by one.
			switch (spawningPowerups [0]) {
				case Powerup.powerupType.MAGNET:
					levelManager.curTracksWithoutMagnets = 0;
					levelManager.curTracksWithoutShields += 1;
					levelManager.curTracksWithoutCoinsx2 += 1;
					levelManager.curTracksWithoutBoosts += 1;
					break;
				case Powerup.powerupType.SHIELD:
					levelManager.curTracksWithoutShields = 0;
					levelManager.curTracksWithoutMagnets += 1;
					levelManager.curTracksWithoutCoinsx2 += 1;
					levelManager.curTracksWithoutBoosts += 1;
					break;
				case Powerup.powerupType.COINSX2:
					levelManager.curTracksWithoutCoinsx2 = 0;
					levelManager.curTracksWithoutShields += 1;
					levelManager.curTracksWithoutMagnets += 1;
					levelManager.curTracksWithoutBoosts += 1;
					break;
				case Powerup.powerupType.BOOSTMG2:
				case Powerup.powerupType.BOOSTMG4:
				case Powerup.powerupType.BOOSTMG1:
					levelManager.curTracksWithoutBoosts = 0;
					levelManager.curTracksWithoutShields += 1;
					levelManager.curTracksWithoutCoinsx2 += 1;
					levelManager.curTracksWithoutMagnets += 1;
					break;
			}
			return spawningPowerups [0];
		} else {
		    // With several candidates, one is drawn uniformly and the counts are updated the same
		    // way.
		    Powerup.powerupType spawningPowerupType = spawningPowerups [Random.Range (0, spawningPowerups.Count)];
		    switch (spawningPowerupType) {
				case Powerup.powerupType.MAGNET:
				    levelManager.curTracksWithoutMagnets = 0;
				    levelManager.curTracksWithoutShields += 1;
				    levelManager.curTracksWithoutCoinsx2 += 1;
				    levelManager.curTracksWithoutBoosts += 1;
				    break;
				case Powerup.powerupType.SHIELD:
				    levelManager.curTracksWithoutShields = 0;
				    levelManager.curTracksWithoutBoosts += 1;
				    levelManager.curTracksWithoutCoinsx2 += 1;
				    levelManager.curTracksWithoutMagnets += 1;
				    break;
				case Powerup.powerupType.COINSX2:
				    levelManager.curTracksWithoutCoinsx2 = 0;
				    levelManager.curTracksWithoutShields += 1;
				    levelManager.curTracksWithoutBoosts += 1;
				    levelManager.curTracksWithoutMagnets += 1;
					break;
				case Powerup.powerupType.BOOSTMG2:
				case Powerup.powerupType.BOOSTMG4:
				case Powerup.powerupType.BOOSTMG1:
					levelManager.curTracksWithoutBoosts = 0;
					levelManager.curTracksWithoutShields += 1;
					levelManager.curTracksWithoutCoinsx2 += 1;
					levelManager.curTracksWithoutMagnets += 1;
					break;
		    }
		    return spawningPowerupType;
		}
	}
	
	/// <summary>
	/// Ends a bomb flight: removes the 150 speed, kills the players with the BOMB type, turns tides
	/// back on, and clears the bomb and revive flags.
	/// </summary>
	void StopBomb ()
	{
		curGameSpeed -= 150f;
		// Players are set alive just before Kill is called with the bomb as killer.
		for(int i = 0; i < currentMinigameManager.players.Count; i++){
			if(currentMinigameManager.players[i] != null){
			    currentMinigameManager.players [i].isAlive = true;
			    currentMinigameManager.players [i].Kill (Obstacle.obstacleType.BOMB);
			}
		}
		
		// Runners look at the middle runner's height. Cycling and swimming look at the lead
		// player.
		switch (currentMinigameType) {
			case minigameType.MINIGAME01:
			    smoothCamera.lookAtTarget.position = new Vector3 (0f, currentMinigameManager.players [1].mTransform.position.y, currentMinigameManager.players [1].mTransform.position.z);
			    break;
			case minigameType.MINIGAME02:
			case minigameType.MINIGAME04:
			    smoothCamera.lookAtTarget.position = currentMinigameManager.players [0].mTransform.position;
				minigame04Manager.players [0].tide.enabled = true;
				minigame04Manager.players [0].tide.SetTideActive (true);
				for (int i=0; i<2; i++) {
					if(levelManager.trackList[i] != null){
						for (int j=0; j<levelManager.trackList [i].tideObjects.Count; j++) {
							if(levelManager.trackList [i].tideObjects [j] != null){
								levelManager.trackList [i].tideObjects [j].enabled = true;
								levelManager.trackList [i].tideObjects [j].SetTideActive (true);
							}
						}
					}
				}
				AmbientManager.Instance.isTideActive = true;
				break;
		}
		
		smoothCamera.lookAt = true;
		smoothCamera.SetMode((SmoothCamera.mode)SharedInstance().currentMinigameType);
		controlBlocked = false;
		isBombBoostActive = false;
		waitingForRevive = false;
	}
	
	/// <summary>
	/// Uses one bomb. It stops every coroutine on this object, including EndGame and the revive
	/// wait, then starts StartBomb by name.
	/// </summary>
	public void ThrowBomb ()
	{
	    isBombBoostActive = true;
		
		base.StopAllCoroutines ();
		smoothCamera.stop = false;
		
		smoothCamera.lookAtTarget.localPosition = new Vector3 (0f, 3.5f, 8f);
		smoothCamera.SetMode((SmoothCamera.mode)currentMinigameType);
		
		StopCoroutine ("EndGame");
		waitingForRevive = false;
		
		currentBombsLeft--;
		
		StartCoroutine ("StartBomb");
	}
	
	/// <summary>
	/// Plays the bomb pose and launches every player: shadow and shield off, scale ×3, raised to y
	/// 75 over 1.5 s.
	/// </summary>
	public void FireCannon ()
	{
		switch (currentMinigameType) {
			case minigameType.MINIGAME01:
			    MG01AnimController.Bomb ();
			    break;
			case minigameType.MINIGAME02:
			    MG02AnimController.Bomb ();
			    break;
			case minigameType.MINIGAME04:
			    MG04AnimController.Bomb ();
			    break;
		}
	    
		for (int i = 0; i < currentMinigameManager.players.Count; i++) {
			if(currentMinigameManager.players[i] != null){
				currentMinigameManager.players [i].shadow.gameObject.SetActive (false);
				currentMinigameManager.players [i].SetupShield (false);
				currentMinigameManager.players [i].mTransform.localScale *= 3f;
				StartCoroutine (currentMinigameManager.players [i].Raise (currentMinigameManager.players [i].mTransform.position.y, 75f, 1.5f));
			}
		}
	}

	minigameType firstMinigameEver = minigameType.NONE;

	public minigameType FirstMinigameEver {
		get {
			return firstMinigameEver;
		}
		set {
			firstMinigameEver = value;
		}
	}

	/// <summary>
	/// Rebuilds minigameSequence with three entries and resets the index to 0. mg01 and mg02 fix
	/// the first two entries unless they are RANDOM, and currentMinigameType is set to the first
	/// entry at the end.
	/// </summary>
	public void SetRandomMinigameSequence (minigameType mg01 = minigameType.RANDOM, minigameType mg02 = minigameType.RANDOM)
	{
		minigameSequence.Clear ();
		currentMinigameSequenceIndex = 0;
		
		List<int> mgs = new List<int> ();

		// The first entry is either the given type or a random one. Random picks never choose
		// MINIGAME03. The first value ever chosen is kept in
		// FirstMinigameEver.
		if (mg01 != minigameType.RANDOM) {
		    mgs.Add ((int)mg01);
		    minigameSequence.Add (mg01);
			if (FirstMinigameEver == minigameType.NONE) {
				FirstMinigameEver = minigameSequence [0];
			}
	    } else {
		    int rand;
		    do {
				// Draws from 0 to 3 until the value is unused and is not MINIGAME03.
				rand = Random.Range (0, 4);
		    } while (mgs.Contains (rand) || rand == (int)minigameType.MINIGAME03);
		    
		    mgs.Add (rand);
		    minigameSequence.Add ((minigameType)rand);

		    // Spawning follows a randomly chosen first discipline.
		    currentMinigameSpawning = (minigameType)rand;
			if (FirstMinigameEver == minigameType.NONE) {
				FirstMinigameEver = minigameSequence [0];
			}
	    }
		
		// A given second type is added without checking for duplicates.
		if (mg02 != minigameType.RANDOM) {
		    mgs.Add ((int)mg02);
		    minigameSequence.Add (mg02);
		}

		// The list is filled to three distinct disciplines. Outside the tutorial, random picks
		// that are duplicates or MINIGAME03 are retried. The tutorial uses a fixed rotation from the
		// first entry.
		while (minigameSequence.Count < 3) {
		    if (!isTutorialActive) {
				int rand = Random.Range (0, 4);
				if (!mgs.Contains (rand) && rand != (int)minigameType.MINIGAME03) {
				    mgs.Add (rand);
				    minigameSequence.Add ((minigameType)rand);
				}
		    }
			else {
				// In the tutorial a first entry of MINIGAME02 gives [MINIGAME02, MINIGAME04,
				// MINIGAME01]. Two entries are added at once.
				switch (minigameSequence [0])
				{
					case minigameType.MINIGAME01:
						minigameSequence.Add (minigameType.MINIGAME02);
						minigameSequence.Add (minigameType.MINIGAME04);
						break;
					case minigameType.MINIGAME02:
						minigameSequence.Add (minigameType.MINIGAME04);
						minigameSequence.Add (minigameType.MINIGAME01);
						break;
					case minigameType.MINIGAME04:
						minigameSequence.Add (minigameType.MINIGAME01);
						minigameSequence.Add (minigameType.MINIGAME02);
						break;
				}
			}
		}

		// The first entry becomes the active type even though no manager is activated here.
		currentMinigameType = minigameSequence [0];
	}
	
	/// <summary>
	/// Runs at the end of the frame, so several coins picked up in one frame play one sound. The
	/// pitch rises by coinPitchIncrease until it reaches coinPitchMinMax[1].
	/// </summary>
	IEnumerator IncreaseCoinPitch ()
	{
		yield return new WaitForEndOfFrame ();
		AudioManager.Instance.PlayClip (AudioManager.Instance.coinPickup, false, AudioManager.soundType.SFX, false, 1f, AudioManager.Instance.coinPitch);
		if (AudioManager.Instance.coinPitch < AudioManager.Instance.coinPitchMinMax[1]) {
			AudioManager.Instance.coinPitch += AudioManager.Instance.coinPitchIncrease;
		}
		coinPickedThisFrame = false;
	}
	
	/// <summary>
	/// Plays the bomb flight: a 0.5 s wait, an effect, 0.75 s more, then the launch with +150
	/// speed, and a descent starting 2.5 s before the flight distance is expected to be covered.
	/// </summary>
	IEnumerator StartBomb ()
	{	
		// Swimming stops the tide first so the diver can leave the water.
		if (currentMinigameType == minigameType.MINIGAME04) {
			AmbientManager.Instance.StopTide ();
			minigame04Manager.players [0].tide.SetTideActive (false);
			minigame04Manager.players [0].tide.enabled = false;
	    }

		yield return new WaitForSeconds (0.5f);

		smoothCamera.particleRef.bomb.Play (true);
	    yield return new WaitForSeconds (0.75f);
		// A T-wall death clears cycling directions, resets T tracks, and moves the manager 15
		// units back along the rider's facing.
		if (deathObstacle && deathObstacle.type == Obstacle.obstacleType.T_WALL) {
			minigame02Manager.allowedDirections.Clear();
			for(int i = 0; i < levelManager.trackList.Count; i++){
				if(levelManager.trackList[i] != null && levelManager.trackList[i].special == Track.trackSpecial.T){
					levelManager.trackList[i].hasRotated = false;
				}
			}
			minigame02Manager.mTransform.position -= minigame02Manager.players[0].mTransform.forward * 15;
			minigame02Manager.players[0].currentTurnDirection = PlayerController.turn.NONE;
		}
		UIManager.ShowFlashBomb();
		UIManager.instance.ShowInGame();

		smoothCamera.lookAt = false;
		smoothCamera.mTransform.localEulerAngles = new Vector3(smoothCamera.mTransform.localEulerAngles.x, 0, smoothCamera.mTransform.localEulerAngles.z);
	    // Layers 8 and 11 stop colliding during the flight unless forced invincibility already
	    // handles it.
	    if (!SharedInstance ().ForcedInvincibility) {
			Physics.IgnoreLayerCollision (8, 11, true);
	    }
	    
	    // FixedUpdate stops the flight when this reaches bombDistance.
	    curBombAcumDistance = 0;
		curGameSpeed += 150f;
	    
	    // Input is blocked for the flight and StopBomb releases it.
	    controlBlocked = true;
	    
	    currentGameState = gameState.PLAYING;
	    
	    switch (currentMinigameType) {
			case minigameType.MINIGAME01:
			    MG01AnimController.Bomb ();
			    break;
			case minigameType.MINIGAME02:
			    MG02AnimController.Bomb ();
			    break;
			case minigameType.MINIGAME04:
			    MG04AnimController.Bomb ();
			    break;
	    }
	    
	    isGravityActive = false;
	    
	    for (int i = 0; i < currentMinigameManager.players.Count; i++) {
	    	if(currentMinigameManager.players[i] != null){
				currentMinigameManager.players [i].SendMessage ("SetRenderer", true, SendMessageOptions.DontRequireReceiver);
				currentMinigameManager.players [i].moveDirection = Vector3.zero;
				currentMinigameManager.players [i].StopAllCoroutines ();
				StartCoroutine (currentMinigameManager.players [i].Raise (currentMinigameManager.players [i].mTransform.position.y, boostHeight + 5f, 1f, true));
	    	}
		}
	    
	    // Expected flight time: at speed 172 and factor 0.25 the flight covers 43 raw points a
	    // second, so 200 takes about 4.65 s and the descent starts after about 2.15 s.
	    float time = bombDistance / (curGameSpeed * scoreFactor);
	    yield return new WaitForSeconds (time - 2.5f);
	    
	    // A switch in the first three tracks means the landing happens in the discipline being
	    // spawned.
	    bool switchDetected = false;
	    for (int i = 0; i < 3; i++) {
			if (levelManager.trackList [i] != null && levelManager.trackList [i].special == Track.trackSpecial.SWITCH) {
			    switchDetected = true;
			    break;
			}
	    }
	    
	    MinigameManager mm = minigame01Manager;
	    if (switchDetected) {
			switch (currentMinigameSpawning) {
				case minigameType.MINIGAME01:
				    mm = minigame01Manager;
				    break;
				case minigameType.MINIGAME02:
				    mm = minigame02Manager;
				    break;
				case minigameType.MINIGAME04:
				    mm = minigame04Manager;
				    break;
			}
	    }
	    else {
			mm = currentMinigameManager;
	    }
	    
	    for (int i = 0; i < currentMinigameManager.players.Count; i++) {
	    	if(currentMinigameManager.players[i] != null){
				// Players descend over 1 s to the landing manager's reference height, plus 0.85
				// when that manager is cycling.
				StartCoroutine (currentMinigameManager.players [i].Raise (currentMinigameManager.players [i].mTransform.position.y, mm.minigameReferenceHeight + (mm == minigame02Manager ? 0.85f : 0), 1f));
			}
		}
	    
	    yield return new WaitForSeconds (0.5f);
	    smoothCamera.SetMode((SmoothCamera.mode)currentMinigameType);
	    yield return new WaitForSeconds (0.5f);
	    
	    // Heights are then set exactly, so any drift from the descent is removed.
	    for (int i = 0; i < currentMinigameManager.players.Count; i++) {
			if(currentMinigameManager.players[i] != null){
				currentMinigameManager.players [i].mTransform.position = new Vector3 (currentMinigameManager.players [i].mTransform.position.x,  currentMinigameManager.minigameReferenceHeight + (mm == minigame02Manager ? 0.85f : 0), currentMinigameManager.players [i].mTransform.position.z);
			}
	    }
	    
	    // Swimmers get their tides back on the first two tracks and on the diver.
	    if (currentMinigameType == minigameType.MINIGAME04) {
			for (int i=0; i<2; i++) {
				if(levelManager.trackList[i] != null){
					for (int j=0; j<levelManager.trackList [i].tideObjects.Count; j++) {
						if(levelManager.trackList [i].tideObjects [j] != null){
							levelManager.trackList [i].tideObjects [j].enabled = true;
							levelManager.trackList [i].tideObjects [j].SetTideActive (true);
						}
					}
				}
			}
			minigame04Manager.players [0].tide.enabled = true;
			minigame04Manager.players [0].tide.SetTideActive (true);
	    }
	}
	
	private void SetTrampolineBoostActive ()
	{
		isTrampolineBoostActive = true;
	}
	
	/// <summary>
	/// Starts the initial boost over dist raw points. A picked-up boost that is already running is
	/// converted instead of stacked.
	/// </summary>
	public void LaunchInitialBoost (float dist)
	{
		if (IsBoostActive) {
			switch (currentMinigameType) {
				case minigameType.MINIGAME01:
					UIManager.HidePowerupStatus (Powerup.powerupType.BOOSTMG1);
					break;
				case minigameType.MINIGAME02:
					UIManager.HidePowerupStatus (Powerup.powerupType.BOOSTMG2);
					break;
				case minigameType.MINIGAME04:
					UIManager.HidePowerupStatus (Powerup.powerupType.BOOSTMG4);
					break;
			}
			boostAcumTime = 0;
			boostsSpawned--;
			coinPath.Destroy ();

			coinPath.SetPivot (null);
			// Example: a speed of 52 from 22 plus a boost of 30 drops to 22, which is saved in
			// backgroundSpeed, then becomes 152.
			curGameSpeed -= boostSpeed;

			backgroundSpeed = curGameSpeed;
			curGameSpeed += initialBoostSpeed;
			AmbientManager.Instance.SetSeaSpeed (5f);
		}
		// FixedUpdate ends the boost when this reaches dist, and AddScore advances it ×2 below
		// 1000 and ×3 otherwise.
		curInitialBoostAcumDistance = 0;
		initialBoostDistance = dist;
		isInitialBoostActive = true;
		switch (currentMinigameType) {
			case minigameType.MINIGAME01:
				minigame01Manager.initialBoost.gameObject.SetActive (true);
				minigame01Manager.initialBoost.StartEffect (minigame01Manager.players[0]);
				break;
			case minigameType.MINIGAME02:
				minigame02Manager.initialBoost.gameObject.SetActive (true);
				minigame02Manager.initialBoost.StartEffect (minigame02Manager.players[0]);
				break;
			case minigameType.MINIGAME04:
				minigame04Manager.initialBoost.gameObject.SetActive (true);
				minigame04Manager.initialBoost.StartEffect (minigame04Manager.players[0]);
				break;
		}
	}
	
}
