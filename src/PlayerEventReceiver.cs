/*
 * Plays footstepSound when OnFootstep is called on this object, if it has an AudioSource.
 */
using UnityEngine;

public class PlayerEventReceiver : MonoBehaviour
{
	public AudioClip footstepSound;
	
	public void OnFootstep()
	{
		if (audio != null)
		{
			audio.PlayOneShot(footstepSound);
		}
	}
}
