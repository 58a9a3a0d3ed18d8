/*
 * Switches the music track between a day clip and a night clip as the sky system's time crosses
 * the morning and evening thresholds. Update calls UpdateSoundClip only when the time no longer
 * matches isDay, so the track is set once per change.
 */
using UnityEngine;

[RequireComponent(typeof(MobileSkySystem))]
public class AmbientSound : MonoBehaviour {

	public AudioClip daySound;
	public AudioClip nightSound;
	private MobileSkySystem skySystem;
	private bool isDay;
	private float morningTime = 0.3f;
	private float eveningTime = 0.7f;
	private float changeSpan = 0.01f;
	
	// Use this for initialization
	void Start ()
	{
		skySystem = GetComponent<MobileSkySystem>();
		UpdateSoundClip();
	}
	
	// Update is called once per frame
	void Update ()
	{
		float time = skySystem.time;
		if(isDay)
		{
			if(time>=eveningTime || time<=morningTime)
			{
				UpdateSoundClip ();
			}
			else if(time<=morningTime)
			{
				UpdateSoundClip ();
			}

		}
		else
		{
			if(time>morningTime && time<eveningTime)
			{
				UpdateSoundClip ();
			}
		
		}

	}

	void UpdateSoundClip()
	{
		// Day is strictly between 0.3 and 0.7, so a time of exactly 0.3 or 0.7 counts as night.
		if(skySystem.time>morningTime && skySystem.time<eveningTime)
		{
			isDay = true;
		}
		else
		{
			isDay = false;
		}

		GameRoot.Sound.PlayMusicTrack(isDay ? daySound : nightSound);
	}
}
