/*
 * A condition that passes when the active AstarPath's scanning flag equals the parameter, so a
 * false value makes it pass while no scan is running.
 */
using UnityEngine;
using Pathfinding;

namespace StateMachine.Condition.AStar
{
	[System.Serializable]
	[Info(category = "AStar",
	      description = "Checks if the active AstarPath is scanning.",
	      url = "http://arongranberg.com/astar/docs/class_astar_path.php#a44b1434adecf54cf9e59eba562b9950d")]
	public class IsScanning : StateCondition {
		[Tooltip("Does the result equals this condition.")]
		public BoolParameter equals;

		public override bool Validate()
		{
			return AstarPath.active.isScanning == equals.Value;
		}
	}
}
