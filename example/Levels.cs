// The host's part: the four levels as their scene files would hold them, registered by index.
using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		/// <summary>
		/// These indexes are the keys passed to Engine.RegisterLevel below.
		/// </summary>
		public const int Boot = 0, Menu = 1, Game = 2, Level = 3;

		/// <summary>A fresh player: registers the levels and loads level 0, as the app's launch does.</summary>
		public static void Start()
		{
			// Both the default culture for new threads and the current one are made invariant, so
			// number formatting, such as floats in the bound label formats, does not change with
			// the device's locale.
			System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			// Engine state is reset before levels are registered, so Start can run again for a
			// fresh player.
			Engine.Reset();
			Engine.RegisterLevel(Boot, "Boot", BuildBoot);
			Engine.RegisterLevel(Menu, "Menu", BuildMenu);
			Engine.RegisterLevel(Game, "Game", BuildGame);
			Engine.RegisterLevel(Level, "Map1_Bush", BuildLevel);
			// Only Boot is started here.
			Engine.Start(Boot);
		}

		/// <summary>Level 0: GameRoot and its managers, kept across levels.</summary>
		static void BuildBoot()
		{
			var root = Build.Add<GameRoot>("GameRoot");
			var t = root.transform;

			root.sound = Build.Add<SoundManager>("SoundManager", t);
			root.sound.gameObject.AddComponent<AudioSource>();
			root.sound.musicClips = new[] { Build.Clip("MenuMusic", 120f), Build.Clip("GameMusic", 150f) };
			root.sound.defaultCollisionSound = Build.Clip("Thud", 0.3f);
			var wood = new PhysicMaterial("Wood");
			// The binding pairs the Wood physic material with its knock sound.
			root.sound.soundBinding = new[] { new SoundManager.MaterialSound { material = wood, sounds = new[] { Build.Clip("WoodKnock", 0.3f) } } };
			root.sound.scoringObjectBinding = new[]
			{
				new SoundManager.ScoringObjectSounds { scoringObject = ScoringObjectType.Food, sounds = new[] { Build.Clip("Munch", 0.5f) } },
				new SoundManager.ScoringObjectSounds { scoringObject = ScoringObjectType.Zombie, sounds = new[] { Build.Clip("ZombieHit", 0.5f) } },
			};

			root.adsManager = Build.Add<AdsManager>("AdsManager", t);
			// The ads manager gets a default-constructed setup info.
			root.adsManager.adInfo = new Scripts.Ads.AdSetupInfo();

			// The store is built first because BuildGameManager reads store._items[1], and the
			// purchase popup prefab needs it too.
			root.store = BuildStore(t);
			root.game = BuildGameManager(t, root.store);

			root.ui = Build.Add<UIManager>("UIManager", t);
			root.ui.purchasePopupPrefab = Prefabs.PurchasePopup(root.store);

			root.scores = Build.Add<LeaderboardManager>("LeaderboardManager", t);
			root.scores.mapHighscoreBinding = new[]
			{
				new LeaderboardManager.MapHighscoreBinding { mapType = GameManager.MapType.Map1_Bush, leaderboardId = new brisaVik.BundleEditor.BundleProperty { stringValue = "map1.highscore" } },
			};

			root.notifications = Build.Add<NotificationManager>("NotificationManager", t);

			var hud = Build.Add<DebugHUD>("DebugHUD");
			// The filter list is set to an empty array rather than left unset.
			hud.filterCategories = new string[0];
			hud.showFps = true;
			hud.gameObject.AddComponent<UILabel>();
		}

		static StoreManager BuildStore(Transform parent)
		{
			var store = Build.Add<StoreManager>("StoreManager", parent);
			var energy = Build.Add<StoreItem>("EnergyRefill", store.transform);
			energy.label = "Energy refill";
			energy.itemIdFree = "energy.refill";
			energy.itemType = StoreItem.ItemType.Consumable;
			energy.gameObject.AddComponent<IAP.RefillEnergy>();

			var canister = Build.Add<StoreItem>("Canister", store.transform);
			canister.label = "Regal canister";
			canister.itemIdFree = "ability.canister1";
			canister.itemType = StoreItem.ItemType.OneTime;
			canister.gameObject.AddComponent<IAP.UnlockAbility>();

			var buggy = Build.Add<StoreItemTrial>("BuggyTrial", store.transform);
			buggy.label = "Buggy";
			buggy.itemIdFree = "vehicle.buggy";
			buggy.itemType = StoreItem.ItemType.OneTime;
			// The buggy is a trial item with a trialPeriod of 30.
			buggy.trialPeriod = 30f;

			// The order of items matters: index 1 is the canister, which BuildGameManager binds as
			// the unlockable item.
			store._items = new StoreItem[] { energy, canister, buggy };
			return store;
		}

		static GameManager BuildGameManager(Transform parent, StoreManager store)
		{
			var game = Build.Add<GameManager>("GameManager", parent);
			var t = game.transform;
			// Each mission links to the one before it: 11 links to None, 12 to 11, and 13 to 12.
			game.missions = new[]
			{
				Mission(t, GameManager.MissionKeys.Mission11, GameManager.MissionKeys.None, "Snack run", 30,
					Task(ScoringObjectType.Food, 1), Task(ScoringObjectType.Barrel, 1), Task(ScoringObjectType.Zombie, 1)),
				Mission(t, GameManager.MissionKeys.Mission12, GameManager.MissionKeys.Mission11, "Joy ride", 20,
					Task(ScoringObjectType.Buggy, 2)),
				Mission(t, GameManager.MissionKeys.Mission13, GameManager.MissionKeys.Mission12, "Canister hunt", 40,
					Task(ScoringObjectType.Zombie, 3)),
			};
			// Index 2 is Mission13, which also needs the Canister1 ability and level 2. The map's
			// canister pickup is the thing that grants Canister1.
			game.missions[2].requiredAbility = GameManager.PlayerAbilities.Canister1;
			game.missions[2].minimumLevel = 2;

			game.achievements = new[]
			{
				Achievement<Achievement>(t, "Zombie hunter", PlayerPrefsExt.PrefKeys.Achievement1, "ach.zombies", 3, ScoringObjectType.Zombie),
				Achievement<Achievement>(t, "Hungry", PlayerPrefsExt.PrefKeys.Achievement2, "ach.food", 2, ScoringObjectType.Food),
				Achievement<LevelupAchievement>(t, "Grown up", PlayerPrefsExt.PrefKeys.Achievement3, "ach.levelup", 3),
			};

			game.unlockableItems = new[]
			{
				new GameManager.UnlockableItemBinding { item = store._items[1], map = GameManager.MapType.Map1_Bush, ability = GameManager.PlayerAbilities.Canister1 },
			};
			// An empty array, so the free version locks no map.
			game.freeVersionLocked = new GameManager.MapType[0];
			game.xpBallPrefab = Prefabs.XPBall();
			game.defaultSpawnPool = Build.Add<PathologicalGames.SpawnPool>("DefaultPool", t);
			return game;
		}

		static Mission Mission(Transform parent, GameManager.MissionKeys key, GameManager.MissionKeys linked, string label, int targetScore, params TaskSpec[] tasks)
		{
			// The enum name becomes the object name, for example "Mission11".
			var mission = Build.Add<Mission>(key.ToString(), parent);
			mission.missionKey = key;
			mission.linkedMissionKey = linked;
			mission.mapType = GameManager.MapType.Map1_Bush;
			mission.label = label;
			mission.targetScore = targetScore;
			mission.missionType = global::Mission.MissionType.Regular;
			// There is one ScoringObjectTask component per spec, all on the mission's own object.
			// Mission11 gets three, and Mission12 and Mission13 get one each.
			mission.tasks = new Task[tasks.Length];
			for (int i = 0; i < tasks.Length; i++)
			{
				var task = mission.gameObject.AddComponent<ScoringObjectTask>();
				// Every task built here is an Activate task.
				task.taskType = global::Task.TaskType.Activate;
				task.scoringObject = tasks[i].type;
				task.amount = tasks[i].amount;
				mission.tasks[i] = task;
			}
			return mission;
		}

		struct TaskSpec { public ScoringObjectType type; public int amount; }

		/// <summary>
		/// This method shares its name with the Task type, so type references inside Levels use
		/// global::Task. Likewise, the Mission method forces global::Mission.
		/// </summary>
		static TaskSpec Task(ScoringObjectType type, int amount) { return new TaskSpec { type = type, amount = amount }; }

		/// <summary>
		/// T picks the component added, but the return type is the Achievement base.
		/// </summary>
		static Achievement Achievement<T>(Transform parent, string name, PlayerPrefsExt.PrefKeys key, string id, int count, params ScoringObjectType[] types) where T : Achievement
		{
			var a = Build.Add<T>(name, parent);
			a.displayName = name;
			a.linkedPrefKey = key;
			a.androidIDFree = id;
			a.count = count;
			a.scoringObjects = types;
			return a;
		}
	}
}
