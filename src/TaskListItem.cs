/*
 * Fills one row from either a mission task or an achievement. The task version shows the icon
 * bound to the task type, plus the task text and amount. The achievement version shows the
 * achievement icon, hides every task-type icon, and shows the name, progress and target count.
 * Unassigned optional labels and icons are skipped.
 */
using System;
using UnityEngine;

public class TaskListItem : MonoBehaviour {
	
	[Serializable]
	public class TaskIconBinding {
		public Task.TaskType taskType;
		public GameObject icon;
	}
	
	public UILabel captionLabel;
	public TaskIconBinding[] icons;
	
	// achievement related
	public GameObject achievementIcon;
	public UILabel progressLabel;
	public UILabel totalLabel;
	public UISprite missionBasedIcon;
	public UISprite achievementItemIcon;
	
	public void FillData(Task task) {
		if (achievementIcon != null) {
			achievementIcon.SetActive(false);	
		}
		
		foreach (TaskIconBinding binding in icons) {
			if (binding.taskType == task.taskType) {
				binding.icon.SetActive(true);	
			}
			else {
				binding.icon.SetActive(false);
			}
		}
		
		if (missionBasedIcon != null) {
			missionBasedIcon.spriteName = task.GetIconName();
		}
		
		captionLabel.text = task.GetStringData();

		if (progressLabel != null) {
			// An amount of 5 shows x 5 with a leading space.
			progressLabel.text = string.Format(" x {0}", task.amount);
		}
	}
	
	public void FillData(Achievement achievement) {
		
		if (achievementIcon != null) {
			achievementIcon.SetActive(true);	
		}
		if (achievementItemIcon != null) {
			// The sprite name is the enum name of the achievement's first scoring object, so that
			// array must not be empty.
			achievementItemIcon.spriteName = Enum.GetName(typeof(ScoringObjectType), achievement.scoringObjects[0]);
		}
		
		if (totalLabel != null) {
			// A count of 1200 shows x1,200 under a culture that uses comma group separators.
			totalLabel.text = string.Format("x{0}", achievement.count.ToString("N0"));	
		}
		
		foreach (TaskIconBinding binding in icons) {
			binding.icon.SetActive(false);
		}
		
		captionLabel.text = achievement.displayName;
			
		if (progressLabel != null) {
			progressLabel.text = string.Format("{0}/{1}", achievement.progress, achievement.count);
		}
	}
}
