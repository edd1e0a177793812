using UnityEngine;
using System.Collections;

public class UIManager : MonoBehaviour
{
	public enum PositiveFeedbackType
	{
		newRecord,
		pick30Coins,
		pickShieldDontUse,
		closeCall
	}

	public static UIManager instance;

	// Screens and panels.
	public GameObject mainMenu;
	public GameObject inGame;
	public GameObject countdown;
	public GameObject feedback;
	public GameObject singleUse;
	public GameObject singleUseStart;
	public GameObject singleUseRevive;
	public GameObject dead;
	public GameObject medallion;
	public GameObject endLevel;
	public GameObject shopCommon;
	public GameObject shopCommonClouds;
	public GameObject shopPowerups;
	public GameObject tutorialShop;
	public GameObject powerupStatus;
	public GameObject magnetStatus;
	public GameObject boostMG1Status;
	public GameObject boostMG2Status;
	public GameObject boostMG4Status;
	public GameObject shieldStatus;
	public GameObject coinsx2Status;
	public GameObject popupBuying;
	public GameObject popupBuyingError;
	public GameObject appRater;
	public GameObject facebookSpot;
	public GameObject flashBomb;

	// Labels.
	public TextMesh scoreLabel;
	public TextMesh coinsLabel;
	public TextMesh maxScoreLabel;
	public TextMesh coinsMultiplierLabel;
	public TextMesh scoreMultiplierLabel;
	public TextMesh countdownLabel;
	public TextMesh feedbackLabel;
	public TextMesh singleUseTimeLabel;
	public TextMesh deadDiamondsLabel;
	public TextMesh deadPriceLabel;
	public TextMesh endScoreLabel;
	public TextMesh endCoinsLabel;
	public TextMesh endMaxScoreLabel;

	// Durations, in seconds.
	public float feedbackTime = 1.5f;
	public float singleUseTime = 5f;
	public float medallionTime = 2f;
	public float flashBombTime = 0.5f;
	public float multiplierTime = 2f;

	// How far the score and coins labels move while a boost runs.
	public Vector3 boostLabelOffset = new Vector3 (0f, -1f, 0f);

	public bool isMultiplierShowing = false;
	public float singleUseMenuTimeLeft = 0f;

