/*
 * At wake, sets its object active to show on the chosen platform and to the opposite everywhere
 * else.
 */
using UnityEngine;

public class PlatformSpecific : MonoBehaviour {
	public RuntimePlatform platform;
	public bool show = true;
	
	void Awake() {
		// show/hide object depending on platform
		if (Application.platform == platform) {
			gameObject.SetActive(show);
		}
		else {
			gameObject.SetActive(!show);
		}
	}
}
