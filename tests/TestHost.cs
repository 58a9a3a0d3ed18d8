// Test helpers: a fresh player on the example's levels, with its own prefs file.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public static class TestHost
	{
		/// <summary>Starts the example's levels from level 0 with an empty prefs file (or the one left by the last start).</summary>
		public static void Boot(bool keepPrefs = false)
		{
			Debug.Output = null;
			PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Environment.ProcessId + ".prefs");
			if (!keepPrefs) File.Delete(PlayerPrefs.FilePath);
			PlayerPrefs.Reload();
			Example.Levels.Start();
			Engine.Run(0.1f);
		}

		/// <summary>A player's click on the active object of that name, then a frame.</summary>
		public static void Click(string name)
		{
			var go = GameObject.Find(name);
			Assert.True(go != null, "no active object named " + name);
			Assert.True(UIInput.Click(go), name + " took no click");
			Engine.Step();
		}

		/// <summary>Boots, starts the mission from the level select (as its mission button selects it) and presses Go unless told not to.</summary>
		public static Player StartMission(GameManager.MissionKeys mission = GameManager.MissionKeys.Mission11, bool keepPrefs = false, bool go = true)
		{
			Boot(keepPrefs);
			Click("PlayButton");
			Click("Map1Button");
			Click("StartButton");
			GameRoot.Game.SelectMission(mission);
			Engine.Run(1f);
			if (!go) return GameState.instance.player;
			Click("GoButton");
			Engine.Run(0.5f);
			return GameState.instance.player;
		}

		/// <summary>Holds the on-screen joystick's thumb at (x, y) of its reach (its middle is at 160, 160 px, 50 px reach); (0, 0) lets go.</summary>
		public static void Joystick(float x, float y)
		{
			Input.SetMousePosition(new Vector3(160f + 50f * x, 160f + 50f * y, 0f));
			UIInput.Press(GameObject.Find("JoystickThumb"), x != 0f || y != 0f);
			Engine.Step();
		}

		/// <summary>A press and release of an on-screen button, a frame each.</summary>
		public static void Tap(string name)
		{
			Assert.True(UIInput.Press(GameObject.Find(name), true), name + " took no press");
			Engine.Step();
			UIInput.Press(GameObject.Find(name), false);
			Engine.Step();
		}

		public static T Find<T>() where T : Object
		{
			var found = Object.FindObjectOfType<T>();
			Assert.True(found != null, "no " + typeof(T).Name);
			return found;
		}

		public static bool Logged(string text) { return Debug.Lines.Exists(l => l.Contains(text)); }

		public static void NoExceptions() { Assert.Empty(Engine.Exceptions); }
	}
}
