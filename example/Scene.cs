// The game's scene, built as Unity would load it: GameObjects, their components and the inspector values.
// Each part of the scene is built in its own file (Scene<Part>.cs); the example and the tests build it through Build.
using UnityEngine;

public static partial class Scene
{
	public static GameManager Build ()
	{
		PlayerLoop.Clear ();
		GameObject gameManagerObject = new GameObject ("GameManager");
		GameManager gm = gameManagerObject.AddComponent<GameManager> ();
		gm.currentGameState = GameManager.gameState.MENU;
		gm.gameSpeedIncrementLimit = new float[] { 30f, 45f };
		gm.gameSpeedIncrementFactor = new float[] { 0.5f, 0.3f, 0.1f };
		gm.curMagnetSpawnProc = 0.1f;
		gm.curBoostSpawnProc = gm.curTempShieldSpawnProc = gm.curCoinsx2PowerupSpawnProc = 0.05f;
		BuildCamera (gm);
		BuildInterface (gm);
		BuildServices (gm);
		BuildLevel (gm);
		BuildMinigames (gm);
		return gm;
	}
}
