using System.Collections.Generic;

public static class GameSocialManager
{
	// The achievements completed so far, each once, in the order they were completed.
	public static List<string> completedAchievements = new List<string> ();

	public static void CompleteAchievement (string achievementId, bool showBanner)
	{
		if (!completedAchievements.Contains (achievementId)) {
			completedAchievements.Add (achievementId);
		}
	}
}
