/*
<ScriptReference> 
<description> 
Sets the look at position.
</description>
</ScriptReference>

*/

using UnityEngine;

namespace StateMachine.Action.UnityAnimator {
    /// <summary>
    /// Aims the avatar's look-at at a world position during the Animator's IK callback.
    /// </summary>
    [System.Serializable]
    [Info(category = "Animator", description = "Sets the look at position.", url="http://docs.unity3d.com/Documentation/ScriptReference/Animator.SetLookAtPosition.html")]
	public class SetLookAtPosition : AnimatorAction
	{
        [Tooltip("The position to lookAt.")]
        public Vector3Parameter position;
        [Tooltip("Optional sets to targets position.")]
        [RequiredField(DefaultReference.None)]
        [ObjectType(typeof(GameObject))]
        public ObjectParameter target;

        public override void OnAnimatorIK(int layer)
        {
            // A live target object overrides position: it must exist, not be marked none and hold
            // a GameObject, and its transform position is then read on each IK pass. The look-at
            // only shows when the look-at weight is above zero.
            if (this.target != null && (!this.target.isNone) && (this.target.Value != null))
            {
                this.animator.SetLookAtPosition(((GameObject)this.target.Value).transform.position);
            }
            else
            {
                this.animator.SetLookAtPosition(this.position.Value);
            }
        }
    }
}
