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
		public float offset = 0.2f;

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

		/// <summary>
		/// Makes each segment a cubic curve whose end tangents run along the direction between the
		/// neighbouring points, bezierTangentLength times the segment long, sampled 2^subdivisions times.
		/// </summary>
		public List<Vector3> SmoothBezier(List<Vector3> path) { return Curve(path, true); }

		/// <summary>
		/// iterations times cuts every inner corner: it is replaced by two points offset along its two
		/// segments (at most half of each). The two ends stay where they are.
		/// </summary>
		public List<Vector3> SmoothOffsetSimple(List<Vector3> path)
		{
			var points = new List<Vector3>(path);
			for (int it = 0; it < iterations && points.Count > 2; it++)
			{
				var prev = points.ToArray();
				points.Clear();
				points.Add(prev[0]);
				for (int i = 1; i < prev.Length - 1; i++)
				{
					points.Add(Vector3.MoveTowards(prev[i], (prev[i] + prev[i - 1]) * 0.5f, offset));
					points.Add(Vector3.MoveTowards(prev[i], (prev[i] + prev[i + 1]) * 0.5f, offset));
				}
				points.Add(prev[prev.Length - 1]);
			}
			return points;
		}

		/// <summary>
		/// A curve through every point (each tangent a sixth of the span between its neighbours), every segment
		/// cut into pieces about maxSegmentLength long.
		/// </summary>
		public List<Vector3> CurvedNonuniform(List<Vector3> path) { return Curve(path, false); }

		/// <summary>Each segment as a cubic curve, with SmoothBezier's tangents and samples or CurvedNonuniform's.</summary>
		List<Vector3> Curve(List<Vector3> path, bool bezier)
		{
			if (path.Count < 2) return new List<Vector3>(path);

			var points = new List<Vector3>();
			for (int i = 0; i < path.Count - 1; i++)
			{
				Vector3 a = path[i], b = path[i + 1];
				Vector3 spanA = b - path[Mathf.Max(i - 1, 0)];
				Vector3 spanB = path[Mathf.Min(i + 2, path.Count - 1)] - a;
				float len = Vector3.Distance(a, b);
				Vector3 ta = bezier ? spanA.normalized * (len * bezierTangentLength) : spanA / 6f;
				Vector3 tb = bezier ? spanB.normalized * (len * bezierTangentLength) : spanB / 6f;
				int parts = bezier ? 1 << Mathf.Clamp(subdivisions, 0, 10)
					: maxSegmentLength > 0f ? Mathf.Max(1, Mathf.RoundToInt(len / maxSegmentLength)) : 1;
				for (int k = 0; k < parts; k++) points.Add(Cubic(a, a + ta, b - tb, b, (float)k / parts));
			}
			points.Add(path[path.Count - 1]);
			return points;
		}

		static Vector3 Cubic(Vector3 a, Vector3 ca, Vector3 cb, Vector3 b, float t)
		{
			float u = 1f - t;
			return a * (u * u * u) + ca * (3f * u * u * t) + cb * (3f * u * t * t) + b * (t * t * t);
		}
	}
}
