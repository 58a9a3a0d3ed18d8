/*
 * Shows this object once per run and pauses time until it is clicked. Later instances see the
 * static flag and destroy themselves.
 */
using UnityEngine;

public class ShowOneTime : MonoBehaviour 
{
	private static bool Shown = false;

	void Start () 
	{
		if (Shown)
		{
			Destroy(gameObject);
			return;
		}
		Shown = true;
		Time.timeScale = 0;
	}

	void OnClick ()
	{
		Time.timeScale = 1;
		Destroy(gameObject);
	}
}
