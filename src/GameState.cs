/*
 * Runs an in-mission session. GameState wires game, task and achievement events on entry.
 * ParseLevelData then stores the loaded level, spawns the player and builds the minimap, and
 * StartPlaying respawns the player, starts the game and enters defaultState. Each GameplayState
 * listens for hits on scoring objects of its activatingScoringObject type and asks
 * GameState.instance to switch to it; the switch calls LeaveState on the old state before
 * EnterState on the new one. ClearMission undoes the task hooks and locks the controls and camera
 * whenever a mission ends, restarts or is left.
 */
using UnityEngine;
using System.Collections;

public class GameplayState : MonoBehaviour
{
    
    /// <summary>
    /// Scoring-object type whose hit makes this state the active player state.
    /// </summary>
    public ScoringObjectType activatingScoringObject;
    public GameObject[] uiElements;
    public GameplayState.CameraSetup cameraSetup;

    /// <summary>
    /// The scoring object whose hit activated this state; VehicleState reads its BikeController on
    /// entry.
    /// </summary>
    protected ScoringObject m_activatingObject;

    void OnEnable()
    {
        // Each enabled state listens on its own, and only those whose activatingScoringObject
        // matches the hit react.
        GameRoot.Game.onHitScoringObject += HandleonHitScoringObject;
    }

    void HandleonHitScoringObject(ScoringObject objectRef, int score)
    {
        if (objectRef.objectType == activatingScoringObject)
        {
            m_activatingObject = objectRef;
            // m_activatingObject must be set before the switch because a subclass's EnterState
            // reads it.
            GameState.instance.ChangePlayerState(this);
        }
    }

    void OnDisable()
    {
        GameRoot.Game.onHitScoringObject -= HandleonHitScoringObject;
    }

    /// <summary>
    /// Shows this state's UI and applies its camera offsets; subclasses call this first and then
    /// add their own setup.
    /// </summary>
    public virtual void EnterState()
    {
        foreach (GameObject element in uiElements)
        {
            element.SetActive(true);
        }

        GoatCamera cam = GameState.instance.goatCamera;

        cam.lookAtOffset = cameraSetup.lookOffset;
        cam.positionOffset = cameraSetup.positionOffset;
    }

    public virtual void LeaveState()
    {
        foreach (GameObject element in uiElements)
        {
            element.SetActive(false);
        }
    }

    [System.Serializable]
    public class CameraSetup
    {
        public Vector3 positionOffset;
        public Vector3 lookOffset;
    }
}

public class VehicleState : GameplayState
{
    [HideInInspector]
    public BikeController currentBike;

    public override void EnterState()
    {
        base.EnterState();

        // If the activating object has no BikeController, the base UI and camera offsets stay
        // applied but the player is not moved onto a bike.
        currentBike = m_activatingObject.GetComponent<BikeController>();

        if (currentBike == null)
        {
            Debug.LogWarning("VehicleState > can't find bike controller");
            return;
        }

        GoatCamera cam = GameState.instance.goatCamera;
        cam.target = currentBike.transform;
        cam.smoothCamera = true;

        // The player is hidden, parented to the bike and made kinematic so physics does not move
        // it while riding; a zero localPosition puts it at the bike's origin.
        GameObject player = GameRoot.Player.gameObject;
        player.SetActive(false);
        player.transform.parent = currentBike.transform;
        player.rigidbody.isKinematic = true;
        player.transform.localPosition = Vector3.zero;
        currentBike.ActivateBikeMode();
    }

    public override void LeaveState()
    {
        base.LeaveState();

        // currentBike is null when EnterState found no controller, so both bike steps are guarded.
        if (currentBike != null)
        {
            currentBike.DeactivateBikeMode();
            currentBike.GetComponent<ScoringObject>().activated = false;
        }

        GameObject player = GameRoot.Player.gameObject;
        player.SetActive(true);
        player.transform.parent = null;
        if (currentBike != null)
        {
            // Places the player 10 units along world left of the bike, facing the bike's yaw with
            // pitch and roll dropped so it stands upright.
            player.transform.position = currentBike.transform.position + Vector3.left * 10;
            player.transform.rotation = Quaternion.Euler(0, currentBike.transform.eulerAngles.y, 0);
        }
        // Physics is turned back on and the body woken so the player falls and collides straight
        // away.
        player.rigidbody.isKinematic = false;
        player.rigidbody.WakeUp();

        GoatCamera cam = GameState.instance.goatCamera;
        cam.target = player.transform;
        cam.smoothCamera = false;
    }
}

