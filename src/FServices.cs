/// <summary>
/// Opens the platform's social leaderboard and achievement screens through Unity's Social API.
/// </summary>
public static class FLeaderboardManager
{
	public static void ShowLeaderboardUI()
	{
		UnityEngine.Social.ShowLeaderboardUI();
	}
}

public static class FAchievementManager
{
	public static void ShowAchievementsUI()
	{
		UnityEngine.Social.ShowAchievementsUI();
	}
}
