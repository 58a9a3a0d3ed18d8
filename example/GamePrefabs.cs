// The host's part: the gameplay prefabs.
using UnityEngine;

namespace Example
{
	public static partial class Prefabs
	{
		public static GameObject XPBall()
		{
			return Engine.Prefab("XPBall", go => go.AddComponent<XPBall>());
		}
	}
}
