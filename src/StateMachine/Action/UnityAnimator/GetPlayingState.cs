/*
 * Reads the name hash of the Animator's current state on the chosen layer into an int parameter,
 * once on entry or again in each OnUpdate when everyFrame is set. OnEnter runs the base setup
 * first and returns early while the action is disabled, skipping both the read and Finish.
 */
using UnityEngine;

namespace StateMachine.Action.UnityAnimator {
    [System.Serializable]
    [Info(category = "Animator", description = "", url="")]
	public class GetPlayingState : AnimatorAction
    {
        [Tooltip("Animator layer.")]
        public IntParameter layer;
        [RequiredField(DefaultReference.Required)]
        [Tooltip("Store the name hash.")]
        public IntParameter store;
        [Tooltip("Execute the action every frame.")]
        public bool everyFrame = false;

		public override void OnEnter()
		{
            base.OnEnter();

            if (!this.enabled)
            {
                return;
            }
            // The layer value indexes the Animator's layers, with 0 being the base layer.
            AnimatorStateInfo info = this.animator.GetCurrentAnimatorStateInfo(this.layer.Value);
            
            this.store.Value = info.nameHash;

            if (!this.everyFrame)
            {
                Finish();
            }
		}

		public override void OnUpdate()
		{
            AnimatorStateInfo info = this.animator.GetCurrentAnimatorStateInfo(this.layer.Value);

            this.store.Value = info.nameHash;
		}
    }
}
