/*
 * Fills the task rows in order from the mission's tasks and hides rows beyond the task count;
 * tasks beyond the row count are not shown.
 */
using UnityEngine;

public class MissionInfoUI : MonoBehaviour {
	public TaskListItem[] tasks;
	
	public void FillData(Mission mission) {
		int rowCount = tasks.Length;
		for (int i = 0; i < rowCount; i++) {
			if (i < mission.tasks.Length) {
				tasks[i].FillData(mission.tasks[i]);
			}
			else {
				tasks[i].gameObject.SetActive(false);
			}
		}
	}
}
