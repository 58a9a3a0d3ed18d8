// The host's part: level 1, the menu, as its scene file would hold it.
using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		/// <summary>
		/// Wires the menu scene: a MenuState whose screen fields hold the title, episode select,
		/// level select and loading panels and the settings popup. Handlers are method-name strings
		/// on state or GameRoot.Sound, so a renamed method is not caught at compile time. The typed
		/// click command finds objects by these names with GameObject.Find, so they should stay
		/// distinct.
		/// </summary>
		static void BuildMenu()
		{
			var state = Build.Add<MenuState>("MenuState");
			state.stateType = StateEnum.Menu;
			state.stateUI = Build.Add<UIRoot>("MenuUI");
			var ui = state.stateUI.transform;
			Build.Add<Camera>("MenuCamera").gameObject.tag = "MainCamera";

			// Title
			state.titleScreen = Build.Panel<MenuPanel>("TitleScreen", ui);
			var title = state.titleScreen.transform;
			Build.Label("TitleLabel", title, "Main menu");
			Build.Button("PlayButton", title, state, "OnPlayPressed");
			Build.Button("SettingsButton", title, state, "ShowSettingsPopup");
			Build.Button("HighscoreButton", title, state, "OnHighscorePressed");
			Build.Button("AchievementsButton", title, state, "ShowAchievementUI");
			Build.Button("ProVersionButton", title, state, "OpenProVersion");
			// These two labels follow members of state named by string, unlike the XP label below,
			// which follows a stored preference key.
			Build.Bind<BindLabelValue>(Build.Label("EnergyLabel", title), state, "energyLabel", "Energy {0}");
			Build.Bind<BindLabelValue>(Build.Label("RechargeLabel", title), state, "rechargeTimer", "Next energy in {0}");
			var xp = Build.Label("XPLabel", title).gameObject.AddComponent<BindPrefInt>();
			xp.bindedKey = PlayerPrefsExt.PrefKeys.XP;
			xp.textFormat = "XP {0}";
			var best = Build.Label("HighscoreLabel", title).gameObject.AddComponent<HighscoreLabel>();
			best.mapType = GameManager.MapType.Map1_Bush;
			best.format = "Best {0} (rank {1})";

			// Episode select
			state.episodeSelectScreen = Build.Panel<MenuPanel>("EpisodeSelect", ui);
			// prevScreen links each screen to the one before it: level select back to episode
			// select, and episode select back to title.
			state.episodeSelectScreen.prevScreen = state.titleScreen;
			var episodes = state.episodeSelectScreen.transform;
			// OnEpisodeSelect goes into this button's onClick list, which EventDelegate.Execute
			// runs in list order; the insert below puts EpisodeButton.OnClick at index 0, ahead of
			// it.
			var map1 = Build.Button("Map1Button", episodes, state, "OnEpisodeSelect").gameObject.AddComponent<EpisodeButton>();
			map1.linkedMapType = GameManager.MapType.Map1_Bush;
			// The map is selected before the level select reads it (the button's own OnClick comes after its delegates).
			map1.GetComponent<UIButton>().onClick.Insert(0, new EventDelegate(map1, "OnClick"));
			// Each map button carries its own score, stars, rank, lock and buy widgets as
			// children.
			map1.scoreLabel = Build.Label("Map1Score", map1.transform);
			map1.starLabel = Build.Label("Map1Stars", map1.transform);
			map1.gameCenterPlaceLabel = Build.Label("Map1Rank", map1.transform);
			map1.lockIcon = Build.Sprite("Map1Lock", map1.transform, "lock").gameObject;
			map1.buyButton = Build.Button("Map1BuyButton", map1.transform).gameObject.AddComponent<PurchaseStoreItemButton>();
			Build.Button("EpisodeBackButton", episodes, state, "OnBackPressed");

			// Level select
			var panel = state.levelSelectScreen = Build.Panel<MissionPanel>("LevelSelect", ui);
			panel.prevScreen = state.episodeSelectScreen;
			var levels = panel.transform;
			panel.titleLabel = Build.Label("LevelSelectTitle", levels, "Bush");
			panel.regalPanel = Build.Add<RegalPanel>("RegalPanel", levels);
			var regal = panel.regalPanel.transform;
			// The array has one entry, so Canister1 is the only ability given an icon here.
			panel.regalPanel.regalIconsBinding = new[]
			{
				new RegalPanel.AbilityIconBinding { ability = GameManager.PlayerAbilities.Canister1, icon = Build.Sprite("RegalCanister", regal, "canister") },
			};
			panel.regalPanel.progressLabel = Build.Label("RegalProgress", regal);
			panel.regalPanel.completeAnimation = Build.Sprite("RegalComplete", regal, "regal_complete").gameObject;
			panel.unlockRegalButton = Build.Button("UnlockRegalButton", levels).gameObject.AddComponent<PurchaseStoreItemButton>();
			// One MissionButton per mission of Map1_Bush, in the order the list returns them; an
			// empty list still allocates an empty missionButtons array.
			var missions = GameRoot.Game.GetMissionsForMap(GameManager.MapType.Map1_Bush);
			panel.missionButtons = new MissionButton[missions.Length];
			for (int i = 0; i < missions.Length; i++)
				panel.missionButtons[i] = MissionButton(levels, missions[i].missionKey);
			var energyButton = Build.Button("BuyEnergyButton", levels);
			energyButton.gameObject.AddComponent<PurchaseEnergyButton>();
			// Index 0 requires the store to hold at least one item, or this throws
			// IndexOutOfRangeException while the menu is built.
			energyButton.gameObject.AddComponent<PurchaseStoreItemButton>().storeItem = GameRoot.Store._items[0];
			panel.purchaseEnergyButton = energyButton;
			// The start button both calls OnStartMission on state and carries StartMissionButton,
			// whose energyShortIcon child is set next.
			var start = Build.Button("StartButton", levels, state, "OnStartMission").gameObject.AddComponent<StartMissionButton>();
			start.energyShortIcon = Build.Sprite("StartEnergyShort", start.transform, "energy_short").gameObject;
			Build.Button("LevelBackButton", levels, state, "OnBackPressed");

			// Loading: the show tween's end is what leads to OnLoadingLabelShown
			state.loadingScreen = Build.Panel<MenuPanel>("LoadingScreen", ui);
			Build.Label("LoadingLabel", state.loadingScreen.transform, "Loading...");
			// GetComponent returns null if the panel has no TweenPosition, and the Add would then
			// throw. UITweener runs onFinished when its factor reaches either end, so
			// OnLoadingLabelShown also runs after a reverse play.
			state.loadingScreen.GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(state, "OnLoadingLabelShown"));

			// Settings
			state.settingsPopup = Build.Panel<MenuPanel>("SettingsPopup", ui);
			var settings = state.settingsPopup.transform;
			// Music is switched on GameRoot.Sound directly, and the label beside it reads that
			// object's isMusicEnabled.
			Build.Button("MusicButton", settings, GameRoot.Sound, "SwitchMusicState");
			Build.Bind<BindLabelValue>(Build.Label("MusicLabel", settings), GameRoot.Sound, "isMusicEnabled", "Music on: {0}");
			Build.Button("RestoreButton", settings, state, "OnRestorePurchase");
			Build.Button("ResetProgressButton", settings, state, "OnResetProgress");
			// Closing calls the same ShowSettingsPopup handler that the title screen's Settings
			// button uses.
			Build.Button("CloseSettingsButton", settings, state, "ShowSettingsPopup");
		}

		/// <summary>
		/// Every child is named from the key's enum name, so for a key named K the objects are
		/// KButton, KStars, KStar1 to KStar3, KLock, KLabel, KScore and KEnergyShort.
		/// </summary>
		static MissionButton MissionButton(Transform parent, GameManager.MissionKeys key)
		{
			var button = Build.Button(key + "Button", parent).gameObject.AddComponent<MissionButton>();
			var t = button.transform;
			button.missionKey = key;
			button.manualRefresh = true;
			button.starContainer = Build.Obj(key + "Stars", t);
			// There are always three stars, named from 1 to 3 while the array is indexed 0 to 2.
			button.stars = new GameObject[3];
			for (int i = 0; i < 3; i++)
				button.stars[i] = Build.Sprite(key + "Star" + (i + 1), button.starContainer.transform, "star").gameObject;
			button.lockIcon = Build.Sprite(key + "Lock", t, "lock").gameObject;
			button.levelLabel = Build.Label(key + "Label", t);
			button.scoreLabel = Build.Label(key + "Score", t);
			button.energyShortIcon = Build.Sprite(key + "EnergyShort", t, "energy_short").gameObject;
			return button;
		}
	}
}
