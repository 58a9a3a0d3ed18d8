/*
 * Reports player level gains to the achievement system, passing the change since the last seen
 * level, which starts at the stored progress.
 */
using UnityEngine;

public class LevelupAchievement : Achievement
{
	private int lastLevelProgress;

	public override void Init ()
	{
		base.Init ();
		Debug.Log("Init achievement Level-up");
		GameRoot.Game.onPlayerLevelChanged += HandleonPlayerLevelChanged;
		lastLevelProgress = progress;
	}

	void HandleonPlayerLevelChanged ()
	{
		int levelProgress = GameRoot.Game.level;
		GameRoot.Game.ProcessAchievement(this, levelProgress - lastLevelProgress);
		lastLevelProgress = levelProgress;
	}
}
