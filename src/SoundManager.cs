/*
 * Plays collision, scoring-object and music audio. A collision sound is chosen by physic material
 * name and skipped when the contact is too far from the player or when the per-frame cap is
 * reached, with a shared minimum interval unless forced; Update resets the per-frame count. Music
 * plays through this object's AudioSource and follows the Music preference through onPrefChanged,
 * but muteMusic overrides that preference only once, in Awake. Turning music off or loading a
 * level with it off stops playback, while turning it on does not start anything until PlayMusic is
 * called.
 */
using UnityEngine;

/// <summary>
/// CLASS : SoundManager
/// </summary>

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{

    [System.Serializable]
    public class MaterialSound
    {
        public PhysicMaterial material;
        public AudioClip[] sounds;
    }

    [System.Serializable]
    public class ScoringObjectSounds
    {
        public ScoringObjectType scoringObject;
        public AudioClip[] sounds;
    }

    public MaterialSound[] soundBinding;
    public AudioClip defaultCollisionSound;
    /// <summary>
    /// Counts collision sounds played this frame; Update sets it back to 0.
    /// </summary>
    private int soundsThisFrame = 0;

    private bool isMusicOn = false;
    public AudioClip[] musicClips;
    public bool randomMusic = true;
    public bool musicAutoPlay = false;
    private int currentMusicTrack = 0;
    /// <summary>
    /// Minimum gap in seconds between any two rate-limited sounds, shared by all of them.
    /// </summary>
    public float minSoundTimeout = 0.1f;
    private float lastSoundTime = 0f;
    public bool muteMusic = false;
    public float musicVolume = 1f;

    public ScoringObjectSounds[] scoringObjectBinding;

    #region MonoBehaviour

    void Awake()
    {
        // Reads the cached preference; if it is missing this writes true, raising onPrefChanged
        // before this component has subscribed below.
        isMusicOn = PlayerPrefsExt.GetBool(PlayerPrefsExt.PrefKeys.Music, true);

        if (muteMusic)
        {
            isMusicOn = false;
        }

        Debug.Log("SoundManager > music is " + isMusicOn);

        PlayerPrefsExt.onPrefChanged += HandleonPrefChanged;

        UpdateMusicState();

        if (musicAutoPlay)
        {
            PlayMusic();
        }

        // GameRoot.Game must already exist when Awake runs, or this throws.
        GameRoot.Game.onHitScoringObject += HandleonHitScoringObject;
    }

    void HandleonHitScoringObject(ScoringObject objectRef, int score)
    {
        // Play sound for type
        foreach (var binding in scoringObjectBinding)
        {
            if (binding.scoringObject == objectRef.objectType)
            {
                var sounds = binding.sounds;

                // Returns rather than trying further bindings, so only the first binding for a
                // type is ever used, even when it has no clips.
                if (sounds.Length == 0)
                {
                    return;
                }

                // Random.Range with int bounds excludes the upper bound, so any clip index from 0
                // to Length - 1 can be chosen; the sound plays at the player's position, not the
                // object's.
                AudioSource.PlayClipAtPoint(sounds[Random.Range(0, sounds.Length)], GameRoot.Player.position);

                break;
            }
        }
    }

    void HandleonPrefChanged(PlayerPrefsExt.PrefKeys key, string newValue)
    {
        if (key == PlayerPrefsExt.PrefKeys.Music)
        {
            // Takes the new value directly, so muteMusic no longer applies once the preference
            // changes.
            isMusicOn = bool.Parse(newValue);
            UpdateMusicState();
        }
    }

    void Update()
    {
        soundsThisFrame = 0;
    }

    void UpdateMusicState()
    {
        // Only stops music; enabling it leaves playback to a later PlayMusic call.
        if (!isMusicOn)
        {
            StopMusic();
        }
    }

    void OnLevelWasLoaded(int level)
    {
        UpdateMusicState();
    }


    #endregion

    public AudioClip GetSoundForMaterial(PhysicMaterial material)
    {
        int materialCount = soundBinding.Length;
        MaterialSound matSound;
        for (int i = 0; i < materialCount; i++)
        {
            matSound = soundBinding[i];

            // A substring match, so a runtime material whose name has extra text appended still
            // matches its binding; the first matching binding with at least one clip wins, in
            // array order.
            if (material.name.Contains(matSound.material.name) && matSound.sounds.Length > 0)
                return matSound.sounds[Random.Range(0, matSound.sounds.Length)];
        }

        return defaultCollisionSound;
    }

    public void GenerateSoundForCollider(Collider collider, Vector3 contactPoint, bool force = false)
    {
        // Compares squared distances to avoid a square root; Config.MaxSoundDistanceSq is squared
        // to match.
        if ((GameRoot.Player.position - contactPoint).sqrMagnitude > Config.MaxSoundDistanceSq)
            return;

        // The cap counts every attempt that had a clip, including rate-limited attempts that
        // PlaySoundLimited skipped.
        if (soundsThisFrame >= Config.MaxSoundsPerFrame)
            return;

        AudioClip clip;

        // A collider without a shared material uses the default clip; if that is null nothing
        // plays and the counter is not increased.
        if (collider.sharedMaterial == null)
        {
            clip = defaultCollisionSound;
        }
        else
        {
            clip = GetSoundForMaterial(collider.sharedMaterial);
        }

        if (clip != null)
        {
            Debug.Log("SoundManager > Generate sound for " + collider.sharedMaterial + ", sound: " + clip + " at " + contactPoint);

            if (force)
            {
                AudioSource.PlayClipAtPoint(clip, contactPoint);
            }
            else
            {
                PlaySoundLimited(clip, contactPoint);
            }

            soundsThisFrame++;
        }
    }

    public void SwitchMusicState()
    {
        isMusicOn = !isMusicOn;
        PlayerPrefsExt.SetBool(PlayerPrefsExt.PrefKeys.Music, isMusicOn);
    }

    public bool isMusicEnabled
    {
        get { return isMusicOn; }
    }

	public void PlayMusic()
	{
		if (musicClips.Length == 0)
        {
			return;
		}

        if (!isMusicOn)
        {
            return;
        }

		// Plays tracks in order and wraps around: with three clips successive calls play 0, 1, 2,
		// 0.
		var clip = musicClips[currentMusicTrack];
		currentMusicTrack++;

		if (currentMusicTrack >= musicClips.Length) {
			currentMusicTrack = 0;
		}

		PlayMusicTrack(clip);
	}

	public void PlayMusic(int trackIndex)
	{
		if (musicClips.Length == 0)
		{
			return;
		}

		if(!isMusicOn)
		{
			return;
		}

		if(trackIndex >= musicClips.Length)
		{
			Debug.LogWarning("SoundManager > track with index " + trackIndex + " not found");
			return;
		}

		var clip = musicClips[trackIndex];
		// Later calls to PlayMusic() continue from this same index.
		currentMusicTrack = trackIndex;

		PlayMusicTrack(clip);
	}

    public void PlayMusicTrack(AudioClip track) {
		Debug.Log("Sound > play music " + track);

		// Asking for the clip already loaded does nothing, so the track keeps playing instead of
		// restarting.
		if (audio.clip == track)
			return;

        StopMusic();

        audio.clip = track;
        audio.loop = true;
		audio.volume = musicVolume;
        audio.Play();
    }

    public void PlaySoundLimited(AudioClip clip, Vector3 position)
    {
        // With a 0.1 s timeout and the last sound at 2.00 s, the next limited sound plays only
        // once Time.time passes 2.10 s; others in between are dropped.
        if(Time.time > lastSoundTime + minSoundTimeout)
        {
            AudioSource.PlayClipAtPoint(clip, position);
            lastSoundTime = Time.time;
        }
    }

	public void StopMusic() {
        audio.Stop();
        // Clearing the clip lets a later PlayMusicTrack with the same clip pass the equality check
        // and start playing again.
        audio.clip = null;
    }
}
