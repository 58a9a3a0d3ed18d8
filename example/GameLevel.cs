// The host's part: level 2, the game, as its scene file would hold it.
using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		static void BuildGame()
		{
		}
	}
}
