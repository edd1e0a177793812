// Plain stand-in for the ad network plug-in: showing an interstitial only counts it.
public static class AdNetwork
{
	public static int interstitialsShown;

	public static void ShowInterstitial ()
	{
		interstitialsShown++;
	}

	public static void Reset ()
	{
		interstitialsShown = 0;
	}
}
