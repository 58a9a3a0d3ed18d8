/*
<ScriptReference> 
<description> 
Sets the rotation of an IK goal.
</description>
</ScriptReference>

*/

using UnityEngine;

namespace StateMachine.Action.UnityAnimator {
    /// <summary>
    /// Rotates an IK goal during the Animator's IK callback.
    /// </summary>
    [System.Serializable]
    [Info(category = "Animator", description = "Sets the rotation of an IK goal.", url="http://docs.unity3d.com/Documentation/ScriptReference/Animator.SetIKRotation.html")]
	public class SetIKRotation : AnimatorAction
	{
        [Tooltip("The AvatarIKGoal that is set.")]
        public AvatarIKGoal goal;
        [Tooltip("The euler angles to set.")]
        public Vector3Parameter euler;

        public override void OnAnimatorIK(int layer)
        {
            // The Euler angles are degrees turned into a world-space rotation by Quaternion.Euler;
            // it only shows when the goal's rotation weight is above zero.
            this.animator.SetIKRotation(this.goal, Quaternion.Euler(this.euler.Value));
        }
    }
}
