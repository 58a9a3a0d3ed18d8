/*
 * Plays the character's voice and effect clips on its AudioSource in response to Player events,
 * public calls, and a timer that runs while the controller is idle. Start hooks healing and
 * reloading, OnEnable and OnDisable unhook and rehook them, and Update replays an idle clip every
 * Config.IdleTimeSound seconds of continuous Idle.
 */
using UnityEngine;


[RequireComponent(typeof (AudioSource),typeof(AlienPlayerController),typeof(Player))]
public class AlienPlayerSounds : MonoBehaviour {

	public AudioClip bigBossKilled;
	public AudioClip freePlayAttack;
	public AudioClip lowHealth;
	public AudioClip nuclearMissile;
	public AudioClip orders;
	public AudioClip ordersRecieved;
	public AudioClip powerup;
	public AudioClip readyMission;
	public AudioClip reload;
	public AudioClip whenHit;
	public AudioClip idle15;
	/// <summary>
	/// Time the idle timer last started or fired; it is only used while isIdle is true.
	/// </summary>
	float lastIdleTime;
	bool isIdle;
	AlienPlayerController playerController;
	Player player;

	void Start ()
	{
		playerController = GetComponent<AlienPlayerController>();
		player = GetComponent<Player>();

		player.onPlayerHealed += HandleonPlayerHealed;
		player.onPlayerReloaded += HandleonPlayerReloaded;
		isIdle = false;
	}

	void HandleonPlayerReloaded ()
	{
		PlaySoundOneShot(reload);
	}

	void HandleonPlayerHealed ()
	{
		PlaySoundOneShot(powerup);
	}
	void HandleonHealthDecrease (int decrease, int total)
	{
		// Below ten percent of maxHealth the low-health clip plays instead of the hit clip: with
		// maxHealth 100, total 9 plays lowHealth and total 10 plays whenHit.
		if(total < player.maxHealth*0.1f)//dangerzone
		{
			PlaySoundOneShot(lowHealth);
		}
		else
		{
			PlaySoundOneShot(whenHit);
		}
	}

	void Update ()
	{
		if(playerController.pattern == AlienPlayerController.BehaviourPattern.Idle)
		{
			if(isIdle==false)
			{
				lastIdleTime = Time.time;
				isIdle = true;
			}
		}

		// Fires again every IdleTimeSound seconds while the state stays Idle; any other state
		// clears isIdle, so the next Idle starts a fresh count.
		if(isIdle && Time.time-lastIdleTime>=Config.IdleTimeSound)
		{
			// PlayOneShot layers the clip without changing audio.clip, so the same-clip check in
			// PlaySoundOneShot is unaffected.
			audio.PlayOneShot(idle15);
			lastIdleTime = Time.time;
		}

		if(playerController.pattern != AlienPlayerController.BehaviourPattern.Idle)
		{
			isIdle = false;
		}

	}

	void OnEnable()
	{
		// Player is set by Start, so this re-adds only what OnDisable removed.
		if (player != null)
		{
			player.onPlayerHealed += HandleonPlayerHealed;
			player.onPlayerReloaded += HandleonPlayerReloaded;
		}
	}

	void OnDisable()
	{
		player.onPlayerHealed -= HandleonPlayerHealed;
		player.onPlayerReloaded -= HandleonPlayerReloaded;
	}

	/// <summary>
	/// Returns early when the same clip is already playing, so repeated events do not restart it. A
	/// different clip replaces whatever the shared AudioSource was playing, including a loop set by
	/// AlienPlayerController.
	/// </summary>
	void PlaySoundOneShot (AudioClip sound)
	{
		if (audio.clip == sound && audio.isPlaying) return;
		audio.clip = sound;
		audio.loop = false;
		audio.Play();
	}

	public void OnOrdersReceived()
	{
		PlaySoundOneShot(ordersRecieved);
	}

	public void OnMissionStart()
	{
		PlaySoundOneShot(readyMission);
	}

	public void OnFreeplayStart()
	{
		PlaySoundOneShot(freePlayAttack);
	}
}
