/*
 * Keeps the game state together: Start restores XP, abilities, energy, mission scores and
 * achievements from PlayerPrefsExt. Each frame it refills energy and, while a game runs, advances
 * the timer, updates the current mission and drains player health. A round needs SelectMission,
 * LoadGameLevel and SetPlayer before StartGame, because Update reads both currentMission and
 * player. The round ends through EndGame, which consumes energy, saves scores and raises
 * onGameEnd. Energy is saved with a UTC timestamp on pause or quit and refilled for the time away
 * when it loads again.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/**
 * Holds the whole game together
 */
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Stored in playerAbilities and persisted; each owned Canister1 to Canister9 adds one point of
	/// max health in CalculatePlayerMaxHealth.
	/// </summary>
	public enum PlayerAbilities
	{
		Nothing = 0,

		VisitedMilitary = 1,
		VisitedForest = 2,

		Canister1 = 3,
		Canister2 = 4,
		Canister3 = 5,
		Canister4 = 6,
		Canister5 = 7,
		Canister6 = 8,
		Canister7 = 9,
		Canister8 = 10,
		Canister9 = 11
	}

	/// <summary>
	/// ProcessAbilityPurchase keeps item and ability in step both ways, and GetUnlockableForMap
	/// finds a binding by its map.
	/// </summary>
	[Serializable]
	public class UnlockableItemBinding
	{
		public StoreItem item;
		public MapType map;
		public PlayerAbilities ability;
	}

	public enum PlayerType
	{
		DefautlPlayer
	}

	public enum WeaponType
	{
		Wand = 0
	}

	public enum MapType
	{
		None,
		Map1_Bush
	}

	public enum MissionKeys
	{
		None = 0,
		Mission11 = 1,
		Mission12 = 2,
		Mission13 = 3,
		Mission14 = 4,
		Mission15 = 5,
		Mission16 = 6,
		Mission21 = 7,
		Mission22 = 8,
		Mission23 = 9,
		Mission24 = 10,
		Mission25 = 11,
		Mission26 = 12,
		Mission31 = 13,
		Mission32 = 14,
		Mission33 = 15,
		Mission34 = 16,
		Mission35 = 17,
		Mission36 = 18,
		Mission41 = 19,
		Mission42 = 20,
		Mission43 = 21,
		Mission44 = 22,
		Mission45 = 23,
		Mission46 = 24,
		KeepWalking = 25
	}

	public enum DamageType
	{
		None = 0,
		Melee = 1,
		Bite = 2,
		Push = 3,
		Stun = 4
	}

	public enum SpoilType
	{
		HP = 0,
		Ammo = 1,
		Nuke = 2
	}

	public delegate void AchievementDelegate(Achievement achievement);
	public delegate void SimpleEventDelegate();
	/// <summary>
	/// earnedScore is the score before the time bonus, and timeScore is the bonus alone.
	/// </summary>
	public delegate void GameEndDelegate(int earnedScore, int timeScore, EndGameType endGameType);
	public delegate void HitDelegate(ScoringObject objectRef, int score);

	public delegate void PlayerAbilityDelegate(PlayerAbilities ability);

	public enum EndGameType
	{
		Win,
		Die,
		Reset,
		FreePlay,
		TimeOut
	}

	public Achievement[] achievements;
	public GameObject xpBallPrefab;

	public bool debugAchievements;

	public Mission[] missions;
	public MapType[] freeVersionLocked;

	public SpawnPool defaultSpawnPool;
	public static SpawnPool weaponsPool = null;

	public UnlockableItemBinding[] unlockableItems;

	public bool resetAchievementsOnLevelStart = true;

	public event GameEndDelegate onGameEnd;
	public event HitDelegate onHitScoringObject;
	public event SimpleEventDelegate onGamePaused;
	public event SimpleEventDelegate onGameUnpaused;
	public event SimpleEventDelegate onCanPlayChanged;

	// achievement events
	public event AchievementDelegate onAchievementChange;
	public event AchievementDelegate onAchievementComplete;

	// level up event
	public event SimpleEventDelegate onPlayerLevelChanged;

	// unlocked something
	public event PlayerAbilityDelegate onPlayerAbilitiesChanged;

	// game state
	public bool gameStarted { get; private set; }
	public bool gameEnded { get; private set; }
	public bool gamePaused { get; private set; }

	// energy
	public float energy { get; private set; }		// amount of free plays
	/// <summary>
	/// The setter ignores the value; the capacity always comes from Config.TotalEnergy.
	/// </summary>
	public float energyTotal					// how much can you store
	{
		get
		{
			return Config.TotalEnergy;
		}

		set
		{
		}
	}

	// xp and levels
	public int xp { get; private set; }			// total xp
	/// <summary>
	/// A new array holds one element of value 0 (Nothing); Start replaces it with the loaded array.
	/// </summary>
	public PlayerAbilities[] playerAbilities = new PlayerAbilities[1];

	/// <summary>
	/// The XP threshold of the current level, which is the XP at which level goes up; the setter
	/// ignores the value.
	/// </summary>
	public int xpNext			// xp required for next level
	{
		get
		{
			return GetXPPerLevel(this.level);
		}

		set
		{
		}
	}
	public int level { get; private set; }		// character level

	public Player player { get; private set; }

	public bool controlsLocked { get; private set; }

	public float elapsedTime { get; private set; }
	public float timeLeft { get; private set; }
	public int score { get; private set; }

	public PlayerType selectedPlayerType { get; private set; }
	public WeaponType selectedWeaponType { get; private set; }
	public MapType selectedMapType { get; private set; }
	public MissionKeys selectedMission { get; private set; }

	public Mission currentMission { get; private set; }

	private void Awake()
	{
		this.gameStarted = false;
		this.gameEnded = false;
		this.gamePaused = false;
	}

	private void Start()
	{
		this.xp = PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.XP, 0);
		this.playerAbilities = PlayerPrefsExt.GetEnumArray<PlayerAbilities>(PlayerPrefsExt.PrefKeys.Abilities);
		foreach (PlayerAbilities ability in this.playerAbilities)
		{
			Debug.Log("GameManger > add ability " + ability);
		}

		// Runs after the abilities are loaded, because it compares them with each item's bought
		// state.
		ProcessAbilityPurchase();

		this.energy = Config.TotalEnergy;
		LoadEnergyData();

		UpdateLevel();

		ProcessMissionState();

		LoadAchievements();
	}

	/// <summary>
	/// Finds the level as the index of the first LevelXP threshold that xp is still below; the
	/// thresholds are read as ascending.
	/// </summary>
	private void UpdateLevel()
	{
		int oldLevel = this.level;

		int levelCount = Config.LevelXP.Length;

		// Example with LevelXP {10, 30, 60}: xp 25 gives level 1; xp 60 matches nothing and goes
		// to the extrapolation below.
		this.level = -1;
		for (int lv = 0; lv < levelCount; lv++)
		{
			if (this.xp < Config.LevelXP[lv])
			{
				this.level = lv;

				break;
			}
		}

		if (this.level == -1)
		{
			int max = Config.LevelXP[levelCount - 1];
			int delta = max - Config.LevelXP[levelCount - 2];

			// Past the table, each extra level costs the last step. With {10, 30, 60}, max is 60
			// and delta is 30, so xp 95 gives (35 / 30) = 1 and level 1 + 3 = 4. This needs at
			// least two table entries.
			int levelsPastLast = (this.xp - max) / delta;
			this.level = levelsPastLast + levelCount;
		}

		// Fires only on a change, including the first call in Start when the loaded xp moves the
		// level off its default of 0.
		if (this.level != oldLevel)
		{
			if (this.onPlayerLevelChanged != null)
			{
				this.onPlayerLevelChanged();
			}
		}
	}

	/// <summary>
	/// Time.deltaTime is 0 while Time.timeScale is 0, so pausing also halts energy refill, the
	/// timer and the health drain.
	/// </summary>
	void Update()
	{
		// refill energy
		float newEnergy = this.energy + Time.deltaTime * Config.EnergyRefillRate;
		newEnergy = Mathf.Min(newEnergy, this.energyTotal);

		// Energy is assigned before the event so handlers already see canPlayNewMission as true;
		// the event fires only on the upward crossing of 1.
		if (this.energy < 1f && newEnergy >= 1f)
		{
			this.energy = newEnergy;

			if (this.onCanPlayChanged != null)
			{
				this.onCanPlayChanged();
			}
		}

		this.energy = newEnergy;
		DebugHUD.Log("Energy", "Energy: " + this.energy + "/" + this.energyTotal);

		if (!this.gameStarted)
		{
			return;
		}

		// advance time
		this.elapsedTime += Time.deltaTime * Config.TimerSpeed;
		this.timeLeft -= Time.deltaTime * Config.TimerSpeed;

		// Reaching zero only clamps the timer; ending the game is left to the mission check below.
		if (this.timeLeft <= 0)
		{
			this.timeLeft = 0;
		}

		DebugHUD.Log("Time", "Timer: " + this.timeLeft.ToString("F2") + "/" + this.elapsedTime.ToString("F2"));

		// A winning mission ends the game here; the player checks below are skipped.
		if (currentMission.UpdateMission())
		{
			EndGame(EndGameType.Win);
			return;
		}

		// orchish decay
		this.player.ReduceHealth(Config.HPBurnRate * Time.deltaTime);

		if (this.player.health <= 0)
		{
			EndGame(EndGameType.Die);
			return;
		}

		DebugHUD.Log("Game", "Game > xp: " + xp + " next " + xpNext);
	}

	public void LoadGameLevel()
	{
		Debug.Log("GameManager > LoadGameLevel for mission: " + this.selectedMapType);

        // Any map without a case below, including None, loads the default level index.
        int mapLevel = Config.GameLevelIndex;

        switch(selectedMapType)
        {
            case MapType.Map1_Bush:
                mapLevel = Config.GameLevelIndexMap1;
                break;
        }

		Application.LoadLevel(mapLevel);
	}

	public void SetPlayer(Player playerObject)
	{
		this.player = playerObject;
		// Max health is fixed when the player is assigned, so abilities gained later take effect
		// on the next SetPlayer.
		this.player.maxHealth = CalculatePlayerMaxHealth();
	}

	public float CalculatePlayerMaxHealth()
	{
		PlayerAbilities[] availableCanisters = new PlayerAbilities[]
		{
			PlayerAbilities.Canister1, PlayerAbilities.Canister2, PlayerAbilities.Canister3, PlayerAbilities.Canister4,
			PlayerAbilities.Canister5, PlayerAbilities.Canister6, PlayerAbilities.Canister7, PlayerAbilities.Canister8,
			PlayerAbilities.Canister9
		};

		float extraCanisters = 0;

		foreach (PlayerAbilities canister in availableCanisters)
		{
			if (HasPlayerAbility(canister))
			{
				extraCanisters++;
			}
		}

		// Example: owning Canister1 and Canister4 gives BasePlayerHealth + 2.
		return Config.BasePlayerHealth + extraCanisters;
	}

	public void LockControls()
	{
		this.controlsLocked = true;
	}

	public void UnlockControls()
	{
		this.controlsLocked = false;
	}

	public void StartGame()
	{
		Debug.Log("GameManager > StartGame");

		// reset game state
		this.elapsedTime = 0;
		this.timeLeft = Config.GameplayTimer;
		this.gameStarted = true;
		this.gameEnded = false;
		this.score = 0;

		// reset game-specific achievements
		if (this.resetAchievementsOnLevelStart)
		{
			foreach (Achievement achievement in this.achievements)
			{
				achievement.Reset();

				if (this.debugAchievements)
				{
					achievement.DebugMode();
				}
			}
		}
		else
		{
			if (this.debugAchievements)
			{
				foreach (Achievement achievement in this.achievements)
				{
					achievement.DebugMode();
				}
			}
		}

		// start mission
		this.currentMission = FindMissionWithKey(this.selectedMission);

		// If no mission matches, the whole object is deactivated, so Update stops running even
		// though gameStarted stays true.
		if (this.currentMission == null)
		{
			gameObject.SetActive(false);
			Debug.LogError("GameManager > mission for map type " + this.selectedMapType + " not found");
			return;
		}

		this.currentMission.StartMission();
	}

	/// <summary>
	/// Returns the first mission whose linkedMissionKey names the current mission, or None when
	/// there is no current mission, no such mission, or that mission is locked.
	/// </summary>
	public MissionKeys GetNextMission()
	{
		if (this.currentMission == null)
		{
			return MissionKeys.None;
		}

		foreach (Mission mission in this.missions)
		{
			if (mission.linkedMissionKey == this.currentMission.missionKey)
			{
				if (mission.isLocked)
				{
					return MissionKeys.None;
				}

				return mission.missionKey;
			}
		}

		return MissionKeys.None;
	}

	/**
	 * Called when game should end
	 */
	public void EndGame(EndGameType endType)
	{
		Debug.Log("GameManager > EndGame with result: " + Enum.GetName(typeof(EndGameType), endType));

		this.gameStarted = false;
		this.gameEnded = true;

		ConsumeEnergy();

		// Here timeLeft takes the elapsed time, so the bonus is round(elapsedTime * TimerBonus);
		// for example, 42.5 s with a bonus of 10 gives 425.
		this.timeLeft = this.elapsedTime;

		// calculate points
		int earnedScore = this.score;
		int earnedTimeScore = Mathf.RoundToInt(this.timeLeft * Config.TimerBonus);

		this.score = earnedScore + earnedTimeScore;

		Debug.Log("GameManager > score: " + this.score + ", earned: " + earnedScore + ", timeLeft: " + this.timeLeft.ToString("F2"));

		// Reset and TimeOut don't save a score, but they still refresh mission state and clear the
		// mission below.
		if (endType == EndGameType.Win || endType == EndGameType.FreePlay || endType == EndGameType.Die)
		{
			this.currentMission.SaveScore(this.score);
			UpdateEpisodeScore(this.currentMission.mapType);
		}

		// Runs after SaveScore so the reloaded scores and lock states include this round.
		ProcessMissionState();

		this.currentMission.ClearMission();

		// forward event
		if (this.onGameEnd != null)
		{
			this.onGameEnd(earnedScore, earnedTimeScore, endType);
		}
	}

	/// <summary>
	/// Ignored after the game ends or for null. The event fires before the score grows, so handlers
	/// see the old score. A type listed twice in an achievement steps it twice.
	/// </summary>
	public void HitScoringObject(ScoringObject scoringObject)
	{
		if (this.gameEnded || (scoringObject == null))
		{
			return;
		}

		int score = ScoringObject.GetScoreForObject(scoringObject.objectType);

		// forward event
		if (this.onHitScoringObject != null)
		{
			this.onHitScoringObject(scoringObject, score);
		}

		// update achievement counters
		foreach (Achievement achievement in this.achievements)
		{
			foreach (ScoringObjectType type in achievement.scoringObjects)
			{
				if (type == scoringObject.objectType)
				{
					if (achievement.complete)
					{
						// Skips only this type entry; a completed achievement is passed over for
						// every matching type.
						continue;
					}

					ProcessAchievement(achievement, 1);
				}
			}
		}

		this.score += score;

		// generate xp and heal character
		if (scoringObject.objectType == ScoringObjectType.Zombie)
		{
			IncreaseXP(1);
		}

		if (scoringObject.objectType == ScoringObjectType.Food || scoringObject.objectType == ScoringObjectType.HeartContainer)
		{
			player.Heal(1f);
		}
	}

	/// <summary>
	/// Steps the achievement, raises onAchievementChange, then reports either completion or
	/// progress to GameRoot.Scores. With steps of 0 or less, no step is taken, but the event and
	/// the report still happen.
	/// </summary>
	public void ProcessAchievement(Achievement achievement, int steps)
	{
		for (; steps > 0; steps--)
		{
			achievement.Step();
		}

		if (this.onAchievementChange != null)
		{
			this.onAchievementChange(achievement);
		}

		if (achievement.complete)
		{
			GameRoot.Scores.ApplyAchievement(achievement.id);

			if (this.onAchievementComplete != null)
			{
				this.onAchievementComplete(achievement);
			}
		}
		else
		{
			GameRoot.Scores.ReportAchievementProgress(achievement.id, achievement.progress, achievement.count);
		}
	}

	private void IncreaseXP(int xpIncrease)
	{
		this.xp += xpIncrease;
		// XP is persisted on every increase before the level is recomputed.
		PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.XP, xp);

		UpdateLevel();
	}

	public void AddAbility(PlayerAbilities ability)
	{
		// Duplicates are ignored: the array grows by one, the whole array is saved, and the event
		// fires only for a new ability.
		if (Array.IndexOf(playerAbilities, ability) == -1)
		{
			// add new ability
			int index = playerAbilities.Length;
			Array.Resize(ref playerAbilities, index + 1);
			playerAbilities[index] = ability;

			PlayerPrefsExt.SetEnumArray<PlayerAbilities>(PlayerPrefsExt.PrefKeys.Abilities, this.playerAbilities);

			if (this.onPlayerAbilitiesChanged != null)
			{
				this.onPlayerAbilitiesChanged(ability);
			}
		}
	}

	/// <summary>
	/// Only forwards onHitScoringObject; score, achievements, XP and health are left unchanged.
	/// </summary>
	public void DestroyedScoringObject(ScoringObject scoringObject)
	{
		if (this.gameEnded || (scoringObject == null))
		{
			return;
		}

		int score = ScoringObject.GetScoreForObject(scoringObject.objectType);

		// forward event
		if (this.onHitScoringObject != null)
		{
			this.onHitScoringObject(scoringObject, score);
		}
	}

	public void MarkAchievementComplete(string achievementId)
	{
		foreach (Achievement achievement in achievements)
		{
			// An ID may match any of the four platform IDs; every matching achievement is
			// completed, and no achievement events are raised.
			if (achievement.iOSIDFree == achievementId || achievement.iOSIDPro == achievementId
				|| achievement.androidIDFree == achievementId || achievement.androidIDPro == achievementId)
			{
				achievement.DoComplete();
			}
		}
	}

	public void SelectCharacter(PlayerType type)
	{
		Debug.Log("GameManager > selected player type: " + type);

		this.selectedPlayerType = type;
	}

	public void SelectWeapon(WeaponType type)
	{
		Debug.Log("GameManager > selected weapon type: " + type);

		this.selectedWeaponType = type;
	}

	public void SelectMap(MapType type)
	{
		Debug.Log("GameManager > selected map type: " + type);

		this.selectedMapType = type;
	}

	public void SelectMission(MissionKeys key)
	{
		Debug.Log("GameManager > selected mission: " + key);

		this.selectedMission = key;
		// currentMission is resolved at once and is null if the key is not in missions.
		this.currentMission = FindMissionWithKey(key);
	}

	public void PauseGame()
	{
		// Pausing is allowed only in a running, unended, unpaused game; Time.timeScale 0 freezes
		// scaled time everywhere.
		if (this.gameStarted && !this.gameEnded && !this.gamePaused)
		{
			Time.timeScale = 0f;
			this.gamePaused = true;

			if (this.onGamePaused != null)
			{
				this.onGamePaused();
			}
		}
	}

	public void UnpauseGame()
	{
		if (this.gamePaused)
		{
			Time.timeScale = 1f;
			this.gamePaused = false;

			if (this.onGameUnpaused != null)
			{
				this.onGameUnpaused();
			}
		}
	}

	public void RestartGame()
	{
		this.gameStarted = false;
		this.gamePaused = false;
		// Time.timeScale is global and survives scene loads, so it is restored before reloading
		// the current level.
		Time.timeScale = 1f;

		this.currentMission.ClearMission();
		this.defaultSpawnPool.DespawnAll();

		Application.LoadLevel(Application.loadedLevel);
	}

	public void ResetGame()
	{
		this.gameStarted = false;
		this.gamePaused = false;
		Time.timeScale = 1f;

		this.currentMission.ClearMission();
		this.defaultSpawnPool.DespawnAll();

		// Same teardown as RestartGame, but it loads the menu level instead.
		Application.LoadLevel(Config.MenuLevelIndex);
	}

	public Mission FindMissionWithKey(MissionKeys missionKey)
	{
		foreach (Mission mission in missions)
		{
			if (mission.missionKey == missionKey)
			{
				return mission;
			}
		}

		return null;
	}

	private void ProcessMissionState()
	{
		foreach (Mission mission in this.missions)
		{
			mission.LoadScore();
			mission.CheckLocked();
		}
	}

	private void LoadAchievements()
	{
		foreach (Achievement achievement in achievements)
		{
			achievement.Load();
			achievement.Init();

			if (this.debugAchievements)
			{
				achievement.DebugMode();
			}
		}
	}

	public void GenerateXPDrop(int amount, Vector3 position)
	{
		for (int index = 0; index < amount; index++)
		{
			// Spawns one XP ball per unit of amount at the same position; an amount of 0 or less
			// spawns none.
			this.defaultSpawnPool.Spawn(this.xpBallPrefab.transform, position, Quaternion.identity);
		}
	}
	#region Leveling
	/**
	 * Returns the required number of XP for a level
	 */
	private int GetXPPerLevel(int level)
	{
		// A negative level returns 0, so xpPercent at level 0 measures from 0 XP.
		if (level < 0)
		{
			return 0;
		}

		int levelInfoCount = Config.LevelXP.Length;

		if (level < levelInfoCount)
		{
			return Config.LevelXP[level];
		}

		int max = Config.LevelXP[levelInfoCount - 1];
		int delta = max - Config.LevelXP[levelInfoCount - 2];

		// Extrapolates in steps of the last difference: with {10, 30, 60}, level 4 gives 60 + 2 *
		// 30 = 120, which matches UpdateLevel's boundaries.
		return max + (level - levelInfoCount + 1) * delta;
	}

	public float xpPercent
	{
		get
		{
			int nextXP = GetXPPerLevel(this.level);
			int prevXP = GetXPPerLevel(this.level - 1);

			// Example with {10, 30, 60}: xp 25 at level 1 gives (25 - 10) / (30 - 10) = 0.75.
			return (this.xp - prevXP) / (float)(nextXP - prevXP);
		}

		set
		{
		}
	}
	#endregion Leveling

	#region Energy
	public bool canPlayNewMission { get { return this.energy >= 1f; } }

	public void ConsumeEnergy()
	{
		if (this.energy < 1f)
		{
			return;
		}

		// Flooring drops partial refill progress: 3.7 becomes 2.0. Below 1 nothing is consumed.
		this.energy = Mathf.Floor(this.energy - 1f);

		if (this.energy < 1f && this.onCanPlayChanged != null)
		{
			this.onCanPlayChanged();
		}
	}

	public float rechargeTimer
	{
		get
		{
			if (this.energy == this.energyTotal)		// full
			{
				return 0f;
			}

			// Seconds until the next whole unit: energy 2.25 at rate 0.01 gives 0.75 / 0.01 = 75.
			// This returns 0 only at exactly full, which the Min clamps produce.
			return (1f - (this.energy - Mathf.Floor(this.energy))) / Config.EnergyRefillRate;
		}
	}

	public void RefillEnergy()
	{
		// The event fires only when refilling lifts energy from below 1.
		if (this.energy < 1f)
		{
			this.energy = this.energyTotal;

			if (this.onCanPlayChanged != null)
			{
				this.onCanPlayChanged();
			}
		}
		else
		{
			this.energy = this.energyTotal;
		}
	}
	#endregion

	public Mission[] GetMissionsForMap(MapType mapType)
	{
		List<Mission> result = new List<Mission>();

		foreach (Mission mission in this.missions)
		{
			if (mission.mapType == mapType)
			{
				result.Add(mission);
			}
		}

		return result.ToArray();
	}

	public bool HasPlayerAbility(PlayerAbilities ability)
	{
        return Array.IndexOf(this.playerAbilities, ability) > -1;
	}

	public UnlockableItemBinding GetUnlockableForMap(MapType map)
	{
		foreach (UnlockableItemBinding binding in this.unlockableItems)
		{
			if (binding.map == map)
			{
				return binding;
			}
		}

		return null;
	}

	public void AddScore(int scoreIncrease)
	{
		this.score += scoreIncrease;
	}

	public void ResetProgress()
	{
		this.xp = 0;
		PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.XP, 0);
		UpdateLevel();
		this.playerAbilities = new PlayerAbilities[1];
        PlayerPrefsExt.SetEnumArray<PlayerAbilities>(PlayerPrefsExt.PrefKeys.Abilities, this.playerAbilities);

		foreach (Mission mission in this.missions)
		{
			mission.Reset();
		}

		// A second pass, so every mission is reset before any lock check reads another mission's
		// state.
		foreach (Mission mission in this.missions)
		{
			mission.CheckLocked();
		}

		// Re-adds abilities for store items that are still bought; energy and achievements are not
		// reset.
		ProcessAbilityPurchase();
	}

	/// <summary>
	/// Syncs both ways: an owned ability calls Purchase on its item, which also runs the item's IAP
	/// actions, and a bought item without its ability gets AddAbility.
	/// </summary>
	private void ProcessAbilityPurchase()
	{
		foreach (UnlockableItemBinding binding in this.unlockableItems)
		{
			if (HasPlayerAbility(binding.ability))
			{
				binding.item.Purchase();
			}
			else if (binding.item.isBought)
			{
				AddAbility(binding.ability);
			}
		}
	}

	// achievements
	private void UpdateEpisodeScore(MapType mapType)
	{
		int totalScore = 0;

		foreach (Mission mission in this.missions)
		{
			if (mission.mapType == mapType)
			{
				// Negative mission scores count as 0; scores of 120, -1 and 80 report 200.
				totalScore += Mathf.Max(0, mission.score);
			}
		}

		GameRoot.Scores.ReportMapScore(mapType, totalScore);
	}

	#region Save/load

	private void SaveEnergyData()
	{
		PlayerPrefsExt.SetFloat(PlayerPrefsExt.PrefKeys.EnergyAmount, this.energy);

		TimeSpan t = DateTime.UtcNow - new DateTime( 1970, 1, 1, 0, 0, 0 );
		long secondsSinceEpoch = (long) t.TotalSeconds;

		PlayerPrefsExt.SetLong(PlayerPrefsExt.PrefKeys.EnergyTime, secondsSinceEpoch);
		// Flushes the saved energy and Unix time at once, since the app may be suspended or closed
		// right after.
		PlayerPrefs.Save();
	}

	private void LoadEnergyData()
	{
		this.energy = PlayerPrefsExt.GetFloat(PlayerPrefsExt.PrefKeys.EnergyAmount, this.energyTotal);

		TimeSpan t = DateTime.UtcNow - new DateTime( 1970, 1, 1, 0, 0, 0 );
		long secondsSinceEpochNow = (long) t.TotalSeconds;

		// A missing timestamp defaults to now, so a first load restores nothing.
		long lastTime = PlayerPrefsExt.GetLong(PlayerPrefsExt.PrefKeys.EnergyTime, secondsSinceEpochNow);
		Debug.Log("GameManager > loaded " + this.energy + " energy, time: " + lastTime + ", current time: " + secondsSinceEpochNow);

		// add restored energy
		float secondsPassed = (secondsSinceEpochNow - lastTime) * Config.EnergyRefillRate;

		float oldEnergy = this.energy;
		this.energy += secondsPassed;
		this.energy = Mathf.Min(this.energyTotal, this.energy);

		// Notifies only when offline refill crosses 1 energy, once the energy holds the refill.
		if (oldEnergy < 1f && oldEnergy + secondsPassed >= 1f)
		{
			if (this.onCanPlayChanged != null)
			{
				this.onCanPlayChanged();
			}
		}

		Debug.Log("GameManager > restored " + secondsPassed.ToString("F2") + " energy, new: " + this.energy);
	}

	void OnApplicationQuit()
	{
		Debug.Log("GameManager > application quit, save critical stuff");

		SaveEnergyData();
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			Debug.Log("GameManager > application paused, save critical stuff");

			SaveEnergyData();
		}
		else
		{
			// back from paused state
			LoadEnergyData();
		}
	}
	#endregion

	public int completedAchievementsCount
	{
		get
		{
			int results = 0;

			foreach (Achievement achievement in achievements)
			{
				if (achievement.complete)
				{
					results++;
				}
			}

			return results;
		}
	}
}
