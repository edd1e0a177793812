/*
 * Posts one death report to the stats server. sendDeath packs the minigame, speed, track, time
 * played, score, lane and reason into a form, and the upload runs as a coroutine on the
 * MonoBehaviour the caller passes in as host.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public static class SendDeathValues
{
	// Address of the stats server that collects where and how players die.
	public static string url = "http://www.stats-server.example/death.php";

	public static void sendDeath (MonoBehaviour host, int minigame, float speed, string track, int timePlayed, float score, int lane, string reason)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("minigame", minigame);
		// Writing floats in the invariant culture always gives a dot as the decimal separator,
		// whatever the device's locale.
		form.AddField ("speed", speed.ToString (CultureInfo.InvariantCulture));
		form.AddField ("track", track);
		form.AddField ("time", timePlayed);
		form.AddField ("score", score.ToString (CultureInfo.InvariantCulture));
		form.AddField ("lane", lane);
		form.AddField ("reason", reason);
		host.StartCoroutine (Send (form));
	}

	static IEnumerator Send (WWWForm form)
	{
		WWW w = new WWW (url, form);
		yield return w;
	}
}
