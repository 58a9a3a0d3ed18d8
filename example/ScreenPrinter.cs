// The renderer's plain stand-in: prints what a player would see.
using System.IO;
using UnityEngine;

namespace Example
{
	public static class ScreenPrinter
	{
		/// <summary>
		/// Lists the visible UI widgets first, then every enabled renderer with its world position.
		/// </summary>
		public static void Print(TextWriter output)
		{
			output.WriteLine("---- screen (level " + Application.loadedLevel + ", time " + Time.time.ToString("F1") + ") ----");
			// Each widget script gets its own line, so an object with several scripts may appear
			// more than once.
			foreach (var widget in Object.FindObjectsOfType<MonoBehaviour>())
			{
				var name = widget.gameObject.name;
				if (OffScreen(widget.transform)) continue;
				if (widget is NJGMap map && map.worldMap.isVisible) output.WriteLine("  map    " + name + ": world map shown");
				// A disabled label prints nothing, and neither does an enabled one with empty
				// text; line breaks become " | " to keep one line per widget.
				if (widget is UILabel label && label.enabled) { if (label.text.Length > 0) output.WriteLine("  label  " + name + ": " + label.text.Replace("\n", " | ")); }
				else if (widget is UIButton button) output.WriteLine("  button " + name + (button.isEnabled ? "" : " (disabled)"));
				else if (widget is UISlider slider) output.WriteLine("  slider " + name + ": " + slider.value.ToString("F2"));
				else if (widget is UISprite sprite && sprite.enabled) output.WriteLine("  sprite " + name + ": " + sprite.spriteName + (sprite.fillAmount < 1f ? " fill " + sprite.fillAmount.ToString("F2") : ""));
			}
			// Renderers skip the off-screen test.
			foreach (var renderer in Object.FindObjectsOfType<Renderer>())
				if (renderer.enabled) output.WriteLine("  world  " + renderer.gameObject.name + " at " + renderer.transform.position);
			output.WriteLine("----");
		}

		/// <summary>A UI element moved outside the screen (e.g. a popup tweened away), measured from its UIRoot.</summary>
		static bool OffScreen(Transform t)
		{
			// Elements under no UIRoot count as on screen.
			var root = t.GetComponentInParent<UIRoot>();
			if (root == null) return false;
			var p = t.position - root.transform.position;
			// On an 800-pixel-wide screen, an element 500 units right of the root is off screen
			// (500 > 400), while one at 400 is still on.
			return Mathf.Abs(p.x) > Screen.width * 0.5f || Mathf.Abs(p.y) > Screen.height * 0.5f;
		}
	}
}
