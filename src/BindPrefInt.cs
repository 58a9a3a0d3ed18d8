/*
 * Shows the PlayerPrefsExt integer for bindedKey on the sibling UILabel, drawn once in Start and
 * again whenever onPrefChanged reports that key.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class BindPrefInt : MonoBehaviour 
{
	public PlayerPrefsExt.PrefKeys bindedKey;
	public string textFormat;
	private UILabel label;
	
	void Start () 
	{
		label = GetComponent<UILabel>();
		
		if(textFormat == string.Empty) 
		{
			textFormat = label.text;
		}
		
		// OnDestroy removes this handler again, and until then the static event keeps this
		// component referenced.
		PlayerPrefsExt.onPrefChanged += HandleonPrefChanged;
		
		UpdateText();
	}
	
	void OnDestroy () 
	{
		PlayerPrefsExt.onPrefChanged -= HandleonPrefChanged;
	}
	
	void HandleonPrefChanged (PlayerPrefsExt.PrefKeys key, string newValue)
	{
		if(key == bindedKey) 
		{
			UpdateText();
		}
	}
	
	private void UpdateText() 
	{
		label.text = string.Format(textFormat, PlayerPrefsExt.GetInt(bindedKey, 0));
	}
}
