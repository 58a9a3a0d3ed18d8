/*
 * Keeps the latest debug text for each category in a singleton and redraws it into a UILabel every
 * frame. Awake finds the label on this object or a child, may add an HUDFPS, and sets the static
 * instance. The static Log methods store text per category, and Update joins every stored line.
 */
using UnityEngine;
using System.Collections;

public class DebugHUD: MonoBehaviour 
{
	private UILabel _output;
	private static DebugHUD _instance;
	private Hashtable _debugCategories;
	
	public bool silent = false;
	public string[] filterCategories;	
	public bool showFps = true;
	public bool keepActive = true;
	
	void Awake() 
	{
		// keep object for whole game
		if(keepActive)
		{
			DontDestroyOnLoad(gameObject);
		}
		
		_output = GetComponent<UILabel>();
		if(!_output) _output = GetComponentInChildren<UILabel>();
		if( _output == null) {
			Debug.LogError("DebugHUD > GuiText component not found");
			gameObject.SetActive(false);
			return;
		}
		
		// Silent mode returns before _instance is assigned, so every later Log call exits early.
		if(silent) {
			Destroy(_output.gameObject);
			Destroy(this);
			return;
		}
		
		if(showFps) {
			gameObject.AddComponent(typeof(HUDFPS));
		}
		
		_instance = this;
		_debugCategories = new Hashtable();
		_output.text = string.Empty;
	}
	
	public static void Log(string text) 
	{	
		if( _instance == null ) {
			// DebugHUD not defined
			return;
		}
		
		Log("general", text);
	}
	
	public static void Log(string category, string text) 
	{
		if( _instance == null ) {
			// DebugHUD not defined
			return;
		}
		
		// A non-empty filter list keeps only the listed categories, and an empty one accepts all.
		// Each category holds only its newest text.
		if(_instance.filterCategories.Length > 0) {
			foreach(string filter in _instance.filterCategories) {
				if(filter == category) {
					_instance._debugCategories[category] = text;
					break;
				}	
			}
		}	
		else 
		{
			_instance._debugCategories[category] = text;
		}
	}
	
	void Update() 
	{	
		string fullText = string.Empty;
		foreach(string text in _instance._debugCategories.Values) {
			fullText += text + "\n";
		}
		_instance._output.text = fullText;
	}
}
