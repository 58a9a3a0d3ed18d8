using UnityEngine;

/// <summary>
/// GameRoot is the main chunk for all the core systems in the game.
/// Should stay between levels, can control UIManager and SoundManager
/// </summary>
public class GameRoot : MonoBehaviour 
{
	/// <summary>
	/// Cached both from this instance and from searching (GameObject.Find)
	/// the scene of the game for the objects that are assigned through the editor.
	/// 
	/// Since this object should remain in the object persistance is ***pretty*** safe
	/// to not use suffixes in the variable name
	/// </summary>
	public static GameRoot instance {get; private set;}
	
	/// <summary>
	/// A current application state - menu, game, etc
	/// </summary>
	/// <value>The current state.</value>
	public StateBase currentState {get; private set;}


	// Unity hooks
	// -------------------------
	#region
	/// <summary>
	/// Set to true to clear player prefs on start
	/// </summary>
	public bool resetPrefs;
	#endregion

	// Scene objects with no persistance, initialized in Awake
	// -------------------------
	#region
	
	/// <summary>
	/// Reference to the sound manager instance
	/// </summary>
	public SoundManager sound;
	
	/// <summary>
	/// Manager of the ads
	/// </summary>
	public AdsManager adsManager;

	/// <summary>
	/// Currently running game instance
	/// </summary>
	public GameManager game;
	
	/// <summary>
	/// User interface handler including popups, menus, hints, etc
	/// </summary>
	public UIManager ui;
	
	/// <summary>
	/// Store player used for consuming and querying the player currency
	/// </summary>
	public StoreManager store;
	
	/// <summary>
	/// Leaderboard that provides interface to the online leaderboards
	/// </summary>
	public LeaderboardManager scores;

	/// <summary>
	/// Push notifications
	/// </summary>
	public NotificationManager notifications;
	#endregion
	
	// Awake / Destroying -
	#region

	private void Awake()
	{
		// Assigns the static instance without checking for an existing one; every static accessor
		// below reads it and fails with a null reference before Awake has run.
		Debug.Log("GameRoot > awake");
		// Cache this instance, no further looking up
		instance = this;

		if (resetPrefs)
		{
			Debug.Log("GameRoot > reseting prefs");
			// Runs before LoadPrefs so the loaded values come from the cleared store.
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}

		// Load player prefs
		PlayerPrefsExt.LoadPrefs();
		
		// Make this object persistant between levels
		DontDestroyOnLoad (gameObject);
	}
	#endregion

	/// <summary>
	/// MonoBehaviour start; at this time most instances are created, will look up
	/// dependencies and initialize
	/// </summary>
	private void Start () 
	{
		// Scene 1 is loaded right after the startup ads call, which relies on this object
		// surviving the load through DontDestroyOnLoad in Awake.
		Ads.ShowStartupAds();
		// Core has all been creaetd, so now its time to go to main menu
		// after all that boot action
		Application.LoadLevel(Config.MenuLevelIndex);
	}
	
	// Navigating between application states
	#region
	/// <summary>
	/// The main method for navigation the application state; will create
	/// and destroy necessary objects
	/// 
	/// That can be done simply by using the MonoBehaviour's components
	/// enabled bool property or SetActive method; however we might want to move different parts
	/// of an application itno different scenes with different backgrounds/music; so the method has
	/// a parameter for that and we'll be ready when the time comes
	/// </summary>
	/// <param name="state">State.</param>
	public static void SetState(StateBase state)
	{
		// Order matters: the old state leaves first, then the UI is cleared, and only then does
		// the new state enter, so the new state's UI is not wiped.
		Debug.Log("GameRoot > set new state: " + state);

		// Send a message to the current state that it should leave it's state
		if (instance.currentState != null)
		{
			// Null only for the first state set after startup.
			instance.currentState.LeaveState();
		}
		
		// Clean UI manager from uneeded objects
		instance.ui.Clear();
		
		// Set new state
		instance.currentState = state;
		
		// Send the new instance of a state a way to create it's own state - that is,
		// we disable and enable game components
		state.EnterState();
	}
	#endregion

	// Cached lookup component methods
	// -------------------------
	#region
	
	public static SoundManager Sound
	{
		get { return instance.sound; }
	}
	
	public static Transform Player
	{
		// Valid only while a game is running with a player assigned; otherwise this throws.
		get { return instance.game.player.transform; }
	}

	public static AdsManager Ads
	{
		get {return instance.adsManager;}
	}

	public static GameManager Game
	{
		get { return instance.game; }
	}
	
	public static UIManager UI
	{
		get { return instance.ui; }
	}

	public static StoreManager Store
	{
		get { return instance.store; }
	}

	public static LeaderboardManager Scores
	{
		get { return instance.scores; }
	}

	public static NotificationManager Notifications
	{
		get { return instance.notifications; }
	}
	#endregion
}
