// Stand-in for the state-machine runtime: the base of the Mecanim animator actions.
using UnityEngine;

namespace StateMachine.Action.UnityAnimator
{
	/// <summary>Finds the owner's Animator on enter; without one the action stays disabled and does nothing.</summary>
	[System.Serializable]
	public abstract class AnimatorAction : StateAction
	{
		[System.NonSerialized] protected Animator animator;

		public override void OnEnter()
		{
			animator = owner != null ? owner.GetComponent<Animator>() : null;
			enabled = animator != null;
			if (!enabled) Debug.LogWarning(GetType().Name + " > no Animator on " + (owner != null ? owner.name : "no owner") + ", action disabled");
		}
	}
}
