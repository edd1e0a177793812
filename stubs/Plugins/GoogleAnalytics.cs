// Plain stand-in for the Google Analytics plug-in: one client that keeps the hits instead of sending them.
public static class GoogleAnalytics
{
	public static bool shouldGoBackground = true;

	static readonly GoogleAnalyticsClient client = new GoogleAnalyticsClient ();

	public static GoogleAnalyticsClient Client
	{
		get { return client; }
	}
}
