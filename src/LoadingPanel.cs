/*
 * Menu panel that shows its loading label when loading starts and hides itself through its tweens
 * when loading completes. It can also fill an optional task row.
 */
using UnityEngine;

public class LoadingPanel : MenuPanel {
	public GameObject loadingLabel;
	
	public TaskListItem taskItem;
	
	public void FillTaskData(Task task) {
		if (taskItem != null) {
			taskItem.FillData(task);
		}
	}
	
	public void StartLoadingState() {
		loadingLabel.SetActive(true);
	
		
		Show();
	}

	
	public void LoadingCompleteState() {
		Hide();
	}
}
