// The start's jobs as the example's levels join them: menu and settings, starting a mission, pause, ending.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		/// <summary>
		/// The check uses GameObject.Find, so an object counts as shown only while it is active.
		/// </summary>
		static bool Active(string name) { return GameObject.Find(name) != null; }

		/// <summary>Title → play → episode → level select → start; runs until the mission's intermission shows.</summary>
		static void StartMission()
		{
			// Each click already steps one frame; the run that follows waits for the game level to
			// load and the intermission to appear.
			TestHost.Click("PlayButton");
			TestHost.Click("Map1Button");
			TestHost.Click("StartButton");
			Engine.Run(1f);
		}

		/// <summary>
		/// Presses Go on the intermission and runs half a second, after which the tests expect the
		/// controls unlocked and the HUD shown.
		/// </summary>
		static void Go()
		{
			TestHost.Click("GoButton");
			Engine.Run(0.5f);
		}

		/// <summary>Pause, end the game from the pause menu, and wait for the end popup.</summary>
		static void EndFromPause()
		{
			// The popup is checked only after 1.1 s, because it is not yet active at the moment of
			// the click (see the test that ends from the pause menu).
			TestHost.Click("PauseButton");
			TestHost.Click("EndGameButton");
			Engine.Run(1.1f);
		}

		[Fact]
		public void MenuScreensSettingsAndServicesAnswerTheirButtons()
		{
			// The first boot clears the prefs file and XP is set to 12. The second boot keeps that
			// file, so the reset further down can be seen to bring XP back to 0.
			TestHost.Boot();
			PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.XP, 12);
			TestHost.Boot(keepPrefs: true);
			TestHost.Click("PlayButton");
			Engine.Run(0.5f);
			Assert.True(Active("EpisodeSelect") && !Active("TitleScreen"));
			TestHost.Click("Map1Button");
			Engine.Run(0.5f);
			Assert.Equal(GameManager.MapType.Map1_Bush, GameRoot.Game.selectedMapType);
			Assert.True(Active("LevelSelect") && !Active("EpisodeSelect"));
			// With no mission scored yet, only Mission11 is enabled on the level select.
			Assert.True(GameObject.Find("Mission11Button").GetComponent<UIButton>().isEnabled);
			Assert.False(GameObject.Find("Mission12Button").GetComponent<UIButton>().isEnabled);
			TestHost.Click("LevelBackButton");
			Engine.Run(0.5f);
			Assert.True(Active("EpisodeSelect") && !Active("LevelSelect"));
			TestHost.Click("EpisodeBackButton");
			Engine.Run(0.5f);
			Assert.True(Active("TitleScreen"));

			TestHost.Click("SettingsButton");
			Engine.Run(0.5f);
			// Music is playing when settings open. One click on MusicButton stops the audio,
			// updates the label and stores "False" under the "Music" key.
			Assert.True(GameRoot.Sound.audio.isPlaying);
			TestHost.Click("MusicButton");
			Assert.False(GameRoot.Sound.isMusicEnabled);
			Assert.False(GameRoot.Sound.audio.isPlaying);
			Assert.Equal("Music on: False", GameObject.Find("MusicLabel").GetComponent<UILabel>().text);
			Assert.Equal("False", PlayerPrefs.GetString("Music"));

			// Mission11 is given a score of 25 so the reset can be seen to bring it back to -1,
			// the unplayed value.
			GameRoot.Game.missions[0].SaveScore(25);
			TestHost.Click("ResetProgressButton");
			Assert.Equal(-1, GameRoot.Game.missions[0].score);
			Assert.Equal(0, PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.XP, -1));
			Assert.True(GameRoot.Game.xp == 0 && GameRoot.Game.level == 0);
			// Restore only starts a product request at the store helper; the run of 0.1 s lets
			// that request reach the log.
			TestHost.Click("RestoreButton");
			Engine.Run(0.1f);
			Assert.True(TestHost.Logged("StoreHelper > requesting products"));
			TestHost.Click("CloseSettingsButton");
			Engine.Run(0.5f);
			Assert.False(Active("SettingsPopup"));

			// Each click steps one frame. The leaderboard and achievement buttons reach the dummy
			// handler, and the pro-version button opens a URL, as the logged lines show.
			TestHost.Click("HighscoreButton");
			TestHost.Click("AchievementsButton");
			TestHost.Click("ProVersionButton");
			Assert.True(TestHost.Logged("LeaderboardHandlerDummy > ShowLeaderboardUI()"));
			Assert.True(TestHost.Logged("LeaderboardHandlerDummy > ShowAchievementUI()"));
			Assert.True(TestHost.Logged("OpenURL http://google.com"));
			TestHost.NoExceptions();
		}

		[Fact]
		public void StartMissionPicksAnUnlockedMissionFavouringTheLastOne()
		{
			TestHost.Boot();
			// Scoring Mission11 and refreshing every mission's lock opens Mission12 but leaves
			// Mission13 locked.
			GameRoot.Game.missions[0].SaveScore(25);
			foreach (var m in GameRoot.Game.missions) m.CheckLocked();
			var menu = TestHost.Find<MenuState>();
			int eleven = 0, twelve = 0;
			for (int i = 0; i < 200; i++)
			{
				// OnStartMission is called directly 200 times so the random choice can be counted.
				Engine.Call(menu, "OnStartMission", null);
				if (GameRoot.Game.selectedMission == GameManager.MissionKeys.Mission11) eleven++;
				else if (GameRoot.Game.selectedMission == GameManager.MissionKeys.Mission12) twelve++;
			}
			// Mission13 is locked; the last unlocked (12) is taken 70% of the time, else the scan goes on to 11.
			Assert.Equal(200, eleven + twelve);
			// 70% of 200 gives about 140 picks of Mission12, and the range of 120 to 160 allows
			// for random spread.
			Assert.InRange(twelve, 120, 160);
		}

		[Fact]
		public void StartingAMissionLoadsTheGameAndTheLevelThenGoStartsPlaying()
		{
			TestHost.Boot();
			TestHost.Click("PlayButton");
			TestHost.Click("Map1Button");
			TestHost.Click("StartButton");
			// StartButton on the level select takes Mission11, the first mission of a fresh game.
			Assert.Equal(GameManager.MissionKeys.Mission11, GameRoot.Game.selectedMission);
			Assert.True(Active("LoadingScreen"));
			// Right after the click, level 1 is still loaded with the loading screen shown. The
			// game level, level 2, is in place only after the run below.
			Assert.Equal(1, Application.loadedLevel);
			Engine.Run(1f);

			Assert.Equal(2, Application.loadedLevel);
			var state = GameState.instance;
			Assert.Same(state, GameRoot.instance.currentState);
			var data = state.loadedLevelData;
			Assert.NotNull(data);
			var spawn = data.GetSpawnPointForMission(GameManager.MissionKeys.Mission11);
			// The player is placed at the spawn point for Mission11, and the camera at that
			// spawn's camera start.
			Assert.Equal(spawn.spawnPoint.position, state.player.transform.position);
			Assert.Same(state.player, GameRoot.Game.player);
			Assert.Equal(spawn.cameraStart.position, state.goatCamera.transform.position);
			Assert.Equal("BushSkybox", RenderSettings.skybox.name);
			Assert.Equal(data.skies[0].fogColor, Camera.main.backgroundColor);
			// Each mission shows only its own objects. Mission11 has the canister pickup but no
			// buggy or horde zombie, while Mission12 further down has the buggy.
			Assert.True(Active("CanisterPickup") && !Active("Buggy") && !Active("HordeZombie1"));
			Assert.Equal(new Vector3(200f, 40f, 200f), state.minimap.bounds.size);
			Assert.True(state.minimap.mapGenerated);
			// Until Go is pressed, the intermission shows with the controls locked, the game not
			// started and no HUD.
			Assert.True(GameRoot.Game.controlsLocked && !GameRoot.Game.gameStarted);
			Assert.True(Active("GoButton") && !Active("HUD") && !Active("Controls"));

			Go();
			Assert.False(GameRoot.Game.controlsLocked);
			Assert.True(GameRoot.Game.gameStarted);
			// After Go the HUD shows the fire button, but this mission has no gas button.
			Assert.True(Active("HUD") && Active("FireButton") && !Active("GasButton") && !Active("Intermission"));
			Assert.False(state.goatCamera.locked);
			Assert.True(TestHost.Logged("ShowMissionStartAds"));
			TestHost.NoExceptions();
		}

		[Fact]
		public void PauseStopsTimeShowsTheMapAndAdsEveryThirdPauseAndContinueRestores()
		{
			TestHost.Boot();
			StartMission();
			Go();
			var state = GameState.instance;
			// The pause is repeated three times because the pause ad is shown only on the third
			// pause. Logged searches the whole log, so it stays false on the first and second
			// pauses.
			for (int pause = 1; pause <= 3; pause++)
			{
				TestHost.Click("PauseButton");
				float elapsed = GameRoot.Game.elapsedTime;
				// With the time scale at 0, half a second of frames must leave elapsedTime
				// unchanged.
				Engine.Run(0.5f);
				Assert.Equal(0f, Time.timeScale);
				Assert.Equal(elapsed, GameRoot.Game.elapsedTime);
				Assert.True(Active("ContinueButton") && !Active("HUD") && !Active("Controls"));
				Assert.True(state.minimap.worldMap.isVisible);
				Assert.Equal("Next task", GameObject.Find("TaskProgressCaption").GetComponent<UILabel>().text);
				Assert.Equal(pause == 3, TestHost.Logged("ShowPauseGameAds"));

				// Continue restores a time scale of 1, so elapsed time grows again and the world
				// map is hidden.
				TestHost.Click("ContinueButton");
				Engine.Run(0.5f);
				Assert.Equal(1f, Time.timeScale);
				Assert.True(GameRoot.Game.elapsedTime > elapsed);
				Assert.True(Active("HUD") && Active("Controls") && !Active("PauseScreen"));
				Assert.False(state.minimap.worldMap.isVisible);
			}
			TestHost.NoExceptions();
		}

		[Fact]
		public void LeavingFromThePauseMenuEndsNothingAndTheNextStartCountsEachHitOnce()
		{
			TestHost.StartMission(GameManager.MissionKeys.Mission13);
			TestHost.Click("PauseButton");
			// Restarting from the pause menu, with a long wait afterwards, must not end the
			// mission.
			TestHost.Click("PauseRestartButton");
			Engine.Run(130f);
			Go();
			TestHost.Click("PauseButton");
			TestHost.Click("PauseMenuButton");
			// After leaving for the menu, level 1 is loaded. No EndGame is logged, energy stays at
			// 5 and Mission13 keeps its unplayed score of -1.
			Engine.Run(130f);
			Assert.Equal(1, Application.loadedLevel);
			Assert.False(TestHost.Logged("EndGame with result"));
			Assert.Equal(5f, GameRoot.Game.energy);
			Assert.Equal(-1, GameRoot.Game.missions[2].score);

			TestHost.Click("StartButton");
			// The mission is selected after the start click, the same way TestHost.StartMission
			// does it.
			GameRoot.Game.SelectMission(GameManager.MissionKeys.Mission13);
			Engine.Run(1f);
			Go();
			// This run is the third start of Mission13. One hit on the horde zombie must still add
			// exactly 1 to the first task's progress.
			GameRoot.Game.HitScoringObject(GameObject.Find("HordeZombie1").GetComponent<ScoringObject>());
			Assert.Equal(1, GameRoot.Game.currentMission.tasks[0].progress);
			TestHost.NoExceptions();
		}

		[Fact]
		public void EndingFromThePauseMenuSpendsEnergySavesTheScoreAndOffersNextRestartAndMenu()
		{
			TestHost.Boot();
			StartMission();
			Go();
			TestHost.Click("PauseButton");
			// Ending spends one energy at once, taking 5 down to about 4, before the popup
			// appears.
			TestHost.Click("EndGameButton");
			Assert.InRange(GameRoot.Game.energy, 4f, 4.01f);
			Assert.False(Active("EndGamePopup"));
			Engine.Run(1.1f);
			// Under a second played scores nothing: no star, Mission12 stays locked, the episode button instead.
			Assert.Equal(0, GameRoot.Game.missions[0].score);
			Assert.False(Active("EndStar1") || Active("NextMissionButton"));
			Assert.True(Active("NextEpisodeButton"));

			TestHost.Click("EndRestartButton");
			Engine.Run(1f);
			Assert.Equal(GameManager.MissionKeys.Mission11, GameRoot.Game.selectedMission);
			Go();
			// Half a second from Go plus 2.5 s gives the three seconds that the comment below
			// scores.
			Engine.Run(2.5f);
			EndFromPause();
			// Three seconds played: half of them as score (2), one star of a 30 target, Mission12 unlocked.
			Assert.InRange(GameRoot.Game.energy, 3f, 3.1f);
			// The score is stored under "Mission_Mission11", and the second ending has brought
			// energy down to about 3.
			Assert.Equal(2, PlayerPrefs.GetInt("Mission_Mission11"));
			Assert.True(Active("EndStar1") && !Active("EndStar2"));
			Assert.True(Active("NextMissionButton") && !Active("NextEpisodeButton"));
			// The score and time labels are checked only after a further three seconds of running.
			Engine.Run(3f);
			Assert.Equal("Score 2", GameObject.Find("EndScoreLabel").GetComponent<UILabel>().text);
			Assert.Equal("Time 0:00", GameObject.Find("EndTimeLabel").GetComponent<UILabel>().text);

			// A worse replay keeps the mission's best star and Mission12 open.
			TestHost.Click("EndRestartButton");
			Engine.Run(1f);
			Go();
			// This replay ends right after Go, so its own popup shows no star. The mission still
			// keeps its best of one star, and the next mission stays open.
			EndFromPause();
			Assert.False(Active("EndStar1"));
			Assert.Equal(1, GameRoot.Game.missions[0].starCount);
			Assert.True(Active("NextMissionButton"));

			TestHost.Click("NextMissionButton");
			Engine.Run(1f);
			Assert.Equal(GameManager.MissionKeys.Mission12, GameRoot.Game.selectedMission);
			// Mission12 starts the player at its own spawn point, (120, 0, 48).
			Assert.Equal(new Vector3(120f, 0f, 48f), GameState.instance.player.transform.position);
			Assert.True(Active("Buggy") && !Active("CanisterPickup"));
			Go();
			EndFromPause();
			// EndMenuButton returns to the menu level, where the menu state shows the level select
			// with Mission12 enabled.
			TestHost.Click("EndMenuButton");
			Engine.Run(0.5f);
			Assert.Equal(1, Application.loadedLevel);
			Assert.IsType<MenuState>(GameRoot.instance.currentState);
			Assert.True(Active("LevelSelect") && GameObject.Find("Mission12Button").GetComponent<UIButton>().isEnabled);
			TestHost.NoExceptions();
		}
	}
}
