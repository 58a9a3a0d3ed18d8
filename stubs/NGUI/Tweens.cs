// Stand-in for NGUI: tweens (UITweener, TweenPosition) playing in unscaled time, and the AnimationOrTween.Direction enum.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}

/// <summary>
/// Moves a factor between 0 and 1 over duration seconds of unscaled time (after delay) while enabled; at the
/// end it disables itself and runs onFinished with UITweener.current set.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	/// <summary>The tween whose onFinished delegates are running.</summary>
	public static UITweener current;

	public float duration = 1f;
	public float delay;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[NonSerialized] float mFactor;
	[NonSerialized] bool mForward = true;
	[NonSerialized] bool mStarted;
	[NonSerialized] float mStartTime;

	public AnimationOrTween.Direction direction
	{
		get { return mForward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse; }
	}

	float amountPerSecond { get { return duration > 0f ? 1f / duration : 1000f; } }

	void Update()
	{
		float time = Time.unscaledTime;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;
		mFactor += (mForward ? 1f : -1f) * amountPerSecond * Time.unscaledDeltaTime;
		if (mFactor >= 1f || mFactor <= 0f)
		{
			Sample(mFactor, true);
			enabled = false;
			var previous = current;
			current = this;
			try { EventDelegate.Execute(onFinished); }
			finally { current = previous; }
		}
		else Sample(mFactor, false);
	}

	/// <summary>Puts the tween at the given factor (0..1) and applies it.</summary>
	public void Sample(float factor, bool isFinished)
	{
		mFactor = Mathf.Clamp01(factor);
		OnUpdate(mFactor, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		mForward = forward;
		mStarted = false;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void AddOnFinished(EventDelegate.Callback callback) { AddOnFinished(new EventDelegate(callback)); }

	public void AddOnFinished(EventDelegate del)
	{
		foreach (var d in onFinished)
			if (d.Equals(del)) return;
		onFinished.Add(del);
	}
}

/// <summary>Moves transform.localPosition from "from" to "to".</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}
