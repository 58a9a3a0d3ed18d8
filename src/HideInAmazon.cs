/*
 * On enable, deactivates its own object when show is true; otherwise it stays active.
 */
using UnityEngine;

public class HideInAmazon : MonoBehaviour {
	public bool show;

	void OnEnable() {
		gameObject.SetActive(!show);
	}
}
