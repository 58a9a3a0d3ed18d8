// Stand-in for the A* Pathfinding Project (Pathfinding.SimpleSmoothModifier): smooths a vector path.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public class SimpleSmoothModifier : MonoBehaviour
	{
		public enum SmoothType
		{
			Simple,
			Bezier,
			OffsetSimple,
			CurvedNonuniform
		}

		public SmoothType smoothType = SmoothType.Simple;
		public bool uniformLength = true;
		public float maxSegmentLength = 2f;
		public int iterations = 2;
		public float strength = 0.5f;
		public int subdivisions = 2;
		public float bezierTangentLength = 0.4f;

		/// <summary>
		/// Subdivides the path (segments no longer than maxSegmentLength when uniformLength, else each segment
		/// halved subdivisions times), then iterations times moves every inner point toward the midpoint of its
		/// neighbours by strength. The two ends stay where they are.
		/// </summary>
		public List<Vector3> SmoothSimple(List<Vector3> path)
		{
			if (path.Count < 2) return new List<Vector3>(path);

			var points = new List<Vector3>();
			for (int i = 0; i < path.Count - 1; i++)
			{
				Vector3 a = path[i], b = path[i + 1];
				int parts;
				if (uniformLength)
				{
					float len = Vector3.Distance(a, b);
					parts = maxSegmentLength > 0f ? Mathf.Max(1, Mathf.CeilToInt(len / maxSegmentLength)) : 1;
				}
				else
				{
					parts = 1 << Mathf.Clamp(subdivisions, 0, 10);
				}
				for (int k = 0; k < parts; k++) points.Add(Vector3.Lerp(a, b, (float)k / parts));
			}
			points.Add(path[path.Count - 1]);

			for (int it = 0; it < iterations; it++)
			{
				var prev = points.ToArray();
				for (int i = 1; i < prev.Length - 1; i++)
				{
					Vector3 mid = (prev[i - 1] + prev[i + 1]) * 0.5f;
					points[i] = prev[i] + (mid - prev[i]) * strength;
				}
			}
			return points;
		}
	}
}
