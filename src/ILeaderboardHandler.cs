using System;

/// <summary>
/// INTERFACE : ILeaderboardHandler
/// PURPOSE : The online leaderboard service that LeaderboardManager talks to.
/// </summary>

public interface ILeaderboardHandler
{
	void Init(LeaderboardManager manager, Action<bool> onConnection);

	void UpdateScoresForMap(string leaderboardId);

	void ReportMapScore(string leaderboardId, int score);

	void ReportAchievementProgress(string achievementId, int progress, int total);

	void ApplyAchievement(string achievementId);

	void ShowLeaderboardUI();

	void ShowAchievementUI();
}
