/*
 * Shows one page at a time: switching deactivates the page shown before and activates the new one.
 * The first switch has nothing to hide.
 */
using UnityEngine;

public class MissionTabs : MonoBehaviour {
	public GameObject[] pages;
	GameObject shownPage = null;
	
	void ChangePage(GameObject page) {
		if (shownPage != null) {
			shownPage.SetActive(false);
		}
		
		page.SetActive(true);
		
		shownPage = page;
	}
	
	public void ShowPageMap1() {
		// go for page index 0
		this.ChangePage(pages[0]);
	}
	
	public void ShowPageMap2() {
		this.ChangePage(pages[1]);
	}
}
