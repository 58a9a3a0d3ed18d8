/*
 * Keeps each map's best score and rank in PlayerPrefs and forwards scores and achievement calls to
 * a leaderboard handler. Start creates the handler and calls Init; on a successful connection it
 * sets the connected flag, loads every binding and asks the handler to refresh scores for each
 * binding's leaderboard id. Score and achievement reports are dropped or kept only locally until
 * connected, while the two UI calls go to the handler regardless of the connection.
 */
using UnityEngine;
using brisaVik.BundleEditor;

/// <summary>
/// CLASS : LeaderboardManager
/// PURPOSE : Handles all tasks related to leaderboards (and earning achievements).
/// ATTACHED TO : N/A (Spawned at runtime)
/// </summary>

public class LeaderboardManager : MonoBehaviour {

	public bool resetScoresOnLaunch;

    /// <summary>
    /// Links one map type to its leaderboard id and caches its best score and rank; the PlayerPrefs
    /// keys are the map type's enum name followed by "_score" or "_rank".
    /// </summary>
    [System.Serializable]
    public class MapHighscoreBinding
    {
		public GameManager.MapType mapType;
		/// <summary>
		/// Its stringValue is what gets sent to the handler and what GetMapScore(string) matches
		/// against.
		/// </summary>
		public BundleProperty leaderboardId;

		public string leaderboardId_Free = string.Empty;
		public string leaderboardId_Pro = string.Empty;
		public string leaderboardAndroidId_Free = string.Empty;
		public string leaderboardAndroidId_Pro = string.Empty;
        [HideInInspector]
        public int score;
        [HideInInspector]
        public int rank;

		public void Save()
		{
			string mapTypeString = System.Enum.GetName(typeof(GameManager.MapType), mapType);

			PlayerPrefs.SetInt(mapTypeString + "_score", score);
			PlayerPrefs.SetInt(mapTypeString + "_rank", rank);
		}

		public void Load()
		{
			string mapTypeString = System.Enum.GetName(typeof(GameManager.MapType), mapType);
			score = PlayerPrefs.GetInt(mapTypeString + "_score", 0);
			// A map with nothing saved loads as 0 for both score and rank.
			rank = PlayerPrefs.GetInt(mapTypeString + "_rank", 0);
		}

		public void Reset()
		{
			string mapTypeString = System.Enum.GetName(typeof(GameManager.MapType), mapType);
			// Reset stores -1 rather than 0, so afterwards even a reported score of 0 beats it (0
			// > -1) and is saved.
			PlayerPrefs.SetInt(mapTypeString + "_score", -1);
			PlayerPrefs.SetInt(mapTypeString + "_rank", -1);
			score = -1;
			rank = -1;
		}
    }

    public MapHighscoreBinding[] mapHighscoreBinding;
    private bool connected = false;
	private ILeaderboardHandler handler;

	#region MonoBehaviour

	void Start () {
		handler = new LeaderboardHandlerDummy ();
		// When the handler invokes this callback inside Init, as the dummy handler does, the
		// bindings are loaded before the reset loop below runs.
		handler.Init (this, result => {
			if(result)
			{
				Debug.Log("LeaderboardManager > connection ok");
				connected = true;
				InitLeaderboard();
			}});

        // Because this runs after InitLeaderboard when the connection is reported synchronously, a
        // reset overwrites the values just loaded, both in memory and in PlayerPrefs.
        if (resetScoresOnLaunch)
        {
            foreach (var binding in mapHighscoreBinding)
            {
                binding.Reset();
            }
        }
	}

    void InitLeaderboard()
    {
        foreach (var binding in mapHighscoreBinding)
        {
            binding.Load();
            handler.UpdateScoresForMap(binding.leaderboardId.stringValue);
        }
    }

	#endregion

    /// <summary>
    /// Returns the first binding in array order with this map type, so a duplicate map type later
    /// in the array is never reached; null when none matches.
    /// </summary>
    public MapHighscoreBinding GetMapScore(GameManager.MapType mapType)
	{
        foreach (var binding in mapHighscoreBinding)
        {
            if (binding.mapType == mapType)
                return binding;
        }

        return null;
	}

	public MapHighscoreBinding GetMapScore(string leaderboardId)
	{
        foreach (var binding in mapHighscoreBinding)
        {
            if (binding.leaderboardId.stringValue == leaderboardId)
                return binding;
        }

        return null;
	}

	public void ReportMapScore(GameManager.MapType mapType, int score)
	{
	    var binding = GetMapScore(mapType);

        if (binding == null)
		{
            Debug.LogWarning("LeaderboardManager > can't fing highscore binding for map type: " + mapType);
			return;
		}

	    // Only a strictly higher score is recorded: with 120 stored, reporting 120 or 100 returns
	    // here and 150 is saved. If the handler never connected, Load was never called, so this
	    // compares against the in-memory value (0 unless Reset ran), not against PlayerPrefs.
	    if (binding.score >= score)
		{
			Debug.Log("LeaderboardManager > nothing to report");
			return;
		}

        binding.score = score;
        // Saved before the connection check so the best score survives locally even when offline;
        // this class sends it to the handler only from this call, so an offline score is not
        // reported later.
        binding.Save();

	    if (!connected)
	    {
	        return;
	    }

	    handler.ReportMapScore(binding.leaderboardId.stringValue, score);
	}

	public void ReportAchievementProgress(string achievementId, int progress, int total)
	{
		// Achievement progress is dropped, not stored, while disconnected.
		if(!connected)
		{
			return;
		}

		handler.ReportAchievementProgress(achievementId, progress, total);
	}

	public void ApplyAchievement(string achievementId)
	{
		if(!connected)
		{
			return;
		}

		handler.ApplyAchievement(achievementId);
	}

	/// <summary>
	/// No connection check here; the handler is only assigned in Start, so calling this earlier
	/// throws.
	/// </summary>
	public void ShowLeaderboardUI()
	{
		handler.ShowLeaderboardUI();
	}

	public void ShowAchievementUI()
	{
		handler.ShowAchievementUI();
	}
}
