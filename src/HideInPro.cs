/*
 * On enable, deactivates its own object when show is true and activates it otherwise.
 */
using UnityEngine;

public class HideInPro : MonoBehaviour {
	public bool show;

	void OnEnable() {
		gameObject.SetActive(!show);
	}
}