public class HelicopterState : GameplayState
{
}
public class OnFootState : GameplayState
{
}

public class GameState : StateBase
{

    
    #region settings
    public PlayerBinding[] playerPrefabs;
    public GameManager.PlayerType defaultPlayerType;
    public GoatCamera goatCamera;
    public GameObject hudScreen;
    public MenuPanel pauseScreen;
    public GameObject controlsGroup;
    public EndGameUI endGamePopup;
    public TaskProgressUI taskProgressUI;
    public IntermissionPanel intermissionPanel;
    public GameObject gameEndEffectPrefab;
    public NJGMap minimap;
    
    #endregion

    private AlienPlayerSounds playerSounds;
    /// <summary>
    /// The active GameplayState; null until the first ChangePlayerState.
    /// </summary>
    private GameplayState m_playerState;
    public GameplayState defaultState;
    public GameplayState gameplayStates;
    public bool showAchievementProgress = true;
    

  

    public event SimpletEventDelegate onMissionStartPressed;
   
    public Player player { get; private set; }
    public static GameState instance { get; private set; }
    public LevelData loadedLevelData { get; private set;}
   

    void Awake()
    {
        // Without a GameRoot, and with the check not disabled, instance stays unset and the
        // screens keep their scene state.
        if (GameRoot.instance == null && !disableGameRootCheck)
            return;

        instance = this;
        // Time runs at normal speed on load, whatever a previous pause left behind.
        Time.timeScale = 1;
        pauseScreen.gameObject.SetActive(false);
        controlsGroup.SetActive(false);
    }

    public override void EnterState()
    {
        base.EnterState();

        // Controls stay locked and the HUD hidden until StartPlaying; in the meantime the
        // intermission panel shows its loading view.
        GameRoot.Game.LockControls();

        GameRoot.Sound.StopMusic();

        hudScreen.SetActive(false);
        endGamePopup.gameObject.SetActive(false);
        taskProgressUI.gameObject.SetActive(false);

        // Only Regular missions hook task events; ClearMission unhooks under the same test,
        // so the two checks must stay matching.
        if (GameRoot.Game.currentMission.missionType == Mission.MissionType.Regular)
        {
            foreach (Task task in GameRoot.Game.currentMission.tasks)
            {
                task.onTaskComplete += HandleonTaskComplete;
                task.onTaskProgress += HandleonTaskProgress;
            }
        }

        // Achievement events are hooked only when a GameRoot exists; OnDisable removes them under
        // the same test.
        if (GameRoot.instance != null)
        {
            GameRoot.Game.onAchievementChange += HandleonAchievementChange;
            GameRoot.Game.onAchievementComplete += HandleonAchievementComplete;
        }

        // These subscriptions are removed in OnDisable, not in LeaveState.
        GameRoot.Game.onHitScoringObject += HandleonHitScoringObject;
        GameRoot.Game.onGameEnd += HandleonGameEnd;
        GameRoot.Game.onGamePaused += HandleonGamePaused;
        GameRoot.Game.onGameUnpaused += HandleonGameUnpaused;
        GameRoot.Game.onPlayerAbilitiesChanged += HandleonPlayerAbilitiesChanged;

        intermissionPanel.LoadingState();
    }

    void HandleonPlayerAbilitiesChanged(GameManager.PlayerAbilities ability)
    {
        // Max health is recomputed on every ability change; the ability argument itself is not
        // used.
        player.maxHealth = GameRoot.Game.CalculatePlayerMaxHealth();
    }

