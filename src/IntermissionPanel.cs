/*
 * Switches between two overlays. LoadingState shows the panel, hides the locations overlay at once
 * and starts loading; IntermissionState hides the loading overlay and shows the locations.
 */
using UnityEngine;

public class IntermissionPanel : MenuPanel {
	public LoadingPanel loadingOverlay;
	public MenuPanel locationsOverlay;
	
	public void LoadingState() {
		Show();
		locationsOverlay.HideImmediate();
		loadingOverlay.StartLoadingState();
	}
	
	public void IntermissionState() {
		loadingOverlay.LoadingCompleteState();
		locationsOverlay.Show();
	}
}
