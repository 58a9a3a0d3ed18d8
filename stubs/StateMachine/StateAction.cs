// Stand-in for the state-machine runtime: base types of the project's actions and conditions.
using System;
using UnityEngine;

namespace StateMachine
{
	/// <summary>
	/// An action runs on its owner: OnEnter once, then OnUpdate each frame and OnAnimatorIK on each IK pass
	/// until it calls Finish. A disabled action gets no updates or IK passes.
	/// </summary>
	[Serializable]
	public abstract class StateAction
	{
		[NonSerialized] public GameObject owner;
		[NonSerialized] public bool enabled = true;
		[NonSerialized] bool finished;

		public bool isFinished { get { return finished; } }

		public virtual void OnEnter() { }

		public virtual void OnUpdate() { }

		public virtual void OnAnimatorIK(int layer) { }

		public void Finish() { finished = true; }

		/// <summary>Binds the action to its owner, fills unset parameters and enters it.</summary>
		internal void Enter(GameObject owner)
		{
			this.owner = owner;
			finished = false;
			Parameter.FillUnset(this, owner);
			OnEnter();
		}
	}

	/// <summary>A condition checked against its owner.</summary>
	[Serializable]
	public abstract class StateCondition
	{
		public abstract bool Validate();

		internal void Bind(GameObject owner)
		{
			Parameter.FillUnset(this, owner);
		}
	}
}