    void HandleonAchievementComplete(Achievement achievement)
    {
        // EnterState deactivated the progress UI, so it is reactivated before use.
        if (!taskProgressUI.gameObject.activeSelf)
            taskProgressUI.gameObject.SetActive(true);

        taskProgressUI.ShowComplete(achievement);
    }

    void HandleonAchievementChange(Achievement achievement)
    {
        if (showAchievementProgress)
        {
            if (!taskProgressUI.gameObject.activeSelf)
                taskProgressUI.gameObject.SetActive(true);

            // The float cast keeps the fraction; e.g. progress 3 of count 4 gives 0.75 rather than
            // integer 0.
            taskProgressUI.ShowProgress(achievement, (float)achievement.progress / achievement.count);
        }
    }
    void HandleonTaskProgress(Task task, int progress, int total)
    {
        Debug.Log("GameState > show progress : " + progress + "/" + total);
        taskProgressUI.ShowProgress(task, (float)progress / total);
    }

    void HandleonTaskComplete(Task task, int progress, int total)
    {
        taskProgressUI.ShowComplete(task);
    }
   
    void HandleonHitScoringObject(ScoringObject objectRef, int score)
    {
       
    }

    /// <summary>
    /// Input is locked at once and the result popup follows after one second; Win and Die endings
    /// also play the player's end celebration and the optional end effect at the player's position.
    /// </summary>
    void HandleonGameEnd(int earnedScore, int timeScore, GameManager.EndGameType endType)
    {
        Debug.Log("GameState > game ended");
        GameRoot.Game.LockControls();
        controlsGroup.gameObject.SetActive(false);

        if (endType == GameManager.EndGameType.Die)
        {
            player.CelebrateGameEnd();
        }

        GameRoot.Ads.ShowMissionEndAds();

		if(endType == GameManager.EndGameType.Win || endType == GameManager.EndGameType.Die)
		{
			player.CelebrateGameEnd();

        	if(gameEndEffectPrefab != null)
				Instantiate(gameEndEffectPrefab, player.transform.position, gameEndEffectPrefab.transform.rotation);
			// timeLeft is read at this call, so the popup shows the time at the moment the game
			// ended, not one second later.
			StartCoroutine(ShowGameEndPopupLater(1, endType, earnedScore, timeScore, GameRoot.Game.timeLeft));
		}
		else
			StartCoroutine(ShowGameEndPopupLater(1, endType, earnedScore, timeScore, GameRoot.Game.timeLeft));
			
    }

    IEnumerator ShowGameEndPopupLater(float timeout, GameManager.EndGameType endType, int earnedScore, int timeScore, float timeLeft)
    {
        yield return new WaitForSeconds(timeout);
        // The popup total is earned score plus time score; e.g. 1200 and 300 show 1500, with 1200
        // as the earned part.
        endGamePopup.ShowResult(endType, earnedScore + timeScore, earnedScore, timeLeft);
        StopAllCoroutines();
        ClearMission();
    }

    void HandleonGameUnpaused()
    {
        hudScreen.SetActive(true);
        controlsGroup.gameObject.SetActive(true);
        // The task progress UI is hidden on resume only for Regular missions.
        Mission.MissionType type = GameRoot.Game.currentMission.missionType;
        if (type == Mission.MissionType.Regular)
        {
            if (taskProgressUI != null)
                taskProgressUI.Hide();
        }

        pauseScreen.Hide();
        minimap.worldMap.Hide();
    }

    void HandleonGamePaused()
    {
        hudScreen.SetActive(false);
        controlsGroup.gameObject.SetActive(false);

        // Pausing shows the mission's next task and its progress fraction, alongside the pause
        // screen and a recentred world map.
        ShowNextTaskNow();

        pauseScreen.Show();
        minimap.worldMap.ResetPanning();
        minimap.worldMap.Show();
        GameRoot.Ads.ShowPauseGameAds();
    }

