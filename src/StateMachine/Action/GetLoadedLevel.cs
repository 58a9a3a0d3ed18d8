/*
<ScriptReference> 
<description> 
The name of the level that was last loaded.
</description>
</ScriptReference>

*/

using UnityEngine;

namespace StateMachine.Action {
    /// <summary>
    /// Copies Application.loadedLevelName into _name on entry and finishes right away unless
    /// everyFrame is set.
    /// </summary>
    [System.Serializable]
    [Info(category = "Application", description = "The name of the level that was last loaded.", url="http://docs.unity3d.com/ScriptReference/Application-loadedLevelName.html")]
    public class GetLoadedLevel : StateAction
    {
        [Tooltip("Store the level name.")]
        [RequiredField(DefaultReference.Required)]
        public StringParameter _name;
        [Tooltip("Execute the action every frame.")]
        public bool everyFrame = false;

        public override void OnEnter()
        {
            this._name.Value = Application.loadedLevelName;

            if (!this.everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            // With everyFrame on, the name is rewritten on every update, so a level loaded after
            // entry replaces the stored value.
            this._name.Value = Application.loadedLevelName;
        }
    }
}
