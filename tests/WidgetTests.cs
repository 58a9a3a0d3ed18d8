/*
 * Checks the menu widgets one at a time: bound labels and bars, pref unlocks, the debug HUD,
 * health bar, character select, tweened panels, task and mission rows, the regal panel, the task
 * popup and the end-game counters. Most tests build a widget on an inactive object from Off, wire
 * its fields, then activate it, so its start-up code sees the wiring. Others drive the booted menu
 * through TestHost. Engine.Step and Engine.Run advance frames or time. Most tests end by checking
 * that nothing threw, while the bar test expects a cast failure.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WidgetTests
	{
		// Inactive, so fields are wired before Awake and OnEnable, as a scene does.
		static GameObject Off(string name, Transform parent = null)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>
		/// Find sees only active objects, so the label must be active here or the call fails on
		/// null.
		/// </summary>
		static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

		[Fact]
		public void MenuLabelsFollowTheirSourceEachFrameAndThePrefOfTheirKey()
		{
			TestHost.Boot();
			Assert.Equal("Energy 5/5", Text("EnergyLabel"));
			// At full energy the recharge label is empty. Once one unit is used it shows a
			// countdown beginning with 00:.
			Assert.Equal("", Text("RechargeLabel"));
			Assert.Equal("XP 0", Text("XPLabel"));
			GameRoot.Game.ConsumeEnergy();
			Engine.Step();
			Assert.Equal("Energy 4/5", Text("EnergyLabel"));
			Assert.StartsWith("Next energy in 00:", Text("RechargeLabel"));
			PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.XP, 7);
			// The XP label follows the pref as soon as it is set, with no Step in between.
			Assert.Equal("XP 7", Text("XPLabel"));
			var xp = GameObject.Find("XPLabel").GetComponent<UILabel>();
			Object.Destroy(xp.gameObject);
			Engine.Step();
			PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.XP, 8);
			// Once its object is destroyed, the label must stop following the pref, so the old C#
			// reference still reads 7.
			Assert.Equal("XP 7", xp.text);
			TestHost.NoExceptions();
		}

		[Fact]
		public void BoundBarAndLabelReadTheirSourceAndAnIntSourceFailsTheBar()
		{
			TestHost.Boot();
			var state = TestHost.Find<MenuState>();
			var go = Off("EnergyBar");
			go.AddComponent<BindValueToProgressBar>().source = new PropertyReference(state, "energyPercent");
			var label = go.AddComponent<UILabel>();
			label.text = "Level {0}";
			var bind = go.AddComponent<BindLabelValue>();
			bind.source = new PropertyReference(GameRoot.Game, "level");
			bind.textFormat = "";
			go.SetActive(true);
			Engine.Step();
			// energyPercent is 1 at full energy and 0.8 after one of five units is used, matching
			// 4/5 and checked to three places.
			Assert.Equal(1f, go.GetComponent<UISlider>().value);
			// With textFormat empty, the test expects the label's own Level {0} text to serve as
			// the format, giving Level 0.
			Assert.Equal("Level 0", label.text);
			GameRoot.Game.ConsumeEnergy();
			Engine.Step();
			Assert.Equal(0.8f, go.GetComponent<UISlider>().value, 3);
			TestHost.NoExceptions();

			// Pointing the bar at level, an int, is expected to raise InvalidCastException on the
			// next Step, as the first recorded exception.
			go.GetComponent<BindValueToProgressBar>().source = new PropertyReference(GameRoot.Game, "level");
			Engine.Step();
			Assert.IsType<System.InvalidCastException>(Engine.Exceptions[0]);
		}

		[Fact]
		public void UnlockByPrefLocksBelowItsThresholdAndCatchesUpOnEnable()
		{
			TestHost.Boot();
			var go = Off("Unlockable");
			var unlock = go.AddComponent<UnlockByPref>();
			unlock.prefKey = PlayerPrefsExt.PrefKeys.XP;
			unlock.minUnlockValue = 5;
			unlock.showWhenLocked = new[] { new GameObject("LockIcon") };
			unlock.showWhenUnlocked = new GameObject[0];
			go.SetActive(true);
			Engine.Step();
			// XP starts below minUnlockValue 5, so the widget is locked.
			Assert.True(unlock.locked);
			go.SetActive(false);
			PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.XP, 5);
			// XP is raised to exactly 5 while the object is off. Enabling it again unlocks and
			// hides the lock icon with no Step, so the check runs on enable and the threshold
			// itself counts as unlocked.
			go.SetActive(true);
			Assert.False(unlock.locked);
			Assert.False(unlock.showWhenLocked[0].activeSelf);
			TestHost.NoExceptions();
		}

		[Fact]
		public void DebugHudKeepsTheNewestLineOfEachFilteredCategoryAndTheFpsAndSilentRemovesIt()
		{
			Engine.Reset();
			var go = Off("HUD");
			go.AddComponent<UILabel>();
			var hud = go.AddComponent<DebugHUD>();
			// Only the FPS and game categories pass. The second game line replaces the first, and
			// both the other line and the uncategorised one are dropped.
			hud.filterCategories = new[] { "FPS", "game" };
			go.SetActive(true);
			DebugHUD.Log("game", "first");
			DebugHUD.Log("game", "second");
			DebugHUD.Log("other", "dropped");
			DebugHUD.Log("dropped too");
			Engine.Run(0.6f);
			var text = go.GetComponent<UILabel>().text;
			Assert.Contains("second\n", text);
			// After 0.6 s the FPS line is expected to read 50.00, with two decimals.
			Assert.Contains("50.00 FPS\n", text);
			Assert.DoesNotContain("first", text);
			Assert.DoesNotContain("dropped", text);

			var quiet = Off("QuietHUD");
			quiet.AddComponent<UILabel>();
			// A silent HUD removes its own object once enabled, so after one Step it compares
			// equal to null.
			quiet.AddComponent<DebugHUD>().silent = true;
			quiet.SetActive(true);
			Engine.Step();
			Assert.True(quiet == null);
			TestHost.NoExceptions();
		}

		[Fact]
		public void HealthBarGrowsByAHeartPerCanisterAndTheLevelLabelShowsTheLevelOutOfFifty()
		{
			TestHost.Boot();
			var go = Off("HealthBar");
			var bar = go.AddComponent<ResizableHealthBar>();
			bar.healthBar = go.AddComponent<UISprite>();
			bar.healthBar.leftAnchor.absolute = 5;
			go.AddComponent<LevelProgressLabel>();
			go.SetActive(true);
			// With the left anchor at 5, the right anchor is 35 before any canister. Canister1
			// widens it at once by 10, to 45.
			Assert.Equal(35, bar.healthBar.rightAnchor.absolute);
			// LevelProgressLabel needs a UILabel on the same object to write 0/50, so its presence
			// here shows the component adds or finds one.
			Assert.Equal("0/50", go.GetComponent<UILabel>().text);
			GameRoot.Game.AddAbility(GameManager.PlayerAbilities.Canister1);
			Assert.Equal(45, bar.healthBar.rightAnchor.absolute);
			TestHost.NoExceptions();
		}

		[Fact]
		public void CharacterSelectShowsOneCharacterAndTurnsTheArrowsOffAtTheEnds()
		{
			TestHost.Boot();
			Debug.Lines.Clear();
			var go = Off("CharacterSelect");
			var screen = go.AddComponent<CharacterSelectScreen>();
			screen.characters = new CharacterSelectScreen.CharacterBinding[3];
			for (int i = 0; i < 3; i++)
				screen.characters[i] = new CharacterSelectScreen.CharacterBinding { uiObject = new GameObject("Character" + i) };
			screen.buttonLeft = new GameObject("Left").AddComponent<UIButton>();
			screen.buttonRight = new GameObject("Right").AddComponent<UIButton>();
			screen.goButton = new GameObject("Go");
			screen.proButton = new GameObject("Pro");
			go.SetActive(true);
			Engine.Step();
			// Shown writes 1 or 0 for each character's visibility, then < and > for whichever
			// arrow buttons are enabled.
			string Shown() { return string.Concat(System.Array.ConvertAll(screen.characters, c => c.uiObject.activeSelf ? "1" : "0")) + (screen.buttonLeft.isEnabled ? "<" : "") + (screen.buttonRight.isEnabled ? ">" : ""); }
			// The screen opens on the first character with only the right arrow, Go shown and Pro
			// hidden.
			Assert.Equal("100>", Shown());
			Assert.True(screen.goButton.activeSelf && !screen.proButton.activeSelf);
			screen.OnScrollRight();
			screen.OnScrollRight();
			screen.OnScrollRight();
			// Three right scrolls over three characters stop at the last one, so the extra scroll
			// changes nothing. One left scroll then brings the middle character back with both
			// arrows.
			Assert.Equal("001<", Shown());
			screen.OnScrollLeft();
			Assert.Equal("010<>", Shown());
			Assert.True(TestHost.Logged("GameManager > selected player type: DefautlPlayer"));
		}

		/// <summary>
		/// Builds an inactive panel whose TweenPosition, in the given group, runs from y -100 to
		/// the origin over duration. The origin then means shown and y -100 means hidden.
		/// </summary>
		static T Panel<T>(string name, int group, float duration, Transform parent = null) where T : MenuPanel
		{
			var go = Off(name, parent);
			var tween = go.AddComponent<TweenPosition>();
			tween.tweenGroup = group;
			tween.duration = duration;
			tween.from = new Vector3(0, -100, 0);
			tween.to = Vector3.zero;
			return go.AddComponent<T>();
		}

		[Fact]
		public void MenuPanelsTweenInAndOutWithTheirShowOrHideGroupOrAtOnce()
		{
			Engine.Reset();
			var shown = Panel<MenuPanel>("Shown", 0, 0.5f);
			shown.showTweenGroup = 0;
			var child = new GameObject("Child").AddComponent<TweenPosition>();
			child.transform.SetParent(shown.transform, false);
			child.duration = 1f;
			child.to = Vector3.one;
			shown.gameObject.SetActive(true);
			// Activating the panel alone leaves it at the tween's start and the child tween
			// disabled.
			Assert.Equal(new Vector3(0, -100, 0), shown.transform.localPosition);
			Assert.False(child.enabled);
			shown.Show();
			Engine.Run(0.6f);
			Assert.Equal(Vector3.zero, shown.transform.localPosition);
			Engine.Run(0.5f);
			// Show plays group 0 and reaches the origin by 0.6 s. The one-second child tween, with
			// its group left unset, ends at Vector3.one by 1.1 s.
			Assert.Equal(Vector3.one, child.transform.localPosition);
			shown.Hide();
			Engine.Run(0.6f);
			// Hide keeps the object active until its reversed tweens finish, then deactivates it
			// between 0.6 s and 1.1 s.
			Assert.True(shown.gameObject.activeSelf);
			Engine.Run(0.5f);
			Assert.False(shown.gameObject.activeSelf);
			shown.ShowImmediate();
			Assert.Equal(Vector3.one, child.transform.localPosition);
			shown.HideImmediate();
			Assert.False(shown.gameObject.activeSelf);
			// HideImmediate deactivates at once and puts the panel back at the tween's start,
			// where ShowImmediate had jumped the child to its end.
			Assert.Equal(new Vector3(0, -100, 0), shown.transform.localPosition);

			var hidden = Panel<MenuPanel>("Hidden", 1, 0.5f);
			hidden.hideTweenGroup = 1;
			// With hideTweenGroup 1, HideImmediate right after Show still leaves the panel on at
			// 0.4 s and off by 0.6 s, after the 0.5 s group-1 tween.
			hidden.Show();
			hidden.HideImmediate();
			Engine.Run(0.4f);
			Assert.True(hidden.gameObject.activeSelf);
			Engine.Run(0.2f);
			Assert.False(hidden.gameObject.activeSelf);
			TestHost.NoExceptions();
		}

		[Fact]
		public void IntermissionSwitchesBetweenItsLoadingAndLocationOverlays()
		{
			Engine.Reset();
			var panel = Off("Intermission").AddComponent<IntermissionPanel>();
			panel.loadingOverlay = Panel<LoadingPanel>("Loading", 0, 0.5f, panel.transform);
			panel.loadingOverlay.showTweenGroup = 0;
			panel.loadingOverlay.loadingLabel = Off("LoadingLabel", panel.loadingOverlay.transform);
			panel.locationsOverlay = Panel<MenuPanel>("Locations", 0, 0.5f, panel.transform);
			panel.locationsOverlay.showTweenGroup = 0;
			// LoadingState activates the panel, keeps the locations overlay off and shows the
			// loading label, then tweens the loading overlay in.
			panel.LoadingState();
			Assert.True(panel.gameObject.activeSelf);
			Assert.False(panel.locationsOverlay.gameObject.activeSelf);
			Assert.True(panel.loadingOverlay.loadingLabel.activeSelf);
			Engine.Run(0.6f);
			Assert.Equal(Vector3.zero, panel.loadingOverlay.transform.localPosition);
			// IntermissionState turns the locations overlay on at once, and the loading overlay
			// goes off once the 0.5 s tweens are done.
			panel.IntermissionState();
			Assert.True(panel.locationsOverlay.gameObject.activeSelf);
			Engine.Run(0.6f);
			Assert.False(panel.loadingOverlay.gameObject.activeSelf);
			Assert.Equal(Vector3.zero, panel.locationsOverlay.transform.localPosition);
			TestHost.NoExceptions();
		}

		/// <summary>
		/// Gives a row a caption label on itself, a progress label on its own object, and one icon
		/// each for Kill and Activate. The task type then decides which icon shows.
		/// </summary>
		static TaskListItem Row(string name, Transform parent = null)
		{
			var item = new GameObject(name).AddComponent<TaskListItem>();
			if (parent != null) item.transform.SetParent(parent, false);
			item.captionLabel = item.gameObject.AddComponent<UILabel>();
			item.progressLabel = new GameObject(name + "Progress").AddComponent<UILabel>();
			item.icons = new[]
			{
				new TaskListItem.TaskIconBinding { taskType = Task.TaskType.Kill, icon = new GameObject(name + "Kill") },
				new TaskListItem.TaskIconBinding { taskType = Task.TaskType.Activate, icon = new GameObject(name + "Activate") },
			};
			return item;
		}

		[Fact]
		public void MissionInfoRowsShowTheTasksAndAnAchievementRowItsProgressAndTabsShowOnePage()
		{
			TestHost.Boot();
			var info = new GameObject("MissionInfo").AddComponent<MissionInfoUI>();
			info.tasks = new[] { Row("Row0"), Row("Row1"), Row("Row2"), Row("Row3") };
			info.tasks[0].missionBasedIcon = new GameObject("Row0Icon").AddComponent<UISprite>();
			info.tasks[0].achievementIcon = new GameObject("Row0Achievement");
			info.FillData(GameRoot.Game.FindMissionWithKey(GameManager.MissionKeys.Mission11));
			var row = info.tasks[0];
			// Icons writes A for the achievement icon, K for the Kill icon and T for the Activate
			// icon.
			string Icons() { return (row.achievementIcon.activeSelf ? "A" : "") + (row.icons[0].icon.activeSelf ? "K" : "") + (row.icons[1].icon.activeSelf ? "T" : ""); }
			// Mission11's first task is an Activate task, so only T shows beside its caption, the
			// x 1 progress and the Food sprite. The fourth row is expected hidden.
			Assert.Equal("Activate 1 Something x 1 Food T", row.captionLabel.text + row.progressLabel.text + " " + row.missionBasedIcon.spriteName + " " + Icons());
			Assert.Equal(" x 1", info.tasks[2].progressLabel.text);
			Assert.False(info.tasks[3].gameObject.activeSelf);

			row.totalLabel = new GameObject("Total").AddComponent<UILabel>();
			row.achievementItemIcon = new GameObject("Item").AddComponent<UISprite>();
			var hunter = GameRoot.Game.achievements[0];
			hunter.Step();
			// After one Step the first achievement reads 1/3. Filled into the same row, it shows
			// only the achievement icon, with the x3 total and Zombie item sprite.
			row.FillData(hunter);
			Assert.Equal("Zombie hunter 1/3 x3 Zombie A", row.captionLabel.text + " " + row.progressLabel.text + " " + row.totalLabel.text + " " + row.achievementItemIcon.spriteName + " " + Icons());

			var tabs = new GameObject("Tabs").AddComponent<MissionTabs>();
			tabs.pages = new[] { new GameObject("Page1"), new GameObject("Page2") };
			// Showing page 2 and then page 1 leaves only the first page active.
			tabs.ShowPageMap2();
			tabs.ShowPageMap1();
			Assert.True(tabs.pages[0].activeSelf);
			Assert.False(tabs.pages[1].activeSelf);
			TestHost.NoExceptions();
		}

		[Fact]
		public void RegalPanelFillsToTheShareOfPlayedMissionsThenCompletesWhenAllArePlayed()
		{
			TestHost.Boot();
			var missions = GameRoot.Game.missions;
			missions[0].SaveScore(30);
			TestHost.Click("PlayButton");
			TestHost.Click("Map1Button");
			var regal = TestHost.Find<RegalPanel>();
			Engine.Run(0.3f);
			// With one of three missions scored, the fill animates toward 1/3. It is between 0.1
			// and 0.2 at 0.3 s and equals 1/3 by 1.3 s, shown as 33%.
			Assert.InRange(regal.regalIconsBinding[0].icon.fillAmount, 0.1f, 0.2f);
			Engine.Run(1f);
			Assert.Equal(1f / 3f, regal.regalIconsBinding[0].icon.fillAmount, 4);
			Assert.Equal("33%", regal.progressLabel.text);
			Assert.False(regal.completeAnimation.activeSelf);

			missions[1].SaveScore(20);
			missions[2].SaveScore(40);
			TestHost.Click("LevelBackButton");
			TestHost.Click("Map1Button");
			// With all three scored, the complete animation is still off at 5 s. By 5.5 s the fill
			// is 1, the label is empty, the animation is on and Canister1 has been granted.
			Engine.Run(5f);
			Assert.False(regal.completeAnimation.activeSelf);
			Engine.Run(0.5f);
			Assert.Equal(1f, regal.regalIconsBinding[0].icon.fillAmount);
			Assert.Equal("", regal.progressLabel.text);
			Assert.True(regal.completeAnimation.activeSelf);
			Assert.True(GameRoot.Game.HasPlayerAbility(GameManager.PlayerAbilities.Canister1));
			TestHost.NoExceptions();
		}

		[Fact]
		public void TaskProgressPopupShowsCaptionsAndHidesAfterItsTimeout()
		{
			TestHost.Boot();
			var go = Off("TaskProgress");
			var ui = go.AddComponent<TaskProgressUI>();
			ui.taskItem = Row("TaskRow", go.transform);
			ui.taskProgress = go.AddComponent<UISlider>();
			ui.progressCaption = new GameObject("Caption").AddComponent<UILabel>();
			ui.completeSound = AudioClip.Create("Ding", 0.5f);
			ui.showTween = go.AddComponent<TweenPosition>();
			ui.showTween.from = new Vector3(0, 100, 0);
			ui.showTween.duration = 0.5f;
			var task = new GameObject("Task").AddComponent<ScoringObjectTask>();
			task.amount = 10;

			// 0.34 of a ten-unit task shows as 3/10, and the row caption comes from the task's
			// amount.
			ui.ShowProgress(task, 0.34f);
			Assert.True(go.activeSelf);
			Assert.Equal(0.34f, ui.taskProgress.value);
			Assert.Equal("3/10 Activate 10 Something", ui.progressCaption.text + " " + ui.taskItem.captionLabel.text);
			Engine.Run(1.5f);
			Assert.Equal(Vector3.zero, go.transform.localPosition);
			ui.ShowNext(task, 0.5f);
			Assert.Equal("Next task", ui.progressCaption.text);
			Engine.Run(0.6f);
			// ShowNext sets Next task. At 0.6 s the show tween runs in reverse, and by 1.2 s the
			// popup is back at y 100.
			Assert.Equal(AnimationOrTween.Direction.Reverse, ui.showTween.direction);
			Engine.Run(0.6f);
			Assert.Equal(new Vector3(0, 100, 0), go.transform.localPosition);

			ui.ShowComplete(task);
			Assert.Equal(1f, ui.taskProgress.value);
			Assert.Equal("Task Complete!", ui.progressCaption.text);
			Assert.True(TestHost.Logged("[Sound] TaskProgress plays Ding"));
			ui.ShowProgress(GameRoot.Game.achievements[1], 0.5f);
			// A ShowProgress after ShowComplete keeps the Task Complete! caption and changes only
			// the row caption. Completing an achievement then uses its own caption.
			Assert.Equal("Task Complete! Hungry", ui.progressCaption.text + " " + ui.taskItem.captionLabel.text);
			ui.ShowComplete(GameRoot.Game.achievements[1]);
			Assert.Equal("Achievement Complete!", ui.progressCaption.text);
			TestHost.NoExceptions();
		}

		[Fact]
		public void EndGameCountersCountScoreThenGemsThenTimeAndTimeOutShowsZeros()
		{
			TestHost.Boot();
			GameRoot.Game.SelectMission(GameManager.MissionKeys.Mission11);
			var go = Off("EndGame");
			var end = go.AddComponent<EndGameUI>();
			end.stars = new[] { new GameObject("Star1"), new GameObject("Star2"), new GameObject("Star3") };
			end.resultLabel = new GameObject("Result").AddComponent<UILabel>();
			end.starsContainer = new GameObject("Stars");
			end.starAnimator = go.AddComponent<Animator>();
			end.nextMissionButton = new GameObject("Next").AddComponent<UIButton>();
			end.nextEpisodeButton = new GameObject("NextEpisode");
			end.hideWhenTimeout = new[] { new GameObject("Counters") };

			end.ShowResult(GameManager.EndGameType.Win, 900, 300, 90f);
			string Counters() { return end.scoreAnimated + " " + end.gemsAnimated + " " + end.timeAnimated; }
			// For a win with 900, 300 gems and 90 s, the counters read 0, 300 and 1:30 at once.
			// After 1 s they read 300, 0 and 1:30. After 2 s they read 600, 0 and 0:45. They reach
			// 900, 0 and 0:00 by 4 s.
			Assert.Equal("0 300 1:30", Counters());
			Engine.Run(1f);
			Assert.Equal("300 0 1:30", Counters());
			Engine.Run(1f);
			Assert.Equal("600 0 0:45", Counters());
			Engine.Run(2f);
			Assert.Equal("900 0 0:00", Counters());
			Assert.Equal(3, end.starAnimator.GetInteger("star count"));
			Assert.True(end.nextEpisodeButton.activeSelf);
			end.ShowResult(GameManager.EndGameType.Die, 0, 0, 90f);
			Engine.Run(1f);
			// A death with zero score and gems still counts the 90 s down to 0:00 within one
			// second.
			Assert.Equal("0 0 0:00", Counters());

			end.ShowResult(GameManager.EndGameType.TimeOut, 900, 300, 90f);
			Assert.Equal("Time out!", end.resultLabel.text);
			Assert.True(end.resultLabel.gameObject.activeSelf);
			// A timeout shows zeros at once without counting, turns every star and the animator
			// off, and hides the hideWhenTimeout objects.
			Assert.Equal("0 0 0:00", Counters());
			Assert.DoesNotContain(end.stars, s => s.activeSelf);
			Assert.False(end.starAnimator.enabled);
			Assert.False(end.hideWhenTimeout[0].activeSelf);
			TestHost.NoExceptions();
		}
	}
}