	/// <summary>
	/// Removes the GameRoot subscriptions made in EnterState; the task subscriptions are removed in
	/// ClearMission instead.
	/// </summary>
	void OnDisable()
    {
        if (GameRoot.instance != null)
        {
            GameRoot.Game.onHitScoringObject -= HandleonHitScoringObject;
            GameRoot.Game.onGameEnd -= HandleonGameEnd;
            GameRoot.Game.onGamePaused -= HandleonGamePaused;
            GameRoot.Game.onGameUnpaused -= HandleonGameUnpaused;
            GameRoot.Game.onAchievementChange -= HandleonAchievementChange;
            GameRoot.Game.onAchievementComplete -= HandleonAchievementComplete;
            GameRoot.Game.onPlayerAbilitiesChanged -= HandleonPlayerAbilitiesChanged;
        }
    }


    #region UI callbacks

    public void OnRestartLevel()
    {
        ClearMission();
        GameRoot.Game.RestartGame();
    }

    /// <summary>
    /// Shared teardown for restart, return to menu, next mission, the end popup and LeaveState.
    /// Repeat calls are harmless because removing a handler that is not hooked does nothing.
    /// </summary>
    private void ClearMission()
    {
        Debug.Log("GameState > clear mission");

        if (GameRoot.Game.currentMission.missionType == Mission.MissionType.Regular)
        {
            foreach (Task t in GameRoot.Game.currentMission.tasks)
            {
                t.onTaskComplete -= HandleonTaskComplete;
                t.onTaskProgress -= HandleonTaskProgress;
            }
        }

        hudScreen.SetActive(false);
        controlsGroup.gameObject.SetActive(false);

        GameRoot.Game.LockControls();
        goatCamera.Lock();
        taskProgressUI.Hide();
        // Clearing loadedLevelData makes OnStartLevelLoading load the level scene again next time.
        loadedLevelData = null;
        
        StopAllCoroutines();
    }

    public void OnReturnToMenu()
    {
        ClearMission();
        GameRoot.Game.ResetGame();
    }

    /// <summary>
    /// Formats the remaining seconds as MM:SS; e.g. 125.7 gives min 2 and sec 5, so "02:05".
    /// Without a GameRoot it shows "00:00".
    /// </summary>
    public string timeLeft
    {
        get
        {
            float data = GameRoot.instance != null ? GameRoot.Game.timeLeft : 0;
            int min = Mathf.FloorToInt(data / 60);
            int sec = Mathf.FloorToInt(data - min * 60);
            return min.ToString("D2") + ":" + sec.ToString("D2");
        }
        set
        {
        }
    }

	public void AddParticle()
    {
    }

    

    public override void LeaveState()
    {
        base.LeaveState();

        ClearMission();

        GameRoot.Sound.StopMusic();
    }

    public void OnPauseGame()
    {
        GameRoot.Game.PauseGame();
    }

    public void OnContinueGame()
    {
        GameRoot.Game.UnpauseGame();
    }

    public float healthPercent
    {
        get
        {
            // Reads the player through GameRoot.Game rather than through this state's own player
            // property.
            Player player = GameRoot.Game.player;
            return player.health / player.maxHealth;
        }
        set
        {
        }
    }

    /// <summary>
    /// Starts play after the preview: plays the player's start sound if the player has one, unlocks
    /// the camera and raises onMissionStartPressed.
    /// </summary>
    public void OnMissionStart()
    {

        Debug.Log("GameState > GO!");

        if (playerSounds != null)
        {
            playerSounds.OnMissionStart();
        }

        goatCamera.Unlock();

        if (onMissionStartPressed != null)
        {
            onMissionStartPressed();
        }
    }

    public void OnLoadNextMission()
    {
        ClearMission();

        // When no next mission exists, the current one is still cleared but nothing new loads.
        GameManager.MissionKeys nextMission = GameRoot.Game.GetNextMission();
        if (nextMission != GameManager.MissionKeys.None)
        {
            GameRoot.Game.SelectMission(nextMission);
            GameRoot.Game.LoadGameLevel();
        }
    }

    void ShowNextTaskNow()
    {
        // Nothing is shown when there is no next task.
        Task nextTask = GameRoot.Game.currentMission.GetNextTask();
        if (nextTask != null)
        {
            taskProgressUI.ShowNext(nextTask, (float)nextTask.progress / nextTask.amount);
        }
    }

