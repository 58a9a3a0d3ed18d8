/*
<ScriptReference> 
<description> 
Sets the position of an IK goal.
</description>
</ScriptReference>

*/

using UnityEngine;

namespace StateMachine.Action.UnityAnimator {
    /// <summary>
    /// Places an IK goal such as a hand or foot at a world position, applied inside OnAnimatorIK,
    /// where the Animator accepts IK goal changes.
    /// </summary>
    [System.Serializable]
    [Info(category = "Animator", description = "Sets the position of an IK goal.", url="http://docs.unity3d.com/Documentation/ScriptReference/Animator.SetIKPosition.html")]
	public class SetIKPosition : AnimatorAction
    {
        [Tooltip("The AvatarIKGoal that is set.")]
        public AvatarIKGoal goal;
        [Tooltip("The position in world space.")]
        public Vector3Parameter position;
        [RequiredField(DefaultReference.None)]
        [ObjectType(typeof(GameObject))]
        [Tooltip("Optional sets to targets position.")]
        public ObjectParameter target;

        public override void OnAnimatorIK(int layer)
        {
            // A target wins only when the parameter exists, is not marked none and holds an
            // object; its current transform position is read on every IK pass, so a moving target
            // is followed. Otherwise the fixed position is used. The goal only shows if its
            // position weight is above zero.
            if (this.target != null && (!this.target.isNone) && (this.target.Value != null))
            {
                this.animator.SetIKPosition(this.goal, ((GameObject)this.target.Value).transform.position);
            }
            else
            {
                this.animator.SetIKPosition(this.goal, this.position.Value);
            }
        }
    }
}
