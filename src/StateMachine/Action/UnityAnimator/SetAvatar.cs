/*
 * Assigns an Avatar to the Animator once on entering the state. OnUpdate is empty, so everyFrame
 * only keeps the action from finishing; the cast expects the parameter to hold an Avatar, as its
 * ObjectType attribute restricts.
 */
using UnityEngine;

namespace StateMachine.Action.UnityAnimator {
    [System.Serializable]
    [Info(category = "Animator", description = "", url="")]
	public class SetAvatar : AnimatorAction
    {
        [ObjectType(typeof(Avatar))]
        [RequiredField(DefaultReference.Required)]
        [Tooltip("Avatar to use.")]
        public ObjectParameter avatar;
        [Tooltip("Execute the action every frame.")]
        public bool everyFrame = false;

		public override void OnEnter()
		{
            base.OnEnter();

            if (!this.enabled)
            {
                return;
            }

            this.animator.avatar = (Avatar)this.avatar.Value;

            if (!this.everyFrame)
                Finish();
		}

		public override void OnUpdate()
		{
        }
    }
}
