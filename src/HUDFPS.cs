/*
 * Averages per-frame FPS samples over updateInterval seconds and posts the result to DebugHUD
 * under the FPS category.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	private float accum = 0;
	private int frames = 0;
	private float timeleft;

	public float updateInterval = 0.5f;
	
	void Start()
	{
	    timeleft = updateInterval;
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
	    // Each sample is timeScale/deltaTime, so a 0.02 s frame at scale 1 adds 50.
	    accum += Time.timeScale/Time.deltaTime;
	    ++frames;
	    
	    if( timeleft <= 0.0 ) {
	        float fps = accum/frames;
			DebugHUD.Log("FPS", string.Format("{0:F2} FPS",fps));
			
	        timeleft = updateInterval;
	        accum = 0.0f;
	        frames = 0;
	    }
	}
}
