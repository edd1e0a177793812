using UnityEngine;

public class HookManager : MonoBehaviour
{
	// The screens the prize machine can be opened from, and goes back to.
	public enum lastUI
	{
		MAIN,
		SHOP,
		END_LEVEL
	}

	public GameObject machine;
	public TextMesh diamondsLabel;

	lastUI returnTo = lastUI.MAIN;

	public void Show (lastUI from, bool hideDiamonds)
	{
		GameManager gm = GameManager.SharedInstance ();
		gm.currentGameState = GameManager.gameState.HOOK;
		returnTo = from;

		switch (from) {
			case lastUI.MAIN:
				UIManager.instance.mainMenu.SetActive (false);
				break;
			case lastUI.SHOP:
				UIManager.instance.shopCommon.SetActive (false);
				UIManager.instance.shopCommonClouds.SetActive (false);
				UIManager.instance.shopPowerups.SetActive (false);
				break;
			case lastUI.END_LEVEL:
				UIManager.instance.endLevel.SetActive (false);
				break;
		}

		diamondsLabel.text = gm.TotalDiamonds.ToString ();
		diamondsLabel.gameObject.SetActive (!hideDiamonds);
		machine.SetActive (true);
	}

	// The machine's play button: a fresh run on the in-game screen (its StartGame hides the machine).
	public void Play ()
	{
		GameManager.SharedInstance ().StopWarmUp ();
		UIManager.instance.Restart ();
	}

	// The machine's close button: back to the screen it was opened from, with no run.
	public void Close ()
	{
		GameManager.SharedInstance ().currentGameState = GameManager.gameState.MENU;
		switch (returnTo) {
			case lastUI.MAIN:
				UIManager.instance.ShowMain ();
				break;
			case lastUI.SHOP:
				UIManager.instance.ShowShopCommon ();
				UIManager.instance.ShowShopCommonClouds ();
				UIManager.instance.ShowShopPowerups (false);
				break;
			case lastUI.END_LEVEL:
				UIManager.ShowEndLevelStatic ();
				break;
		}
		Hide ();
	}

	// Leaving the machine gives its prize and unloads the machine's scene.
	public void Hide ()
	{
		GameManager gm = GameManager.SharedInstance ();
		machine.SetActive (false);

		// -1 means the app rater has already been shown: prizes are no longer counted.
		if (gm.hookPrizeCount >= 0) {
			gm.hookPrizeCount++;
		}
		gm.UnloadHook ();
	}
}
