using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game runs on one static player loop, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test builds the example's scene afresh, with its own saved data, and runs its first frame (the Starts).
public abstract class GameTest : IDisposable
{
	protected GameManager gm;

	protected GameTest ()
	{
		string server = StubServer.Start ();
		InAppManager.verifyAndroidUrl = server + "_val/verifyAndroid.php";
		SendDeathValues.url = server + "death.php";
		PlayerPrefs.path = Path.Combine (Path.GetTempPath (), "runner-game-test-" + Guid.NewGuid () + ".txt");
		GameSocialManager.completedAchievements.Clear ();
		GoogleAnalytics.Client.Clear ();
		IAP.Reset ();
		AdNetwork.Reset ();
		gm = Scene.Build ();
		UnityEngine.Random.seed = 1;
		PlayerLoop.Frame ();
	}

	// The menu's play button.
	protected void Play ()
	{
		UIManager.instance.HideMain ();
		UIManager.instance.ShowInGame ();
		gm.StopWarmUp ();
		gm.StartGame ();
	}

	// Steps frames while go holds, for at most a minute.
	protected void RunWhile (Func<bool> go)
	{
		for (int i = 0; i < 3600 && go (); i++)
			PlayerLoop.Frame ();
	}

	protected float Stat (CollectableManager.statType stat)
	{
		return gm.collectableManager.stats [(int)stat];
	}

	public void Dispose ()
	{
		PlayerLoop.Clear ();
		File.Delete (PlayerPrefs.path);
	}
}
