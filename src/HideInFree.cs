/*
 * On enable, keeps its own object active only when show is true.
 */
using UnityEngine;

public class HideInFree : MonoBehaviour {
	public bool show;

	void OnEnable() {
		gameObject.SetActive(show);
	}
}
