// The host's part: starts the player at level 0, runs frames and turns typed commands into a player's input.
using System;
using System.Globalization;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		/// <summary>
		/// Printed at start and after any unknown or malformed command.
		/// </summary>
		const string Help = "commands: click NAME | press NAME | release NAME | key KEY down|up | axis NAME VALUE | button NAME down|up | mouse X Y | wait SECONDS | screen | pause | resume | quit";

		public static void Main(string[] args)
		{
			Levels.Start();
			// Runs 0.1 seconds of frames before the first prompt, the same call the wait command
			// makes.
			Engine.Run(0.1f);
			Console.WriteLine(Help);
			string line;
			// End of input leaves the loop and quits the engine; the quit command quits inside
			// Run, so Main returns without quitting twice.
			while ((line = Console.ReadLine()) != null)
			{
				if (!Run(line)) return;
			}
			Engine.Quit();
		}

		/// <summary>Runs one typed command; false once the player quits.</summary>
		static bool Run(string line)
		{
			// Extra spaces are dropped, so "  click  PlayButton " gives click and PlayButton.
			var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return true;
			Console.WriteLine("> " + line.Trim());
			try
			{
				// Input commands end with Engine.Step so one frame sees the change; wait runs its
				// own frames and screen runs none.
				switch (words[0])
				{
					case "click": Send(words[1], go => UIInput.Click(go)); break;
					case "press": Send(words[1], go => UIInput.Press(go, true)); break;
					case "release": Send(words[1], go => UIInput.Press(go, false)); break;
					// The key name parses ignoring case, and any third word other than down means
					// up.
					case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true), words[2] == "down"); Engine.Step(); break;
					case "axis": Input.SetAxis(words[1], Number(words[2])); Engine.Step(); break;
					case "button": Input.SetButton(words[1], words[2] == "down"); Engine.Step(); break;
					case "mouse": Input.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0)); Engine.Step(); break;
					case "wait": Engine.Run(Number(words[1])); break;
					case "screen": ScreenPrinter.Print(Console.Out); break;
					case "pause": Engine.Pause(true); Engine.Step(); break;
					case "resume": Engine.Pause(false); Engine.Step(); break;
					case "quit": Engine.Quit(); return false;
					default: Console.WriteLine(Help); break;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
			{
				// Missing words, unparsable numbers and unknown key names land here; other
				// exceptions are not caught.
				Console.WriteLine(Help);
			}
			return true;
		}

		/// <summary>
		/// With the invariant culture, 0.5 parses the same on every machine, while 0,5 throws
		/// FormatException.
		/// </summary>
		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static void Send(string name, Func<GameObject, bool> input)
		{
			// GameObject.Find returns only active objects, so the buttons of a hidden panel report
			// as not found.
			var go = GameObject.Find(name);
			if (go == null) Console.WriteLine("no active object named " + name);
			else if (!input(go)) Console.WriteLine(name + " takes no input now");
			Engine.Step();
		}
	}
}
