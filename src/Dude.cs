/*
 * Gives a background character a random material at start and, with a small chance each frame, a
 * random wave animation and sound.
 */
using UnityEngine;

[RequireComponent(typeof (AudioSource))]
public class Dude : MonoBehaviour 
{

	[SerializeField]
	protected Animator controller;
	
	[SerializeField]
	protected Material[] materials;
	
	[SerializeField] 
	protected AudioClip[] sounds;
		
	private int randomWave = 0;
	
	[SerializeField]
	protected float waveChance = 0.001f;
	
	// Use this for initialization
	void Start () 
	{
		if (materials.Length > 0)
		{
			Renderer r = GetComponentInChildren<Renderer>();
			r.material = materials[Random.Range(0, materials.Length)];
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// RandomValue stays non-zero for a single frame and then returns to 0, so the Animator
		// sees a short pulse.
		if (randomWave!=0)
		{
		    randomWave = 0;
		    controller.SetInteger("RandomValue", randomWave);
		}
		
		// The chance applies per frame, so the wave rate depends on frame rate; at 0.001 and 60
		// frames per second that averages about one wave every 17 seconds.
		if (Random.value < waveChance)
		{
			GenerateWave();			
		}
	}
	
	void GenerateWave()
	{
		// Int Random.Range excludes the maximum, so the value is 1 to 5.
		randomWave = Random.Range (1, 6);
		controller.SetInteger("RandomValue", randomWave);
		
		if(sounds.Length > 0)
		{
			audio.PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
		}
	}
}
