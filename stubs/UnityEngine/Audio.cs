// Stand-in for the Unity engine: audio (the speaker is a line on standard output).
using System;

namespace UnityEngine
{
	/// <summary>A sound asset: only a name and a length in seconds, set by the host.</summary>
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		AudioClip() { }

		/// <summary>Host side: a clip of the given length.</summary>
		public static AudioClip Create(string name, float lengthSeconds)
		{
			return new AudioClip { name = name, length = lengthSeconds };
		}
	}

	/// <summary>
	/// Plays clips for their length (at pitch) in unscaled game time, as audio ignores Time.timeScale.
	/// Each sound started prints "[Sound] object plays clip" through Debug.Log.
	/// </summary>
	public sealed class AudioSource : Behaviour, IEngineBehaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float volume = 1f;
		public float pitch = 1f;

		[NonSerialized] bool playing;
		[NonSerialized] float playEnd;
		[NonSerialized] float oneShotEnd = float.NegativeInfinity;

		static float Now { get { return Time.unscaledTime; } }

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && Now >= playEnd) playing = false;
				return playing || Now < oneShotEnd;
			}
		}

		float Duration(AudioClip c) { return pitch == 0f ? float.PositiveInfinity : c.length / Mathf.Abs(pitch); }

		bool CanPlay()
		{
			if (isActiveAndEnabled) return true;
			Debug.LogWarning("Can not play a disabled audio source");
			return false;
		}

		void Announce(AudioClip c)
		{
			if (!mute) Debug.Log("[Sound] " + name + " plays " + c.name);
		}

		public void Play()
		{
			if (clip == null || !CanPlay()) return;
			playing = true;
			playEnd = Now + Duration(clip);
			Announce(clip);
		}

		public void Stop()
		{
			playing = false;
			oneShotEnd = float.NegativeInfinity;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
			if (!CanPlay()) return;
			oneShotEnd = Mathf.Max(oneShotEnd, Now + Duration(clip));
			Announce(clip);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

		/// <summary>Plays from a temporary "One shot audio" object that is destroyed when the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) throw new NullReferenceException("PlayClipAtPoint was called with a null AudioClip.");
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length * Mathf.Max(Time.timeScale, 0.01f));
		}

		void IEngineBehaviour.OnEngineEnable(bool on)
		{
			if (on && playOnAwake && clip != null) Play();
			else if (!on) Stop();
		}

		void IEngineBehaviour.OnEngineDestroy() { }
	}
}
