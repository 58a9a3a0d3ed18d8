/*
 * When a Player-tagged object collides and nothing is already playing, plays a random clip, or the
 * AudioSource's own clip if the list is empty.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class PlayerSound : MonoBehaviour {

	public AudioClip[] clips;

	void OnCollisionEnter (Collision collision) 
	{
		if (collision.gameObject.tag == "Player" && !audio.isPlaying) 
		{
			audio.PlayOneShot(clips.Length == 0 ? audio.clip : clips[Random.Range(0, clips.Length)]);
		}	
	}
}
