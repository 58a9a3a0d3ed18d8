/*
 * Plays one random clip through the attached AudioSource each time the object is enabled.
 */
using UnityEngine;

public class PlayAudioOneShot : MonoBehaviour 
{
	public AudioClip[] clips;
	
	void OnEnable () 
	{
		if (audio != null && clips.Length > 0) 
		{
			audio.PlayOneShot(clips[Random.Range(0, (clips.Length))]);
		}
	}
}
