/*
 * Base for a scene state that registers itself with GameRoot on Start and tracks whether it is
 * active through EnterState and LeaveState. When enabled with no GameRoot instance, it loads scene
 * 0 unless disableGameRootCheck is set.
 */
using UnityEngine;

/// <summary>
/// CLASS : StateBase
/// </summary>

public class StateBase : MonoBehaviour {

    private bool _isActive = false;

    public StateEnum stateType;
    public UIRoot stateUI;
    public bool disableGameRootCheck;
	public bool applyOnStart = true;

    #region MonoBehaviour

    void OnEnable()
    {
        if (GameRoot.instance == null  && !disableGameRootCheck)
        {
            Debug.LogWarning("AUTOMATIC SWITCH TO FIRST SCENE");
            Application.LoadLevel(0);
        }
    }

    void Start()
    {
		if(!applyOnStart)
		{
			return;
		}

		if(GameRoot.instance == null)
		{
			return;
		}

        // Registration happens only when applyOnStart is set and a GameRoot instance exists;
        // otherwise the state stays inactive until something else enters it.
        GameRoot.SetState(this);
    }

    #endregion

    public virtual void EnterState()
    {
        _isActive = true;
    }

    public virtual void LeaveState()
    {
        _isActive = false;
    }

    public bool isActive
    {
        get { return _isActive; }
    }
}