	Vector3 scoreLabelPosition;
	Vector3 coinsLabelPosition;
	int lastMinigameSequenceIndex;
	float multiplierTimeLeft;
	// The diamonds the dead panel asks for a revive (ShowDead).
	int deadPrice;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		scoreLabelPosition = scoreLabel.transform.localPosition;
		coinsLabelPosition = coinsLabel.transform.localPosition;
		lastMinigameSequenceIndex = GameManager.SharedInstance ().currentMinigameSequenceIndex;
	}

	void Update ()
	{
		GameManager gm = GameManager.SharedInstance ();

		// The single-use bar counts its time down while it shows, except during a pause, and hides
		// when the time is up.
		if (singleUse.activeSelf && !gm.isPaused) {
			singleUseMenuTimeLeft -= Time.deltaTime;
			if (singleUseMenuTimeLeft <= 0f) {
				singleUseMenuTimeLeft = 0f;
				singleUse.SetActive (false);
			}
			singleUseTimeLabel.text = Mathf.CeilToInt (singleUseMenuTimeLeft).ToString ();
		}

		// A discipline switch during a run shows the score multiplier, which is applied to the
		// score when the display ends (or earlier by PauseGame).
		if (gm.currentMinigameSequenceIndex != lastMinigameSequenceIndex) {
			lastMinigameSequenceIndex = gm.currentMinigameSequenceIndex;
			if (gm.currentGameState == GameManager.gameState.PLAYING && !gm.isTutorialActive && !gm.practiceMode) {
				scoreMultiplierLabel.text = "x" + gm.scoreMultiplier.ToString ("0.00");
				scoreMultiplierLabel.gameObject.SetActive (true);
				multiplierTimeLeft = multiplierTime;
				isMultiplierShowing = true;
			}
		}
		if (scoreMultiplierLabel.gameObject.activeSelf) {
			multiplierTimeLeft -= Time.deltaTime;
			if (multiplierTimeLeft <= 0f) {
				scoreMultiplierLabel.gameObject.SetActive (false);
				if (isMultiplierShowing) {
					isMultiplierShowing = false;
					gm.UpdateScoreMinigameSwitch ();
					UpdateScore (gm.singleScore);
				}
			}
		}

		// Each powerup's status shows while that powerup runs. A powerup boost turned into the
		// initial boost no longer counts as a powerup.
		bool powerupBoost = gm.IsBoostActive && !gm.isInitialBoostActive;
		magnetStatus.SetActive (gm.IsMagnetActive);
		boostMG1Status.SetActive (powerupBoost && gm.currentMinigameType == GameManager.minigameType.MINIGAME01);
		boostMG2Status.SetActive (powerupBoost && gm.currentMinigameType == GameManager.minigameType.MINIGAME02);
		boostMG4Status.SetActive (powerupBoost && gm.currentMinigameType == GameManager.minigameType.MINIGAME04);
		shieldStatus.SetActive (gm.IsTemporaryShieldActive);
		coinsx2Status.SetActive (gm.IsCoinsx2PowerupActive);
	}

	void HideScreens ()
	{
		mainMenu.SetActive (false);
		inGame.SetActive (false);
		powerupStatus.SetActive (false);
		singleUse.SetActive (false);
		singleUseMenuTimeLeft = 0f;
		dead.SetActive (false);
		medallion.SetActive (false);
		endLevel.SetActive (false);
		shopCommon.SetActive (false);
		shopCommonClouds.SetActive (false);
		shopPowerups.SetActive (false);
	}

	public void ShowMain ()
	{
		HideScreens ();
		tutorialShop.SetActive (false);
		mainMenu.SetActive (true);
	}

	public void HideMain ()
	{
		mainMenu.SetActive (false);
	}

	// The in-game screen holds the score, coins and record labels and the powerup status.
	public void ShowInGame ()
	{
		HideScreens ();
		tutorialShop.SetActive (false);
		inGame.SetActive (true);
		powerupStatus.SetActive (true);
	}

	public void HideInGame ()
	{
		inGame.SetActive (false);
		powerupStatus.SetActive (false);
	}

	public void ShowShopCommon ()
	{
		HideScreens ();
		shopCommon.SetActive (true);
	}

	public void ShowShopCommonClouds ()
	{
		shopCommonClouds.SetActive (true);
	}

	// The powerups tab of the shop, with the shop tutorial's hint over it when asked.
	public void ShowShopPowerups (bool showTutorial)
	{
		shopPowerups.SetActive (true);
		tutorialShop.SetActive (showTutorial);
	}

	public void ShowAppRater ()
	{
		appRater.SetActive (true);
	}

	// Starts a new game, as the restart button of the end screen does.
	public void Restart ()
	{
		GameManager gm = GameManager.SharedInstance ();
		gm.ResetGame (true, gm.currentMinigameType);
		ShowInGame ();
	}

	// The end screen's menu button: back to the menu with the current discipline.
	public void BackToMenu ()
	{
		GameManager gm = GameManager.SharedInstance ();
		gm.ResetGame (false, gm.currentMinigameType);
		ShowMain ();
	}

	// The resume button, after a pause: GameManager's countdown, then play.
	public void Resume ()
	{
		GameManager gm = GameManager.SharedInstance ();
		gm.StartCoroutine (gm.ResumeGame ());
	}

	public static void UpdateScore (float score)
	{
		instance.scoreLabel.text = Mathf.RoundToInt (score).ToString ();
	}

	public static void UpdateCoins (int coins)
	{
		instance.coinsLabel.text = coins.ToString ();
	}

	public static void UpdateMaxScore (float maxScore)
	{
		instance.maxScoreLabel.text = Mathf.RoundToInt (maxScore).ToString ();
	}

	public static void UpdateCountdown (int count)
	{
		instance.countdownLabel.text = count.ToString ();
		instance.countdown.SetActive (true);
	}

	public static void HideCountdownTimer ()
	{
		instance.countdown.SetActive (false);
	}

	public static void ShowFeedback (PositiveFeedbackType type)
	{
		instance.feedbackLabel.text = type.ToString ();
		instance.feedback.SetActive (true);
		instance.CancelInvoke ("HideFeedback");
		instance.Invoke ("HideFeedback", instance.feedbackTime);
	}

	void HideFeedback ()
	{
		feedback.SetActive (false);
	}

	// atStart true offers the start-of-run items, false the revive and bomb items. A time of 0
	// gives the bar its full time.
	public static void ShowSingleUse (bool atStart, float time)
	{
		instance.singleUseStart.SetActive (atStart);
		instance.singleUseRevive.SetActive (!atStart);
		instance.singleUseMenuTimeLeft = time > 0f ? time : instance.singleUseTime;
		instance.singleUseTimeLabel.text = Mathf.CeilToInt (instance.singleUseMenuTimeLeft).ToString ();
		instance.singleUse.SetActive (true);
	}

	// Started by name by GameManager.WaitAndShowRevive.
	IEnumerator HideSingleUse (float time)
	{
		yield return new WaitForSeconds (time);
		singleUse.SetActive (false);
		singleUseMenuTimeLeft = 0f;
	}

	public static void ShowDead (int diamonds, int price)
	{
		instance.deadDiamondsLabel.text = diamonds.ToString ();
		instance.deadPrice = price;
		instance.deadPriceLabel.text = price.ToString ();
		instance.dead.SetActive (true);
	}

	// The dead panel's button: pays the price ShowDead showed (doubling with each use) and revives.
	public void ReviveWithDiamonds ()
	{
		GameManager gm = GameManager.SharedInstance ();
		if (gm.currentDiamondRevivesLeft > 0 && gm.TotalDiamonds >= deadPrice) {
			gm.TotalDiamonds -= deadPrice;
			gm.currentDiamondRevivesLeft--;
			gm.ReviveGame ();
		}
	}

	// The single-use bar's revive item: one from the stock and one of the game's revives.
	public void UseRevive ()
	{
		GameManager gm = GameManager.SharedInstance ();
		if (ShopManager.instance.reviveCount > 0 && gm.currentRevivesLeft > 0) {
			ShopManager.instance.reviveCount--;
			gm.currentRevivesLeft--;
			SettingsManager.SaveInventory (string.Format ("{0}, {1}", name, "UseRevive"), true);
			gm.ReviveGame ();
		}
	}

	// The single-use bar's bomb item: one from the stock (ThrowBomb takes one of the game's bombs).
	public void UseBomb ()
	{
		GameManager gm = GameManager.SharedInstance ();
		if (ShopManager.instance.bombCount > 0 && gm.currentBombsLeft > 0) {
			ShopManager.instance.bombCount--;
			SettingsManager.SaveInventory (string.Format ("{0}, {1}", name, "UseBomb"), true);
			gm.ThrowBomb ();
		}
	}

	// The medallion revives the player for free once its notice has shown.
	public static void ShowMedallionused ()
	{
		instance.medallion.SetActive (true);
		instance.Invoke ("MedallionRevive", instance.medallionTime);
	}

	void MedallionRevive ()
	{
		medallion.SetActive (false);
		GameManager.SharedInstance ().ReviveGame ();
	}

	public static void ShowEndLevelStatic ()
	{
		GameManager gm = GameManager.SharedInstance ();
		float maxScore = gm.MaxScore;
		if (gm.practiceMode) {
			switch (gm.currentMinigameType) {
				case GameManager.minigameType.MINIGAME01:
					maxScore = gm.MaxScoreMG1;
					break;
				case GameManager.minigameType.MINIGAME02:
					maxScore = gm.MaxScoreMG2;
					break;
				case GameManager.minigameType.MINIGAME04:
					maxScore = gm.MaxScoreMG4;
					break;
			}
		}
		instance.HideScreens ();
		instance.endScoreLabel.text = Mathf.RoundToInt (gm.singleScore).ToString ();
		instance.endCoinsLabel.text = gm.singleCoins.ToString ();
		instance.endMaxScoreLabel.text = Mathf.RoundToInt (maxScore).ToString ();
		instance.endLevel.SetActive (true);
	}

	// Shown over the end screen while no powerup has been improved, pointing at the shop.
	public static void ActivateTutorialShop ()
	{
		instance.tutorialShop.SetActive (true);
	}

	// Midas, coins x2 and the coins x2 powerup each double the coins.
	public static void SetCoinsMultiplier ()
	{
		GameManager gm = GameManager.SharedInstance ();
		int multiplier = 1;
		if (gm.HasMidas) {
			multiplier *= 2;
		}
		if (gm.IsCoinsx2Active) {
			multiplier *= 2;
		}
		if (gm.IsCoinsx2PowerupActive) {
			multiplier *= 2;
		}
		instance.coinsMultiplierLabel.text = "x" + multiplier;
		instance.coinsMultiplierLabel.gameObject.SetActive (multiplier > 1);
	}

	public static void ShowPowerupStatus ()
	{
		instance.powerupStatus.SetActive (true);
	}

	public static void HidePowerupStatus ()
	{
		instance.powerupStatus.SetActive (false);
	}

	public static void HidePowerupStatus (Powerup.powerupType type)
	{
		switch (type) {
			case Powerup.powerupType.MAGNET:
				instance.magnetStatus.SetActive (false);
				break;
			case Powerup.powerupType.BOOSTMG1:
				instance.boostMG1Status.SetActive (false);
				break;
			case Powerup.powerupType.BOOSTMG2:
				instance.boostMG2Status.SetActive (false);
				break;
			case Powerup.powerupType.BOOSTMG4:
				instance.boostMG4Status.SetActive (false);
				break;
			case Powerup.powerupType.SHIELD:
				instance.shieldStatus.SetActive (false);
				break;
			case Powerup.powerupType.COINSX2:
				instance.coinsx2Status.SetActive (false);
				break;
		}
	}

	public static void changePositionBoost ()
	{
		instance.scoreLabel.transform.localPosition = instance.scoreLabelPosition + instance.boostLabelOffset;
		instance.coinsLabel.transform.localPosition = instance.coinsLabelPosition + instance.boostLabelOffset;
	}

	public static void restorePositionBoost ()
	{
		instance.scoreLabel.transform.localPosition = instance.scoreLabelPosition;
		instance.coinsLabel.transform.localPosition = instance.coinsLabelPosition;
	}

	public static void ToggleFacebookSpot (bool show)
	{
		instance.facebookSpot.SetActive (show);
	}

	public static void HideFacebookSpot ()
	{
		instance.facebookSpot.SetActive (false);
	}

	public static void ShowFlashBomb ()
	{
		instance.flashBomb.SetActive (true);
		instance.CancelInvoke ("HideFlashBomb");
		instance.Invoke ("HideFlashBomb", instance.flashBombTime);
	}

	void HideFlashBomb ()
	{
		flashBomb.SetActive (false);
	}

	public static void HidePopupBuying ()
	{
		instance.popupBuying.SetActive (false);
	}

	public static void ShowPopupBuyingError ()
	{
		instance.popupBuyingError.SetActive (true);
	}

	// The buying-error popup's button.
	public void HidePopupBuyingError ()
	{
		popupBuyingError.SetActive (false);
	}

	// The practice menu's run, bike and swim buttons, open once practice is bought. Leaving practice
	// (ResetGame) goes back to the discipline the menu stood in.
	public void Practice (GameManager.minigameType type)
	{
		GameManager gm = GameManager.SharedInstance ();
		if (!gm.HasPractice)
			return;
		if (!gm.practiceMode) {
			gm.minigameTypeBeforePractice = gm.currentMinigameType;
		}
		gm.practiceMode = true;
		gm.ChangeMinigame (type, true, true);
	}
}
