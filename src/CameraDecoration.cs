/*
 * Attaches this object to the main camera when enabled, keeping its current local position as the
 * offset from the camera.
 */
using UnityEngine;

public class CameraDecoration : MonoBehaviour {
	
	
	void OnEnable()
	{
		if(Camera.main!=null)
		{
			Vector3 localPosition = transform.localPosition;
			transform.parent = Camera.main.transform;
			transform.localPosition = localPosition;
		}
	}
}
