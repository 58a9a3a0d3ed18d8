// Stand-in for the Unity engine: legacy Animation (clips play for their length in game time; nothing is posed).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	/// <summary>A clip: a name and a length in seconds, both set by the host.</summary>
	public class AnimationClip : Object
	{
		public AnimationClip() { }

		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	/// <summary>One clip on an Animation: its play time, speed and blend weight.</summary>
	public class AnimationState
	{
		readonly Animation owner;
		float stateTime, stateSpeed = 1f;
		internal float targetWeight, fadeRate;
		internal bool on;
		internal float w;

		internal AnimationState(Animation owner, string name, AnimationClip clip)
		{
			this.owner = owner;
			this.name = name;
			this.clip = clip;
			wrapMode = clip.wrapMode;
		}

		public string name { get; }
		public AnimationClip clip { get; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }

		public float speed
		{
			get { return stateSpeed; }
			set { owner.Sync(); stateSpeed = value; }
		}

		bool Ends { get { return wrapMode == WrapMode.Default || wrapMode == WrapMode.Once; } }

		internal void Stop() { on = false; stateTime = 0f; w = targetWeight = fadeRate = 0f; }

		internal void FadeTo(float target, float seconds)
		{
			targetWeight = target;
			if (seconds > 0f) fadeRate = 1f / seconds;
			else { w = target; fadeRate = 0f; if (target <= 0f) Stop(); }
		}

		/// <summary>Runs the state for dt seconds: a clip that does not loop stops at its end, a fade-out stops at zero weight.</summary>
		internal void Advance(float dt)
		{
			if (!on) return;
			stateTime += dt * stateSpeed;
			if (fadeRate > 0f)
			{
				w = Mathf.MoveTowards(w, targetWeight, dt * fadeRate);
				if (w == targetWeight) fadeRate = 0f;
				if (targetWeight <= 0f && w <= 0f) { Stop(); return; }
			}
			if (Ends && (stateSpeed >= 0f ? stateTime >= length : stateTime <= 0f)) Stop();
		}
	}

	/// <summary>Legacy animation component: named clips, one layer, played against game time.</summary>
	public class Animation : Behaviour, IEngineBehaviour
	{
		[Serializable]
		struct Entry
		{
			public string name;
			public AnimationClip clip;
		}

		/// <summary>The default clip.</summary>
		public AnimationClip clip;
		List<Entry> clips = new List<Entry>();

		[NonSerialized] readonly List<AnimationState> states = new List<AnimationState>();
		[NonSerialized] bool live;
		[NonSerialized] float clock;

		/// <summary>Brings the states up to the current game time; they only run while the component is enabled on an active object.</summary>
		internal void Sync()
		{
			float dt = Time.time - clock;
			clock = Time.time;
			if (!live || dt <= 0f) return;
			foreach (var s in states.ToArray()) s.Advance(dt);
		}

		void IEngineBehaviour.OnEngineEnable(bool on)
		{
			Sync();
			live = on;
		}

		void IEngineBehaviour.OnEngineDestroy() { live = false; }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			Sync();
			clips.RemoveAll(e => e.name == newName);
			clips.Add(new Entry { name = newName, clip = clip });
			states.RemoveAll(s => s.name == newName);
		}

		public AnimationClip GetClip(string name)
		{
			foreach (var e in clips) if (e.name == name) return e.clip;
			return clip != null && clip.name == name ? clip : null;
		}

		/// <summary>The state of the named clip, or null when there is no such clip.</summary>
		public AnimationState this[string name]
		{
			get
			{
				Sync();
				foreach (var s in states) if (s.name == name) return s;
				var c = GetClip(name);
				if (c == null) return null;
				var state = new AnimationState(this, name, c);
				states.Add(state);
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				Sync();
				foreach (var s in states) if (s.on) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			Sync();
			foreach (var s in states) if (s.name == name) return s.on;
			return false;
		}

		AnimationState Find(string name)
		{
			var s = this[name];
			if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
			return s;
		}

		/// <summary>Plays the clip at full weight and stops the others; a clip already playing goes on from where it is.</summary>
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			var s = Find(animation);
			if (s == null) return false;
			foreach (var o in states) if (o != s) o.Stop();
			s.on = true;
			s.w = s.targetWeight = 1f;
			s.fadeRate = 0f;
			return true;
		}

		/// <summary>Fades the clip in and the others out over fadeLength seconds; faded-out clips stop.</summary>
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			var s = Find(animation);
			if (s == null) return;
			foreach (var o in states) if (o != s && o.on) o.FadeTo(0f, fadeLength);
			if (!s.on) { s.on = true; s.w = 0f; }
			s.FadeTo(1f, fadeLength);
		}

		public void Stop()
		{
			Sync();
			foreach (var s in states) s.Stop();
		}
	}
}