    public void StartPlayingWithDelay()
    {
        StartCoroutine(StartPlayingLater());
    }

    IEnumerator StartPlayingLater()
    {
        // The short wait defers StartPlaying to a later frame.
        yield return new WaitForSeconds(0.1f);
        StartPlaying();
    }

    /// <summary>
    /// RespawnPlayer needs loadedLevelData from ParseLevelData, so this must run after the level
    /// has been parsed.
    /// </summary>
    public void StartPlaying()
    {
        RespawnPlayer();
        GameRoot.Game.StartGame();
        GameRoot.Ads.ShowMissionStartAds();

        // InstantiatePlayer left the body kinematic; here physics is enabled, motion is zeroed and
        // the body is put to sleep so it starts at rest.
        player.rigidbody.isKinematic = false;
        player.rigidbody.velocity = Vector3.zero;
        player.rigidbody.angularVelocity = Vector3.zero;
        player.rigidbody.Sleep();

        GameRoot.Game.UnlockControls();
        controlsGroup.gameObject.SetActive(true);
        hudScreen.SetActive(true);
        intermissionPanel.Hide();
        goatCamera.Unlock();

        // Resets to defaultState, which first leaves whatever state was active before.
        ChangePlayerState(defaultState);
    }


    public float energyPercent
    {
        get
        {
            return GameRoot.Game.energy / GameRoot.Game.energyTotal;
        }
        set
        {
        }
    }

    public float xpPercent
    {
        get { return GameRoot.Game.xpPercent; }
        set { }
    }

    public int level
    {
        // The shown level is one-based; GameRoot.Game.level counts from zero.
        get { return GameRoot.Game.level + 1; }
        set { }
    }

    public void OnStartLevelLoading()
    {
        Debug.Log("Game State > load level setup");

        // The level scene at build index 3 loads additively only while no level data is held;
        // ParseLevelData sets that data and ClearMission clears it.
        if (loadedLevelData == null)
        {
            Application.LoadLevelAdditive(3);
        }


    }

    public int score
    {
        get { return GameRoot.Game.score; }
        set { }
    }

    public void TempCompleteOne()
    {
        GameRoot.Game.UnpauseGame();
        Task task = GameRoot.Game.currentMission.tasks[0];
        // Adds the score for the first star threshold, e.g. target 1000 and threshold 0.5 add 500,
        // and then completes the first task.
        GameRoot.Game.AddScore(Mathf.RoundToInt(GameRoot.Game.currentMission.targetScore * Config.StarThreshold[0]));
        task.UpdateProgress(task.amount);
    }

    public void TempCompleteTwo()
    {
        GameRoot.Game.UnpauseGame();
        Task task = GameRoot.Game.currentMission.tasks[0];
        task.UpdateProgress(task.amount);
        GameRoot.Game.AddScore(Mathf.RoundToInt(GameRoot.Game.currentMission.targetScore * Config.StarThreshold[1]));
    }

    public void TempCompleteThree()
    {
        GameRoot.Game.UnpauseGame();
        Task task = GameRoot.Game.currentMission.tasks[0];
        task.UpdateProgress(task.amount);
        GameRoot.Game.AddScore(Mathf.RoundToInt(GameRoot.Game.currentMission.targetScore * Config.StarThreshold[2]));
    }

    public string rechargeTimer
    {
        get
        {
            float time = GameRoot.Game.rechargeTimer;
            // A zero timer returns null rather than "00 : 00".
            if (time == 0) return null;

            int min = Mathf.FloorToInt(time / 60);
            int sec = Mathf.FloorToInt(time - min * 60);
            return min.ToString("D2") + " : " + sec.ToString("D2");
        }
        set
        {

        }
    }

