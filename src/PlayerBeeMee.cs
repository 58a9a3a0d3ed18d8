using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayerBeeMee : MonoBehaviour 
{
	public AudioClip[]	sounds;
	public float		frequency = 30;		// in seconds

	private float delayTime;

	// Use this for initialization
	void Awake () 
	{
		PlaySound();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Accumulates even with no clips, so a retry happens every frame once the interval has
		// passed.
		delayTime += Time.deltaTime;
		if (delayTime >= frequency)
		{
			PlaySound();
		}
	}

	public void PlaySound()
	{
		// With an empty list the timer is never reset.
		if (sounds.Length == 0)
			return;
		delayTime = 0;
		audio.PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
	}
}
