/*
<ScriptReference> 
<description> 
Sets the value of a float parameter.
</description>
</ScriptReference>

*/

using UnityEngine;

namespace StateMachine.Action.UnityAnimator {
    /// <summary>
    /// Writes a float into a named Animator parameter on entry and, with everyFrame, on each
    /// update.
    /// </summary>
    [System.Serializable]
    [Info(category = "Animator", description = "Sets the value of a float parameter.", url="http://docs.unity3d.com/Documentation/ScriptReference/Animator.SetFloat.html")]
	public class SetFloat : AnimatorAction
    {
        [Tooltip("The animator float parameter name to set.")]
        public StringParameter parameter;
        [Tooltip("The time allowed to parameter to reach the value.")]
        public FloatParameter dampTime;
        [Tooltip("The value to set.")]
        public FloatParameter value;
        [Tooltip("Execute the action every frame.")]
        public bool everyFrame = false;

		public override void OnEnter()
		{
            base.OnEnter();

            if (!this.enabled)
            {
                return;
            }

            // A positive dampTime uses the damped overload, which moves the parameter toward value
            // by one frame's Time.deltaTime of smoothing per call, so it needs repeated calls
            // through everyFrame to settle. A dampTime of zero or less sets the value instantly.
            if (this.dampTime.Value > 0)
                this.animator.SetFloat(this.parameter.Value, this.value.Value, this.dampTime.Value, Time.deltaTime);
            else
                this.animator.SetFloat(this.parameter.Value, this.value.Value);

            if (!this.everyFrame)
                Finish();
		}

		public override void OnUpdate()
		{
            // Same branch as in OnEnter, repeated each update so the damping can progress toward
            // the target value.
            if (this.dampTime.Value > 0)
                this.animator.SetFloat(this.parameter.Value, this.value.Value, this.dampTime.Value, Time.deltaTime);
            else
                this.animator.SetFloat(this.parameter.Value, this.value.Value);
		}
    }
}
