using UnityEngine;

/// <summary>
/// Enables and disables GameObjects (e.g. menu buttons)
/// based on the value of player prefs; the button will
/// be disabled (if it has UIButton) when the value is lower
/// than the threshold
/// </summary>
public class UnlockByPref : MonoBehaviour 
{
	/// <summary>
	/// Which pref to look up
	/// </summary>
	public PlayerPrefsExt.PrefKeys prefKey;
	/// <summary>
	/// The value of the player prefs from which the unlocking is happening
	/// </summary>
	public int minUnlockValue;
	/// <summary>
	/// A list of the GameObjects that will be activated
	/// when the prefs value will be below the threshold
	/// </summary>
	public GameObject[] showWhenLocked;
	/// <summary>
	/// Vice versa of above
	/// </summary>
	public GameObject[] showWhenUnlocked;

	/// <summary>
	/// A property indicating if this button should be on or off
	/// </summary>
	/// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
	public bool locked {get; private set;}

	private void OnEnable()
	{
		// Only registered while enabled, so the state is recomputed here to take in pref changes
		// made while disabled.
		PlayerPrefsExt.onPrefChanged += HandleonPrefChanged;
		UpdateState();
	}

	private void OnDisable()
	{
		PlayerPrefsExt.onPrefChanged -= HandleonPrefChanged;
	}

	void HandleonPrefChanged (PlayerPrefsExt.PrefKeys key, string newValue)
	{
		if (key == prefKey)
		{
			UpdateState();
		}
	}

	private void Start()
	{
		// Evaluated again once every object has woken and been enabled.
		UpdateState();
	}

	private void UpdateState()
	{
		// Get prefs value
		int value = PlayerPrefsExt.GetInt(prefKey, 0);
		UIButton button = GetComponent<UIButton>();

		// A missing pref reads as 0, so any minUnlockValue above 0 starts locked; a value equal to
		// the threshold counts as unlocked.
		locked = value < minUnlockValue;
		if (button != null)
		{
			button.isEnabled = !locked;
		}

		// Both arrays must be assigned and free of null entries, since every item is touched
		// without a check.
		foreach (GameObject item in showWhenLocked)
		{
			item.SetActive(locked);
		}

		foreach (GameObject item in showWhenUnlocked)
		{
			item.SetActive(!locked);
		}
	}
}
