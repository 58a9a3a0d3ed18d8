/*
 * Deactivates its game object timeout seconds after each enable; Reset restarts the countdown.
 */
using UnityEngine;

public class DisableAfterTimeout : MonoBehaviour {
	
	
	public float timeout;
	private float liveTime;
	
	
	void OnEnable()
	{
		liveTime = timeout;
	}
	
	// Update is called once per frame
	void Update ()
	{
		liveTime -= Time.deltaTime;
		
		// A timeout of zero or less deactivates the object on its first Update.
		if(liveTime<=0)
		{
			gameObject.SetActive(false);
		}
	}
	
	public void Reset()
	{
		liveTime = timeout;
	}
}
