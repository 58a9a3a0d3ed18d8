// Stand-in for the Unity engine: input and screen, set by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		UpArrow, DownArrow, LeftArrow, RightArrow,
		Space, Escape, Return, LeftShift, RightShift
	}

	/// <summary>One finger on the screen.</summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
	}

	/// <summary>
	/// The host sets input between frames (SetKey, SetAxis, SetButton, SetMouseButton, SetMousePosition);
	/// a mouse button press or release counts as Down/Up during the next frame only. The host puts no fingers on the screen.
	/// </summary>
	public static class Input
	{
		/// <summary>A held state and the frame in which the host last changed it.</summary>
		sealed class Switches<TKey>
		{
			readonly Dictionary<TKey, KeyValuePair<bool, int>> states = new Dictionary<TKey, KeyValuePair<bool, int>>();

			public void Set(TKey key, bool held)
			{
				if (Held(key) != held) states[key] = new KeyValuePair<bool, int>(held, Time.frameCount);
			}

			public bool Held(TKey key) { return states.TryGetValue(key, out var s) && s.Key; }

			public bool Changed(TKey key, bool toHeld)
			{
				return states.TryGetValue(key, out var s) && s.Key == toHeld && Time.frameCount == s.Value + 1;
			}

			public void Clear() { states.Clear(); }
		}

		static readonly Switches<KeyCode> keys = new Switches<KeyCode>();
		static readonly Switches<string> buttons = new Switches<string>();
		static readonly Switches<int> mouseButtons = new Switches<int>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Touch[] touchList = new Touch[0];

		public static Vector3 mousePosition { get; private set; }

		internal static void Reset()
		{
			keys.Clear();
			buttons.Clear();
			mouseButtons.Clear();
			axes.Clear();
			mousePosition = Vector3.zero;
			Screen.SetResolution(Screen.DefaultWidth, Screen.DefaultHeight, true);
		}

		// Host side

		public static void SetKey(KeyCode key, bool held) { keys.Set(key, held); }
		public static void SetButton(string buttonName, bool held) { buttons.Set(buttonName, held); }
		public static void SetMouseButton(int button, bool held) { mouseButtons.Set(button, held); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }

		// Script side

		public static bool GetKey(KeyCode key) { return keys.Held(key); }

		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }

		public static bool GetButton(string buttonName) { return buttons.Held(buttonName); }

		public static bool GetMouseButtonDown(int button) { return mouseButtons.Changed(button, true); }
		public static bool GetMouseButtonUp(int button) { return mouseButtons.Changed(button, false); }

		public static int touchCount { get { return touchList.Length; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchList.Length) throw new IndexOutOfRangeException("Index out of bounds.");
			return touchList[index];
		}
	}

	/// <summary>The screen size in pixels; the host changes it with SetResolution (back to 1280x720 on Engine.Reset).</summary>
	public static class Screen
	{
		internal const int DefaultWidth = 1280, DefaultHeight = 720;

		public static int width { get; private set; } = DefaultWidth;
		public static int height { get; private set; } = DefaultHeight;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}
