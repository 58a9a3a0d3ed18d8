// Stand-in for the Unity engine: the Mecanim Animator (parameters, the state last played, IK goals; nothing is posed).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

	public class Avatar : Object { }

	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(int nameHash) { this.nameHash = nameHash; }

		public int nameHash { get; }
	}

	/// <summary>Animator without a controller asset: it keeps the parameters set on it and the state last played per layer.</summary>
	public class Animator : Behaviour
	{
		public Avatar avatar;

		[NonSerialized] readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		[NonSerialized] readonly Dictionary<int, float> floatVelocities = new Dictionary<int, float>();
		[NonSerialized] readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		[NonSerialized] readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		[NonSerialized] readonly Dictionary<int, int> layerStates = new Dictionary<int, int>();
		[NonSerialized] readonly Vector3[] ikPositions = new Vector3[4];
		[NonSerialized] readonly Quaternion[] ikRotations = { Quaternion.identity, Quaternion.identity, Quaternion.identity, Quaternion.identity };
		[NonSerialized] Vector3 lookAt;

		/// <summary>A stable 32-bit hash of the name (FNV-1a).</summary>
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
			return (int)h;
		}

		public void SetFloat(string name, float value)
		{
			int id = StringToHash(name);
			floats[id] = value;
			floatVelocities[id] = 0f;
		}

		/// <summary>Moves the parameter toward the value, smoothed over dampTime, for a step of deltaTime.</summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			int id = StringToHash(name);
			floats.TryGetValue(id, out var current);
			floatVelocities.TryGetValue(id, out var velocity);
			floats[id] = Mathf.SmoothDamp(current, value, ref velocity, dampTime, Mathf.Infinity, deltaTime);
			floatVelocities[id] = velocity;
		}

		public float GetFloat(string name) { floats.TryGetValue(StringToHash(name), out var v); return v; }

		public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }

		public int GetInteger(string name) { ints.TryGetValue(StringToHash(name), out var v); return v; }

		public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }

		/// <summary>A bool parameter, or whether a trigger is set (nothing consumes triggers here).</summary>
		public bool GetBool(string name) { bools.TryGetValue(StringToHash(name), out var v); return v; }

		public void SetTrigger(string name) { bools[StringToHash(name)] = true; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(StringToHash(stateName), layer, normalizedTime);
		}

		/// <summary>Makes the state the current one of the layer (layer -1 means the first layer).</summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			layerStates[Mathf.Max(layer, 0)] = stateNameHash;
		}

		/// <summary>The state last played on the layer (hash 0 before any).</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			layerStates.TryGetValue(layerIndex, out var hash);
			return new AnimatorStateInfo(hash);
		}

		/// <summary>Leaves recorder playback mode; there is no recorder here, so the animator is never in it and this changes nothing.</summary>
		public void StopPlayback() { }

		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikPositions[(int)goal] = goalPosition; }
		public Vector3 GetIKPosition(AvatarIKGoal goal) { return ikPositions[(int)goal]; }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { ikRotations[(int)goal] = goalRotation; }
		public Quaternion GetIKRotation(AvatarIKGoal goal) { return ikRotations[(int)goal]; }
		public void SetLookAtPosition(Vector3 lookAtPosition) { lookAt = lookAtPosition; }

		/// <summary>The last look-at position set (for the host and tests).</summary>
		public Vector3 lookAtPosition { get { return lookAt; } }
	}
}
