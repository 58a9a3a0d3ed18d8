// Stand-in for the A* Pathfinding Project: a graph of nodes with nearest-node queries.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>A plain point graph: a level or test adds the nodes.</summary>
	public class NavGraph
	{
		public readonly List<GraphNode> nodes = new List<GraphNode>();

		public GraphNode AddNode(Vector3 position, bool walkable)
		{
			var node = new GraphNode(position, walkable);
			nodes.Add(node);
			return node;
		}

		/// <summary>The nearest node that satisfies the constraint; node is null when none does.</summary>
		public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
		{
			GraphNode best = null;
			float bestDist = float.PositiveInfinity;
			foreach (var node in nodes)
			{
				if (constraint != null && !constraint.Suitable(node)) continue;
				float d = (node.position - position).sqrMagnitude;
				if (d < bestDist)
				{
					bestDist = d;
					best = node;
				}
			}
			return new NNInfo(best);
		}
	}

	public class GraphNode
	{
		public Vector3 position;
		public bool Walkable;

		public GraphNode(Vector3 position, bool walkable)
		{
			this.position = position;
			Walkable = walkable;
		}
	}

	public struct NNInfo
	{
		public GraphNode node;
		/// <summary>The query point moved onto the graph: the node's position.</summary>
		public Vector3 clampedPosition;

		public NNInfo(GraphNode node)
		{
			this.node = node;
			clampedPosition = node != null ? node.position : Vector3.zero;
		}
	}

	public class NNConstraint
	{
		public bool constrainWalkability;
		public bool walkable = true;

		/// <summary>Only walkable nodes.</summary>
		public static NNConstraint Default { get { return new NNConstraint { constrainWalkability = true, walkable = true }; } }

		public bool Suitable(GraphNode node)
		{
			return !constrainWalkability || node.Walkable == walkable;
		}
	}
}
