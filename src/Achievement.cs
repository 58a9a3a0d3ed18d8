/*
 * Tracks progress toward one achievement as a counter stored under a player-prefs key. Step, Reset
 * and DoComplete each change progress and save it right away, while Load has to be called to
 * restore it. The achievement is complete once progress reaches count.
 */
using UnityEngine;

public class Achievement : MonoBehaviour 
{
	#region Properties

	public enum AchievementType
	{
		Achievement1,
		Achievement2,
		Achievement3,
		Achievement4,
		Achievement5,
		Achievement6,
		Achievement7,
		Achievement8,
		Achievement9,
		Achievement10,
		Achievement11,
		Achievement12,
		Achievement13,
		Achievement14,
		Achievement15
	};

	public string displayName;
	public AchievementType type;
	public ScoringObjectType[] scoringObjects;
	public int count;
	public PlayerPrefsExt.PrefKeys linkedPrefKey;

	public string iOSIDFree = string.Empty;
	public string iOSIDPro = string.Empty;
	public string androidIDFree = string.Empty;
	public string androidIDPro = string.Empty;

	public int progress {get; private set;}
	#endregion
	// Utility methods
	#region
	public void Step()
	{
		// Once complete, further steps are ignored, so Step never pushes the stored value past
		// count.
		if (!complete)
		{
			++progress;
			Save();
		}
	}

	public void Reset()
	{
		progress = 0;
		Save();
	}

	public void DoComplete()
	{
		progress = count;
		Save();
	}

	public bool complete
	{
		// A count of zero or less makes the achievement complete from the start.
		get { return progress >= count; }
	}

	public string id
	{
		// Always returns the Android free ID, whatever the platform.
		get { return androidIDFree; }
	}
	#endregion

	// Save and Load
	// --------------------
	#region
	public void Load()
	{
		progress = PlayerPrefsExt.GetInt(linkedPrefKey, 0);
	}

	public void Save()
	{
		PlayerPrefsExt.SetInt(linkedPrefKey, progress);
	}

	/// <summary>
	/// Progress set here isn't saved; the next Step saves count and completes it.
	/// </summary>
	public void DebugMode()
	{
		// Side-step one achievement point for debugging purposes
		progress = count - 1;
	}
	#endregion

	// Virtual methods
	// --------------------
	#region
	
	/// <summary>
	/// Should setup the achievements depending on the shop items purchased
	/// </summary>
	public virtual void Init()
	{
	}
	#endregion
}
