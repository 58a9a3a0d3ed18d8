// Stand-in for NGUI: buttons (UIButtonColor state, UIButton with isEnabled and onClick delegates).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	[NonSerialized] State mState = State.Normal;

	public State state { get { return mState; } set { mState = value; } }
}

/// <summary>Reacts to the OnPress and OnClick messages (see UIInput); a disabled button ignores them.</summary>
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			state = value ? State.Normal : State.Disabled;
		}
	}

	void OnPress(bool pressed)
	{
		if (!isEnabled) return;
		state = pressed ? State.Pressed : State.Normal;
	}

	void OnClick()
	{
		if (!isEnabled) return;
		EventDelegate.Execute(onClick);
	}

	void OnDisable()
	{
		// A hidden button cannot stay held.
		if (state == State.Pressed) state = State.Normal;
	}
}
