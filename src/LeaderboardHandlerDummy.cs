/*
 * Implements the leaderboard handler interface by logging a warning that names each call and its
 * arguments, without contacting any service. Init keeps the manager it is given and reports a
 * successful connection at once, so the manager's connection callback runs synchronously inside
 * Init, before Init returns.
 */
using System;
using UnityEngine;

/// <summary>
/// CLASS : LeaderboardHandlerDummy
/// PURPOSE : For testing purposes. Returns warnings for any call.
/// </summary>

public class LeaderboardHandlerDummy : ILeaderboardHandler
{
	private LeaderboardManager m_Manager;

	#region ILeaderboardHandler

	public void Init(LeaderboardManager manager, Action<bool> onConnection)
	{
		Debug.LogWarning("LeaderboardHandlerDummy > Init()");

		m_Manager = manager;
		// Success is always reported here, so LeaderboardManager marks itself connected and loads
		// its bindings during its own Start; a null onConnection throws a NullReferenceException
		// at this call.
		onConnection.Invoke(true);
	}

	public void UpdateScoresForMap(string leaderboardId)
	{
		Debug.LogWarning("LeaderboardHandlerDummy > UpdateScoresForMap('" + leaderboardId + "')");
	}

	public void ReportMapScore(string leaderboardId, int score)
	{
		Debug.LogWarning("LeaderboardHandlerDummy > ReportMapScore('" + leaderboardId + "', " + score + ")");
	}

	public void ReportAchievementProgress(string achievementId, int progress, int total)
	{
		Debug.LogWarning("LeaderboardHandlerDummy > ReportAchievementProgress('" + achievementId + "', " + progress + ", " + total + ")");
	}

	public void ApplyAchievement(string achievementId)
	{
		Debug.LogWarning("LeaderboardHandlerDummy > ApplyAchievement('" + achievementId + "')");
	}

	public void ShowLeaderboardUI()
	{
		Debug.LogWarning("LeaderboardHandlerDummy > ShowLeaderboardUI()");
	}

	public void ShowAchievementUI()
	{
		Debug.LogWarning("LeaderboardHandlerDummy > ShowAchievementUI()");
	}

	#endregion
}
