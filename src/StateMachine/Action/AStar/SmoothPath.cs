/*
 * A state action that smooths a path in one step when the state is entered. It reads the input
 * list as positions and copies every smoothing setting onto a temporary SimpleSmoothModifier. It
 * then calls the modifier method that matches the chosen type and stores the result in a second
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

namespace StateMachine.Action.AStar
{
	[System.Serializable]
	[Info(category = "AStar",
		description = "Smooths the vector path.",
		url = "")]
	public class SmoothPath : StateAction
	{

		[RequiredField]
		[Tooltip("The vector path to use.")]
		public ListParameter vectorPath;

		/// <summary>
		/// Selects the branch in the switch in OnEnter. Bezier, OffsetSimple and CurvedNonuniform
		/// each have their own call, and any other value falls through to SmoothSimple.
		/// </summary>
		[Compound(0, "uniformLength", "maxSegmentLength", "iterations", "strength")]
		[Compound(1, "subdivisions", "bezierTangentLength")]
		[Compound(2, "iterations", "offset")]
		[Compound(3, "maxSegmentLength")]
		public SimpleSmoothModifier.SmoothType type;

		// Uniform
		[HideInInspector]
		[DefaultValue(true)]
		[Tooltip("Toggle to divide all lines in equal length segments.")]
		public BoolParameter uniformLength;
		
		[HideInInspector]
		[DefaultValue(2f)]
		[Tooltip("The length of the segments in the smoothed path.")]
		public FloatParameter maxSegmentLength;
		
		// Simple
		[HideInInspector]
		[DefaultValue(2)]
		[Tooltip("Number of times to apply smoothing.")]
		public IntParameter iterations;
		
		[HideInInspector]
		[DefaultValue(0.5f)]
		[Tooltip("The strength of the smoothing. A value from 0 to 1 is recommended, but values larger than 1 works too.")]
		public FloatParameter strength;

		// BezierSmooth
		[HideInInspector]
		[DefaultValue(2)]
		[Tooltip("Number of times to subdivide when not using a uniform length.")]
		public IntParameter subdivisions;
		
		[HideInInspector]
		[DefaultValue(0.4f)]
		[Tooltip("Length factor of the bezier curves' tangents'.")]
		public FloatParameter bezierTangentLength;

		// OffsetSimple
		[HideInInspector]
		[DefaultValue(0.2f)]
		[Tooltip("Offset to apply in each smoothing iteration when using Offset Simple.")]
		public FloatParameter offset;
		
		// StoreResults
		[Tooltip("Store the smoothed vector path.")]
		[RequiredField]
		public ListParameter storePath;

		public override void OnEnter()
		{
			// The modifier is a component, so it needs a GameObject to sit on; it is destroyed once
			// the smoothed path is stored.
			var go = new GameObject("Smooth Path");
			var mod = go.AddComponent<SimpleSmoothModifier>();
			// All settings are copied whatever the type, so the call below has every value it
			// might read.
			mod.smoothType = type;
			mod.uniformLength = uniformLength.Value;
			mod.maxSegmentLength = maxSegmentLength.Value;
			mod.iterations = iterations.Value;
			mod.strength = strength.Value;
			mod.subdivisions = subdivisions.Value;
			mod.bezierTangentLength = bezierTangentLength.Value;
			mod.offset = offset.Value;

			// ConvertAll builds a new list, so smoothing never alters the input parameter's list.
			// Each element is unboxed to Vector3, so a null or non-Vector3 entry makes this cast
			// throw.
			List<Vector3> vectorList = vectorPath.Value.ConvertAll<Vector3>(x => (Vector3)x);
			switch (type)
			{
			case SimpleSmoothModifier.SmoothType.Bezier: vectorList = mod.SmoothBezier(vectorList); break;
			case SimpleSmoothModifier.SmoothType.OffsetSimple: vectorList = mod.SmoothOffsetSimple(vectorList); break;
			case SimpleSmoothModifier.SmoothType.CurvedNonuniform: vectorList = mod.CurvedNonuniform(vectorList); break;
			default: vectorList = mod.SmoothSimple(vectorList); break;
			}
			// Each point is boxed back to object so the list fits the list parameter.
			storePath.Value = vectorList.ConvertAll<object>(c => c);
			// Object resolves to UnityEngine.Object here. The result has already been copied out,
			// so removing the temporary object loses nothing.
			Object.Destroy(go);
		}
	}
}
