// The host's part: level 3, the map loaded additively, as its scene file would hold it.
using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		static void BuildLevel()
		{
		}
	}
}
