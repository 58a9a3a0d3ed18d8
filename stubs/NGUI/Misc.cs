// Stand-in for NGUI: EventDelegate, PropertyReference, NGUITools, UICamera, and UIInput (the host's clicks and presses).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A callback, or a method of a script named as a scene wires it.</summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	/// <summary>Runs the callback, or sends the method to its target (skipped if the target is gone).</summary>
	public void Execute()
	{
		if (mCallback != null) mCallback();
		else if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			if (!Engine.Call(mTarget, mMethodName, null))
				Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName);
		}
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var d in list.ToArray())
			if (d != null) d.Execute();
	}

	public override bool Equals(object obj)
	{
		var d = obj as EventDelegate;
		if (d == null) return false;
		if (mCallback != null || d.mCallback != null) return Equals(mCallback, d.mCallback);
		return ReferenceEquals(mTarget, d.mTarget) && mMethodName == d.mMethodName;
	}

	public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? "").GetHashCode(); }
}

/// <summary>Names a field or property of a component, read by reflection.</summary>
[Serializable]
public class PropertyReference
{
	[SerializeField] Component mTarget;
	[SerializeField] string mName;

	public PropertyReference() { }

	public PropertyReference(Component target, string fieldName)
	{
		mTarget = target;
		mName = fieldName;
	}

	/// <summary>The current value of the field or property; null if the target or the member is missing.</summary>
	public object Get()
	{
		if (mTarget == null || string.IsNullOrEmpty(mName)) return null;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (var t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(mName, flags | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(mTarget);
			var p = t.GetProperty(mName, flags | BindingFlags.DeclaredOnly);
			if (p != null && p.CanRead) return p.GetValue(mTarget, null);
		}
		return null;
	}
}

public static class NGUITools
{
	/// <summary>A copy of the prefab under the parent, at local position zero.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		if (parent == null) return;
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>Destroys the object at the end of the frame; a GameObject leaves its parent at once.</summary>
	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null) return;
		var go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}

	/// <summary>The first active, enabled camera whose culling mask includes the layer; null if none.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (var cam in UnityEngine.Object.FindObjectsOfType<Camera>())
			if (cam.enabled && (cam.cullingMask & mask) != 0) return cam;
		return null;
	}
}

public class UICamera : MonoBehaviour
{
	/// <summary>The touch being handled: -1 for the mouse, 0 and up for fingers.</summary>
	public static int currentTouchID = -1;
}

/// <summary>
/// The host's side of NGUI input: delivers clicks and presses to an object as NGUI's OnClick and OnPress
/// messages, which reach every script on the object.
/// </summary>
public static class UIInput
{
	/// <summary>Sends OnClick; false (and nothing sent) if the object is inactive or is a disabled button.</summary>
	public static bool Click(GameObject go, int touchID = -1)
	{
		if (!Accepts(go)) return false;
		Send(go, "OnClick", null, touchID);
		return true;
	}

	/// <summary>Sends OnPress(pressed); false (and nothing sent) if the object is inactive or is a disabled button.</summary>
	public static bool Press(GameObject go, bool pressed, int touchID = -1)
	{
		if (!Accepts(go)) return false;
		Send(go, "OnPress", pressed, touchID);
		return true;
	}

	static bool Accepts(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		var button = go.GetComponent<UIButton>();
		return button == null || button.isEnabled;
	}

	static void Send(GameObject go, string message, object arg, int touchID)
	{
		int previous = UICamera.currentTouchID;
		UICamera.currentTouchID = touchID;
		try { go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver); }
		finally { UICamera.currentTouchID = previous; }
	}
}