    /// <summary>
    /// Stores the level data, shows the mission's elements and sky, spawns the player and places
    /// the camera at the spawn's start pose, playing the preview clip when one is set.
    /// </summary>
    public void ParseLevelData(LevelData data)
    {
        Debug.Log("GameState > parse level data: " + data);

        loadedLevelData = data;
        intermissionPanel.IntermissionState();

        data.ShowMissionElements(GameRoot.Game.selectedMission);
        data.ApplySkySetup(GameRoot.Game.selectedMapType);
        LevelData.SpawnPointBinding spawnData = RespawnPlayer();
        goatCamera.transform.position = spawnData.cameraStart.position;
        goatCamera.transform.rotation = spawnData.cameraStart.rotation;
        if (spawnData.previewAnimation != null)
        {
            goatCamera.animation.AddClip(spawnData.previewAnimation, "preview");
            goatCamera.animation.Play("preview");
        }

        // The minimap is fitted to the level's gameplay bounds and regenerated, and its world map
        // stays hidden until pause.
        minimap.setBoundsManually = true;
        minimap.manualBounds = data.gameplayAreaBounds;
        minimap.UpdateBounds();
        minimap.generateMapTexture = true;
        minimap.GenerateMap();
        minimap.worldMap.Hide();
    }

    public string missionLabel
    {
        get
        {
            return GameRoot.Game.currentMission.label;
        }
        set
        {
        }
    }

    /// <summary>
    /// Destroys any existing player, spawns a new one at the selected mission's spawn point and
    /// registers it with GameRoot.Game. Requires loadedLevelData.
    /// </summary>
    private LevelData.SpawnPointBinding RespawnPlayer()
    {
        if (player != null)
        {
            Destroy(player.gameObject);
        }

        LevelData.SpawnPointBinding spawnData = loadedLevelData.GetSpawnPointForMission(GameRoot.Game.selectedMission);
        InstantiatePlayer(GameRoot.Game.selectedPlayerType, spawnData);
        GameRoot.Game.SetPlayer(player);
        return spawnData;
    }

    private void InstantiatePlayer(GameManager.PlayerType playerType, LevelData.SpawnPointBinding spawnData)
    {

        Player prefab = null;
        // The first binding that matches the type wins; with no match an error is logged and no
        // player is created.
        foreach (PlayerBinding p in playerPrefabs)
        {
            if (p.playerType == playerType)
            {
                prefab = p.prefab;
                break;
            }
        }

        if (prefab == null)
        {
            Debug.LogError("GameState > can't find player prefab for " + System.Enum.GetName(typeof(GameManager.PlayerType), playerType));
            return;
        }

        player = (Instantiate(prefab, spawnData.spawnPoint.position, spawnData.spawnPoint.rotation) as Player);
        player.gameObject.SetActive(true);
        // The player spawns kinematic with a locked camera so it stays put during the preview;
        // StartPlaying turns physics on.
        player.rigidbody.isKinematic = true;
        playerSounds = player.GetComponent<AlienPlayerSounds>();
        goatCamera.target = player.transform;
        goatCamera.Lock();
    }

    public void OnEndGame()
    {
        Debug.Log("GameState > on end game");
        GameRoot.Game.UnpauseGame();
        GameRoot.Game.EndGame(GameManager.EndGameType.Die);
    }

    public void OnShowLeaderboard()
    {
        GameRoot.Scores.ShowLeaderboardUI();
    }

    public void OnShowAchievements()
    {
        GameRoot.Scores.ShowAchievementUI();

    }

    /// <summary>
    /// The old state leaves before the new one enters, so its UI is hidden before the new UI shows;
    /// passing the current state again leaves and re-enters it.
    /// </summary>
    public void ChangePlayerState(GameplayState newState)
    {
        Debug.Log("GameState > change gameplay state " + m_playerState + "->" + newState);
        if (m_playerState != null)
        {
            m_playerState.LeaveState();
        }

        m_playerState = newState;
        newState.EnterState();
    }

    public void ResetPlayerState()
    {
        ChangePlayerState(defaultState);
    }

    #endregion


    [System.Serializable]
    public class PlayerBinding
    {
        public GameManager.PlayerType playerType;
        public Player prefab;
    }

    

    public delegate void SimpletEventDelegate();
}
