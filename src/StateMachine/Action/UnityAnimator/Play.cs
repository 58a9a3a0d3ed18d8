/*
 * Starts the Animator state given by a hash, once on entering or on every update when everyFrame
 * is set. OnEnter exits before playing or finishing if the base setup leaves the action disabled.
 */
using UnityEngine;

namespace StateMachine.Action.UnityAnimator {
    [System.Serializable]
    [Info(category = "Animator", description = "", url="")]
	public class Play : AnimatorAction
    {
        [Tooltip("The state hash")]
        public IntParameter hash;
        [Tooltip("Execute the action every frame.")]
        public bool everyFrame = false;

		public override void OnEnter()
		{
            base.OnEnter();

            if (!this.enabled)
            {
                return;
            }

            this.animator.Play((int)this.hash);

            if (!this.everyFrame)
                Finish();
		}

		public override void OnUpdate()
		{
            animator.Play((int)this.hash);
        }
    }
}
