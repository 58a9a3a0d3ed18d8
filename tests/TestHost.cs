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
