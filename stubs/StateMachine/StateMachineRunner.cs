// Stand-in for the state-machine runtime: a plain runner that plays actions on its GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StateMachine
{
	/// <summary>
	/// Run enters an action at once (owner = this GameObject); Update calls OnUpdate on every running, enabled
	/// action each frame until it finishes; AnimatorIK forwards an IK pass (nothing renders, so a host calls it).
	/// </summary>
	public class StateMachineRunner : MonoBehaviour
	{
		[NonSerialized] readonly List<StateAction> actions = new List<StateAction>();

		/// <summary>The actions entered and not finished yet.</summary>
		public IList<StateAction> running { get { return actions.AsReadOnly(); } }

		public void Run(params StateAction[] toRun)
		{
			foreach (var action in toRun)
			{
				action.Enter(gameObject);
				if (!action.isFinished) actions.Add(action);
			}
		}

		/// <summary>Checks a condition against this GameObject.</summary>
		public bool Validate(StateCondition condition)
		{
			condition.Bind(gameObject);
			return condition.Validate();
		}

		void Update()
		{
			foreach (var action in actions.ToArray())
			{
				if (!action.isFinished && action.enabled) action.OnUpdate();
				if (action.isFinished) actions.Remove(action);
			}
		}

		public void AnimatorIK(int layer)
		{
			foreach (var action in actions.ToArray())
				if (!action.isFinished && action.enabled) action.OnAnimatorIK(layer);
		}

		void OnAnimatorIK(int layer)
		{
			AnimatorIK(layer);
		}
	}
}
