using UnityEngine;

public class MissionInfoUI : MonoBehaviour {
	public TaskListItem[] tasks;
	
	public void FillData(Mission mission) {
		// Extra rows beyond the mission's task count are hidden, but they are never re-shown here.
		int missionTasks = tasks.Length;
		for (int i = 0; i < missionTasks; i++) {
			if (i < mission.tasks.Length) {
				tasks[i].FillData(mission.tasks[i]);
			}
			else {
				tasks[i].gameObject.SetActive(false);
			}
		}
	}
}
