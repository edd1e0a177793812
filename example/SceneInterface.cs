// The interface part of the scene: the UIManager with its panels and TextMesh labels, the HookManager
// with the prize machine's panel, and the "HookMachine" scene that GameManager.LoadHook loads additively.
using UnityEngine;

public static partial class Scene
{
	/// <summary>
	/// Builds every panel and label under the UIManager object; the example's run reads them
	/// through UIManager.instance.
	/// </summary>
	static void BuildInterface (GameManager gm)
	{
		GameObject uiObject = new GameObject ("UIManager");
		UIManager ui = uiObject.AddComponent<UIManager> ();

		ui.mainMenu = InterfacePanel (uiObject.transform, "MainMenu");

		ui.inGame = InterfacePanel (uiObject.transform, "InGame");
		// The three in-game labels are stacked at y 4, 3 and 2 under the in-game panel, and all
		// start at "0".
		ui.scoreLabel = InterfaceLabel (ui.inGame.transform, "ScoreLabel", new Vector3 (0f, 4f, 0f), "0");
		ui.coinsLabel = InterfaceLabel (ui.inGame.transform, "CoinsLabel", new Vector3 (0f, 3f, 0f), "0");
		ui.maxScoreLabel = InterfaceLabel (ui.inGame.transform, "MaxScoreLabel", new Vector3 (0f, 2f, 0f), "0");
		// Each multiplier label sits 2 units to the right of its partner, coins at y 3 and score
		// at y 4, and is hidden on its own flag rather than through a parent.
		ui.coinsMultiplierLabel = InterfaceLabel (ui.inGame.transform, "CoinsMultiplierLabel", new Vector3 (2f, 3f, 0f), "x2");
		ui.coinsMultiplierLabel.gameObject.SetActive (false);
		ui.scoreMultiplierLabel = InterfaceLabel (ui.inGame.transform, "ScoreMultiplierLabel", new Vector3 (2f, 4f, 0f), "x1.00");
		ui.scoreMultiplierLabel.gameObject.SetActive (false);
		ui.boostLabelOffset = new Vector3 (0f, -1f, 0f);

		ui.powerupStatus = InterfacePanel (uiObject.transform, "PowerupStatus");
		// These entries keep their own flags set; hiding powerupStatus below hides all six through
		// their parent.
		ui.magnetStatus = InterfacePanel (ui.powerupStatus.transform, "Magnet");
		ui.boostMG1Status = InterfacePanel (ui.powerupStatus.transform, "BoostMG1");
		ui.boostMG2Status = InterfacePanel (ui.powerupStatus.transform, "BoostMG2");
		ui.boostMG4Status = InterfacePanel (ui.powerupStatus.transform, "BoostMG4");
		ui.shieldStatus = InterfacePanel (ui.powerupStatus.transform, "Shield");
		ui.coinsx2Status = InterfacePanel (ui.powerupStatus.transform, "Coinsx2");

		ui.countdown = InterfacePanel (uiObject.transform, "Countdown");
		ui.countdownLabel = InterfaceLabel (ui.countdown.transform, "CountdownLabel", Vector3.zero, "3");

		ui.feedback = InterfacePanel (uiObject.transform, "Feedback");
		ui.feedbackLabel = InterfaceLabel (ui.feedback.transform, "FeedbackLabel", Vector3.zero, "");
		ui.feedbackTime = 1.5f;

		ui.singleUse = InterfacePanel (uiObject.transform, "SingleUse");
		// StartItems and ReviveItems stay active themselves, so they show and hide with the
		// SingleUse panel.
		ui.singleUseStart = InterfacePanel (ui.singleUse.transform, "StartItems");
		ui.singleUseRevive = InterfacePanel (ui.singleUse.transform, "ReviveItems");
		ui.singleUseTimeLabel = InterfaceLabel (ui.singleUse.transform, "TimeLabel", new Vector3 (0f, -1f, 0f), "");
		ui.singleUseTime = 5f;

		ui.dead = InterfacePanel (uiObject.transform, "Dead");
		ui.deadDiamondsLabel = InterfaceLabel (ui.dead.transform, "DiamondsLabel", new Vector3 (0f, 1f, 0f), "0");
		ui.deadPriceLabel = InterfaceLabel (ui.dead.transform, "PriceLabel", Vector3.zero, "1");

		ui.medallion = InterfacePanel (uiObject.transform, "Medallion");
		ui.medallionTime = 2f;

		ui.endLevel = InterfacePanel (uiObject.transform, "EndLevel");
		ui.endScoreLabel = InterfaceLabel (ui.endLevel.transform, "ScoreLabel", new Vector3 (0f, 2f, 0f), "0");
		ui.endCoinsLabel = InterfaceLabel (ui.endLevel.transform, "CoinsLabel", new Vector3 (0f, 1f, 0f), "0");
		ui.endMaxScoreLabel = InterfaceLabel (ui.endLevel.transform, "MaxScoreLabel", Vector3.zero, "0");

		ui.shopCommon = InterfacePanel (uiObject.transform, "ShopCommon");
		// shopCommonClouds and every panel after it are children of the UIManager object, not of
		// shopCommon, so each needs its own flag.
		ui.shopCommonClouds = InterfacePanel (uiObject.transform, "ShopCommonClouds");
		ui.shopPowerups = InterfacePanel (uiObject.transform, "ShopPowerups");
		ui.tutorialShop = InterfacePanel (uiObject.transform, "TutorialShop");

		ui.popupBuying = InterfacePanel (uiObject.transform, "PopupBuying");
		ui.popupBuyingError = InterfacePanel (uiObject.transform, "PopupBuyingError");
		ui.appRater = InterfacePanel (uiObject.transform, "AppRater");
		ui.facebookSpot = InterfacePanel (uiObject.transform, "FacebookSpot");
		ui.flashBomb = InterfacePanel (uiObject.transform, "FlashBomb");
		ui.flashBombTime = 0.5f;
		ui.multiplierTime = 2f;

		// Panels start hidden, as saved in the scene; the status entries show by themselves while
		// their powerup runs.
		ui.mainMenu.SetActive (false);
		// Eighteen panels are hidden here; the labels and sub-panels inside them keep their own
		// flags and come back when their panel is shown.
		ui.inGame.SetActive (false);
		ui.powerupStatus.SetActive (false);
		ui.countdown.SetActive (false);
		ui.feedback.SetActive (false);
		ui.singleUse.SetActive (false);
		ui.dead.SetActive (false);
		ui.medallion.SetActive (false);
		ui.endLevel.SetActive (false);
		ui.shopCommon.SetActive (false);
		ui.shopCommonClouds.SetActive (false);
		ui.shopPowerups.SetActive (false);
		ui.tutorialShop.SetActive (false);
		ui.popupBuying.SetActive (false);
		ui.popupBuyingError.SetActive (false);
		ui.appRater.SetActive (false);
		ui.facebookSpot.SetActive (false);
		ui.flashBomb.SetActive (false);

		GameObject hookObject = new GameObject ("HookManager");
		HookManager hook = hookObject.AddComponent<HookManager> ();
		// The prize machine's panel and its diamonds label live under the HookManager object, and
		// the panel starts hidden.
		hook.machine = InterfacePanel (hookObject.transform, "HookMachinePanel");
		hook.diamondsLabel = InterfaceLabel (hook.machine.transform, "DiamondsLabel", Vector3.zero, "0");
		hook.machine.SetActive (false);
		// The GameManager gets its HookManager reference directly during the build.
		gm.hookManager = hook;

		// The lambda is the scene's content: each load of "HookMachine" creates a new root tagged
		// "HookScene" with empty Claw and Prizes children.
		Application.RegisterScene ("HookMachine", () => {
			GameObject hookScene = new GameObject ("HookMachine");
			hookScene.tag = "HookScene";
			// Setting transform.parent keeps world position; the root and both children are new at
			// the origin, so the children end up at local zero.
			new GameObject ("Claw").transform.parent = hookScene.transform;
			new GameObject ("Prizes").transform.parent = hookScene.transform;
		});
	}

	/// <summary>
	/// Parenting through transform.parent keeps the world position, and every object here is new at
	/// the origin under parents at the origin, so the panel's local position stays zero.
	/// </summary>
	static GameObject InterfacePanel (Transform parent, string name)
	{
		GameObject panel = new GameObject (name);
		panel.transform.parent = parent;
		return panel;
	}

	/// <summary>
	/// localPosition is set after parenting, so it is measured from the parent panel; e.g.
	/// ScoreLabel at (0, 4, 0) sits 4 units above InGame.
	/// </summary>
	static TextMesh InterfaceLabel (Transform parent, string name, Vector3 localPosition, string text)
	{
		GameObject labelObject = InterfacePanel (parent, name);
		labelObject.transform.localPosition = localPosition;
		TextMesh label = labelObject.AddComponent<TextMesh> ();
		label.text = text;
		return label;
	}
}
