// The host's part: level 2, the game, as its scene file would hold it.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		static void BuildGame()
		{
			// The GameState sits at the scene root, and every other object built below ends up in
			// one of its fields or calls back into one of its methods by name.
			var state = Build.Add<GameState>("GameState");
			state.stateType = StateEnum.Game;
			state.stateUI = Build.Add<UIRoot>("GameUI");
			var ui = state.stateUI.transform;
			var uiCamera = Build.Add<Camera>("UICamera", ui);
			uiCamera.orthographic = true;
			// orthographicSize is half the vertical view in world units, so setting it to half the
			// screen height makes one unit one pixel. On a 1080-pixel-high screen the size is 540,
			// so the joystick at x -480 sits 480 pixels left of centre.
			uiCamera.orthographicSize = Screen.height * 0.5f;
			// 1 << 5 is 32, so this camera draws only the UI layer.
			uiCamera.cullingMask = 1 << Build.UILayer;

			// The main camera follows the player; the level's cameraStart places it for the preview.
			var cameraObject = Build.Obj("MainCamera");
			// Unity's Camera.main looks up the camera by this tag.
			cameraObject.tag = "MainCamera";
			// The inverse mask draws every layer except the UI, so the two cameras split the
			// layers without overlap.
			cameraObject.AddComponent<Camera>().cullingMask = ~(1 << Build.UILayer);
			cameraObject.AddComponent<Animation>();
			state.goatCamera = cameraObject.AddComponent<GoatCamera>();

			// There is one binding, for the same player type set as the default on the next line.
			state.playerPrefabs = new[] { new GameState.PlayerBinding { playerType = GameManager.PlayerType.DefautlPlayer, prefab = Prefabs.Player() } };
			state.defaultPlayerType = GameManager.PlayerType.DefautlPlayer;
			state.gameEndEffectPrefab = Prefabs.Effect("GameEndEffect", 2f);
			state.minimap = Build.Add<NJGMap>("Minimap", ui);

			// HUD: score, time, health, pause
			var hud = Build.Obj("HUD", ui).transform;
			state.hudScreen = hud.gameObject;
			// The bound member is named by a string, so renaming score on GameState is not caught
			// at compile time. The value is written into the format's {0}, giving text like "Score
			// 12".
			Build.Bind<BindLabelValue>(Build.Label("ScoreLabel", hud), state, "score", "Score {0}");
			Build.Bind<BindLabelValue>(Build.Label("TimeLabel", hud), state, "timeLeft", "Time {0}");
			// The slider's object gets a progress-bar binder whose source is healthPercent on the
			// state, again by member name.
			Build.Add<UISlider>("HealthSlider", hud).gameObject.AddComponent<BindValueToProgressBar>().source = Build.Ref(state, "healthPercent");
			var hearts = Build.Add<ResizableHealthBar>("HealthBar", hud);
			hearts.healthBar = Build.Sprite("HealthHearts", hearts.transform, "heart");
			// Both horizontal anchors of the hearts sprite point at the HUD transform.
			hearts.healthBar.leftAnchor.target = hearts.healthBar.rightAnchor.target = hud;
			// The button has no handler of its own; its click calls OnPauseGame on the state by
			// method name.
			Build.Button("PauseButton", hud, state, "OnPauseGame");

			// The two control sets come back through out parameters and are handed to the on-foot
			// and vehicle states below as their uiElements.
			Controls(state, ui, out var onFootUI, out var vehicleUI);
			PauseScreen(state, ui);
			EndGamePopup(state, ui);
			TaskProgress(state, ui);
			Intermission(state, ui);

			var onFoot = Build.Add<OnFootState>("OnFootState");
			onFoot.uiElements = onFootUI;
			// The camera sits 6 behind and 3 above the target, looking at a point 1 above it.
			onFoot.cameraSetup = new GameplayState.CameraSetup { positionOffset = new Vector3(0f, 3f, -6f), lookOffset = new Vector3(0f, 1f, 0f) };
			var vehicle = Build.Add<VehicleState>("VehicleState");
			// Buggy matches the objectType the map gives its buggy's ScoringObject.
			vehicle.activatingScoringObject = ScoringObjectType.Buggy;
			vehicle.uiElements = vehicleUI;
			// The vehicle camera sits further back and higher than the on-foot one, at 9 behind
			// and 4 up.
			vehicle.cameraSetup = new GameplayState.CameraSetup { positionOffset = new Vector3(0f, 4f, -9f), lookOffset = new Vector3(0f, 1f, 0f) };
			// The player starts on foot, which is why the vehicle controls are switched off at the
			// end of Controls.
			state.defaultState = onFoot;
		}

		/// <summary>Keyboard off the phone, the on-screen joystick and buttons on it (the stand-in's platform is Android).</summary>
		static void Controls(GameState state, Transform ui, out GameObject[] onFootUI, out GameObject[] vehicleUI)
		{
			var controls = Build.Obj("Controls", ui).transform;
			state.controlsGroup = controls.gameObject;

			var keyboard = Build.Add<PlatformSpecific>("KeyboardControls", controls);
			// Both groups name the same platform and differ only in show, so one group is marked
			// to show on that platform and the other not.
			keyboard.platform = RuntimePlatform.Android;
			keyboard.show = false;
			keyboard.gameObject.AddComponent<KeyboardController>();

			var touch = Build.Add<PlatformSpecific>("TouchControls", controls);
			touch.platform = RuntimePlatform.Android;
			touch.show = true;
			var pad = touch.gameObject.AddComponent<JoystickAndButtonController>();
			var t = touch.transform;

			// The layer is set so the UI camera, which draws only layer 5, includes the joystick.
			// The position puts it in the lower left of the UI root.
			var joystick = Build.Obj("Joystick", t, new Vector3(-480f, -200f, 0f)).AddComponent<TouchJoystick>();
			joystick.gameObject.layer = Build.UILayer;
			joystick.back = Build.Sprite("JoystickBack", joystick.transform, "joystick_back");
			// The thumb is parented under the back sprite rather than the joystick, so it moves
			// with the back.
			joystick.thumb = Build.Sprite("JoystickThumb", joystick.back.transform, "joystick_thumb");
			// NGUI sends OnPress to the thumb's object; the trigger turns pressed and released
			// into calls to these two joystick methods.
			var thumb = joystick.thumb.gameObject.AddComponent<PressTrigger>();
			thumb.onPress.Add(new EventDelegate(joystick, "OnThumbPress"));
			thumb.onRelease.Add(new EventDelegate(joystick, "OnThumbRelease"));
			pad.joystick = joystick;

			// These buttons get no target, so their onClick stays empty; the controller holds them
			// in its fields.
			pad.fireButton = Build.Button("FireButton", t);
			pad.jumpButton = Build.Button("JumpButton", t);
			pad.gasButton = Build.Button("GasButton", t);
			pad.breakButton = Build.Button("BrakeButton", t);
			pad.steerLeft = Build.Button("SteerLeftButton", t);
			pad.steerRight = Build.Button("SteerRightButton", t);
			// The on-foot set is the joystick plus fire and jump. The steering and pedal buttons
			// belong only to the vehicle set.
			onFootUI = new[] { joystick.gameObject, pad.fireButton.gameObject, pad.jumpButton.gameObject };
			// Leaving the vehicle calls ResetPlayerState on the game state.
			var leave = Build.Button("LeaveVehicleButton", t, state, "ResetPlayerState");
			vehicleUI = new[] { pad.gasButton.gameObject, pad.breakButton.gameObject, pad.steerLeft.gameObject, pad.steerRight.gameObject, leave.gameObject };
			// Every vehicle control starts inactive, matching the on-foot default state.
			foreach (var go in vehicleUI) go.SetActive(false);
		}

		static void PauseScreen(GameState state, Transform ui)
		{
			// Build.Panel adds a show tween in group 0 that slides the panel up from y -800 to its
			// place.
			state.pauseScreen = Build.Panel<MenuPanel>("PauseScreen", ui);
			var pause = state.pauseScreen.transform;
			Build.Label("PauseTitle", pause, "Paused");
			// The same missionLabel member also feeds the locations overlay's label in
			// Intermission.
			Build.Bind<BindLabelValue>(Build.Label("PauseMissionLabel", pause), state, "missionLabel", "Mission: {0}");
			Build.Button("ContinueButton", pause, state, "OnContinueGame");
			Build.Button("PauseRestartButton", pause, state, "OnRestartLevel");
			Build.Button("PauseMenuButton", pause, state, "OnReturnToMenu");
			Build.Button("EndGameButton", pause, state, "OnEndGame");
		}

		static void EndGamePopup(GameState state, Transform ui)
		{
			// The popup is stored on the state and kept in a local for wiring its children.
			var popup = state.endGamePopup = Build.Add<EndGameUI>("EndGamePopup", ui);
			var t = popup.transform;
			popup.resultLabel = Build.Label("EndResultLabel", t);
			popup.starsContainer = Build.Obj("EndStars", t);
			popup.starAnimator = popup.starsContainer.AddComponent<Animator>();
			popup.stars = new GameObject[3];
			// The star names run EndStar1 to EndStar3 because of i + 1.
			for (int i = 0; i < 3; i++)
				popup.stars[i] = Build.Sprite("EndStar" + (i + 1), popup.starsContainer.transform, "star").gameObject;
			// These three labels bind to the popup's animated members, not to the state, so they
			// show whatever values the popup animates.
			Build.Bind<BindLabelValue>(Build.Label("EndScoreLabel", t), popup, "scoreAnimated", "Score {0}");
			var points = Build.Bind<BindLabelValue>(Build.Label("EndPointsLabel", t), popup, "gemsAnimated", "Points {0}");
			var time = Build.Bind<BindLabelValue>(Build.Label("EndTimeLabel", t), popup, "timeAnimated", "Time {0}");
			// Only the points and time labels are listed here; the score label is not.
			popup.hideWhenTimeout = new[] { points.gameObject, time.gameObject };
			popup.nextMissionButton = Build.Button("NextMissionButton", t, state, "OnLoadNextMission");
			// nextEpisodeButton is kept as a GameObject, and its click goes to the menu just like
			// the menu button's.
			popup.nextEpisodeButton = Build.Button("NextEpisodeButton", t, state, "OnReturnToMenu").gameObject;
			Build.Button("EndRestartButton", t, state, "OnRestartLevel");
			Build.Button("EndMenuButton", t, state, "OnReturnToMenu");
		}

		/// <summary>The task popup slides in from above the screen and back out.</summary>
		static void TaskProgress(GameState state, Transform ui)
		{
			var popup = state.taskProgressUI = Build.Add<TaskProgressUI>("TaskProgress", ui);
			var t = popup.transform;
			popup.showTween = popup.gameObject.AddComponent<TweenPosition>();
			// The tween runs from y 800 to y 300. With a 1080-pixel screen the half-height is 540,
			// so 800 lies above the top edge and 300 lies inside it.
			popup.showTween.from = new Vector3(0f, 800f, 0f);
			popup.showTween.to = new Vector3(0f, 300f, 0f);
			popup.showTween.duration = 0.25f;
			// The tween is switched off so it does not play on its own when the level starts.
			popup.showTween.enabled = false;
			// The popup is placed at the tween's start so it waits off screen until the tween is
			// played.
			t.localPosition = popup.showTween.from;
			popup.completeSound = Build.Clip("TaskComplete", 1f);
			popup.taskProgress = Build.Add<UISlider>("TaskSlider", t);
			popup.progressCaption = Build.Label("TaskProgressCaption", t);

			var item = popup.taskItem = Build.Add<TaskListItem>("TaskItem", t);
			item.captionLabel = Build.Label("TaskCaption", item.transform);
			item.progressLabel = Build.Label("TaskAmount", item.transform);
			// The icon's sprite name is left empty here.
			item.missionBasedIcon = Build.Sprite("TaskIcon", item.transform, "");
			item.achievementIcon = Build.Sprite("TaskAchievementIcon", item.transform, "achievement").gameObject;
			// Each binding pairs a task type with its own sprite object under the item.
			item.icons = new[]
			{
				new TaskListItem.TaskIconBinding { taskType = global::Task.TaskType.Kill, icon = Build.Sprite("TaskKillIcon", item.transform, "kill").gameObject },
				new TaskListItem.TaskIconBinding { taskType = global::Task.TaskType.Activate, icon = Build.Sprite("TaskActivateIcon", item.transform, "activate").gameObject },
			};
		}

		/// <summary>Loading overlay (its show tween's end loads the level setup), then the locations overlay with Go.</summary>
		static void Intermission(GameState state, Transform ui)
		{
			// Build.Panel gives the intermission panel and both nested overlays a show tween in
			// group 0. The TweenGroup calls below move the overlays' tweens to groups 1 and 2.
			var panel = state.intermissionPanel = Build.Panel<IntermissionPanel>("Intermission", ui);
			var loading = panel.loadingOverlay = Build.Panel<LoadingPanel>("LoadingOverlay", panel.transform);
			// When the loading overlay's tween finishes, it calls OnStartLevelLoading on the
			// state.
			TweenGroup(loading, 1).onFinished.Add(new EventDelegate(state, "OnStartLevelLoading"));
			loading.loadingLabel = Build.Label("GameLoadingLabel", loading.transform, "Loading level...").gameObject;

			var locations = panel.locationsOverlay = Build.Panel<MenuPanel>("LocationsOverlay", panel.transform);
			TweenGroup(locations, 2);
			Build.Bind<BindLabelValue>(Build.Label("LocationMissionLabel", locations.transform), state, "missionLabel", "Mission: {0}");
			// Go carries two delegates, StartPlaying and then OnMissionStart, and NGUI runs the
			// onClick list in the order the delegates were added.
			var go = Build.Button("GoButton", locations.transform, state, "StartPlaying");
			go.onClick.Add(new EventDelegate(state, "OnMissionStart"));
		}

		/// <summary>Moves a nested panel's show tween to its own group, so the outer panel doesn't play it.</summary>
		static TweenPosition TweenGroup(MenuPanel panel, int group)
		{
			// This finds the TweenPosition that Build.Panel added; for a panel built any other way
			// the lookup would return null.
			var tween = panel.GetComponent<TweenPosition>();
			// The panel's group and its tween's group are set together so the panel still plays
			// its own tween.
			panel.showTweenGroup = tween.tweenGroup = group;
			return tween;
		}
	}

	/// <summary>Forwards NGUI's press and release on its object to delegates, as a scene's event trigger does.</summary>
	public class PressTrigger : MonoBehaviour
	{
		public List<EventDelegate> onPress = new List<EventDelegate>();
		public List<EventDelegate> onRelease = new List<EventDelegate>();

		void OnPress(bool pressed)
		{
			// The bool picks the list, so a single OnPress message serves both press and release.
			EventDelegate.Execute(pressed ? onPress : onRelease);
		}
	}
}
