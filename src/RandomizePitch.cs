/*
 * Starts playback once in Start with a random clip and a random pitch between minPitch and
 * maxPitch.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class RandomizePitch : MonoBehaviour {

	public AudioClip[] clips;
	public float minPitch = 0.9f;
	public float maxPitch = 1.1f;

	void Start () 
	{
		audio.clip = clips[Random.Range(0, clips.Length)];
		audio.pitch = Random.Range(minPitch, maxPitch);
		audio.Play();	
	}
}
