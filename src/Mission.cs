/*
 * Holds one mission's tasks, saved best score, star rating and lock state. StartMission activates
 * every task with this mission as parent, UpdateMission returns true once all tasks report
 * complete, and ClearMission deactivates them. The best score lives in PlayerPrefs under a key
 * built from the mission key's enum name, and stars are counted from the score's ratio to
 * targetScore. CheckLocked decides isLocked from the linked mission, then the required ability,
 * then the player level.
 */
using UnityEngine;

public class Mission : MonoBehaviour {

    public enum MissionType
    {
        Regular,
        FreePlay,
        Boss
    }

	public GameManager.MissionKeys missionKey;
	public GameManager.MissionKeys linkedMissionKey;
    public GameManager.MapType mapType;
	public string label = string.Empty;
    public Task[] tasks;
    public bool complete { get; private set; }
	public int score { get; private set; }
    public int starCount { get; private set; }
	public bool isLocked = true;
	public int targetScore = 1;
    public MissionType missionType;
    public int minimumLevel;
    public GameManager.PlayerAbilities requiredAbility;

    private string prefKey
	{
		get { return "Mission_" + System.Enum.GetName(typeof(GameManager.MissionKeys), missionKey); }
	}

    #region Virtual Methods

    public virtual void StartMission()
    {
		// Activate tasks
		foreach(var task in tasks)
		{
			task.Activate(this);
		}
    }

    public virtual bool UpdateMission()
    {
        // Check whether all tasks are complete
        var complete = true;
        var failed = false;

		foreach (var task in tasks)
        {
            // complete stays true only if every task is complete; an empty tasks array leaves it
            // true, so such a mission finishes on its first update.
            complete &= task.complete;
        }

		if (complete || failed)
        {
            return true;
        }

        return false;
    }

    public virtual void ClearMission()
    {
		// Deactivate tasks
		foreach(var task in tasks)
		{
			task.Deactivate();
		}
    }

    #endregion

    #region Task Methods

    /// <summary>
    /// Tasks are treated as a sequence: the first incomplete one in array order is next, and null
    /// means all are done or there are none.
    /// </summary>
    public Task GetNextTask()
    {
        foreach (var task in tasks)
        {
            if (!task.complete)
                return task;
        }

        return null;
    }
	
	#endregion
    #region Saved scores

	public void SaveScore(int newScore)
	{
		// A mission with no saved score reads as -1, so any first score of 0 or more is saved.
		var currentScore = PlayerPrefs.GetInt(prefKey, -1);

		// Only a strictly higher score is written; score and starCount in memory change only in
		// that case.
		if(currentScore < newScore)
		{
			PlayerPrefs.SetInt(prefKey, newScore);
			PlayerPrefs.Save();
			score = newScore;

            UpdateStarCount();
		}
	}

	public void LoadScore()
	{
		// With nothing saved, score becomes -1 and the star count is recalculated from that.
		score = PlayerPrefs.GetInt(prefKey, -1);
        UpdateStarCount();
	}

    private void UpdateStarCount()
    {
        starCount = CalculateStarsForScore(score);
    }

    public int CalculateStarsForScore(int calculateScore)
    {
        // The cast makes this float division: score 150 with targetScore 200 gives 0.75 instead of
        // the integer 0; a targetScore of 0 gives infinity or NaN rather than an exception.
        var scorePart = (float) calculateScore / targetScore;

        int stars = 0;
        // The star count is how many thresholds the ratio reaches or passes, so the order of
        // Config.StarThreshold does not matter.
        foreach (var threshold in Config.StarThreshold)
        {
            if (scorePart >= threshold)
            {
                stars++;
            }
        }

        return stars;
    }
	
	#endregion

	public void CheckLocked()
	{
		// Starts unlocked; each check below can lock it and return early, so later checks run only
		// if earlier ones passed.
		isLocked = false;

		var linkedMission = GameRoot.Game.FindMissionWithKey(linkedMissionKey);

		// A linked mission locks this one unless it has at least one star and was itself unlocked
		// at its own last CheckLocked; a missing link or the None key skips this check.
		if(linkedMission != null && linkedMission.missionKey != GameManager.MissionKeys.None)
		{
			if(linkedMission.hasPlayed && !linkedMission.isLocked)
			{
				isLocked = false;
			}else
			{
				isLocked = true;
				return;
			}
		}

        if(requiredAbility != GameManager.PlayerAbilities.Nothing)
        {
            if(GameRoot.Game.HasPlayerAbility(requiredAbility))
            {
                isLocked = false;
            }else
            {
                isLocked = true;
                return;
            }
        }

        if(!isLocked && minimumLevel > 0)
        {
            // The level check is offset by one: with minimumLevel 3 the mission unlocks at level
            // 2, and level 1 stays locked because 1 < 2.
            isLocked = GameRoot.Game.level < minimumLevel - 1;
        }
	}

    public bool hasPlayed
    {
        // A saved score that earns no stars counts as not played, which keeps missions linked to
        // this one locked.
        get { return starCount > 0; }
    }

	public void Reset()
	{
		// Setting starCount to -1 makes hasPlayed false until a score is loaded or saved again.
		score = -1;
        starCount = -1;
        isLocked = true;
		
		PlayerPrefs.SetInt(prefKey, -1);
		PlayerPrefs.Save();
	}
}
