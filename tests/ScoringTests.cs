// Scoring, tasks, XP and achievements as level 3 joins them: food, barrel, zombie and canister in Mission11.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ScoringTests
	{
		[Fact]
		public void WalkingThroughFoodBarrelAndZombieWinsMission11()
		{
			// One XP short of level 1, and (below) one zombie short of the hunter achievement.
			TestHost.Boot();
			PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.XP, 9);
			var player = TestHost.StartMission(keepPrefs: true);
			var game = GameRoot.Game;
			var tasks = game.currentMission.tasks;
			game.achievements[0].DebugMode();
			player.ApplyDamage(1f);

			// The food is picked up in passing and heals; the barrel stops the player.
			TestHost.Joystick(0f, 1f);
			Engine.Run(1.6f);
			Assert.Null(GameObject.Find("Food"));
			Assert.NotNull(GameObject.Find("MunchEffect(Clone)"));
			Assert.Equal(5, game.score);
			Assert.InRange(player.health, 2.9f, 3f);
			Assert.True(tasks[0].complete && !tasks[1].complete);
			Assert.Equal(1, PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.Achievement2, 0));
			Assert.True(TestHost.Logged("ReportAchievementProgress('ach.food', 1, 2)"));
			Engine.Run(1.2f);
			Assert.InRange(player.transform.position.z, 33f, 33.4f);
			TestHost.Joystick(0f, 0f);

			// Touching the barrel does nothing; destroying it does, and drops XP balls.
			Assert.NotNull(GameObject.Find("Barrel"));
			Assert.Equal(0, tasks[1].progress);
			TestHost.Tap("FireButton");
			Engine.Run(0.3f);
			Assert.Null(GameObject.Find("Barrel"));
			Assert.True(tasks[1].complete);
			Assert.Equal(7, game.score);
			Assert.NotNull(GameObject.Find("XPBall(Clone)"));
			Engine.Run(2f);

			// The zombie takes two hits; its kill gives the XP of a level-up and completes the hunter achievement.
			TestHost.Joystick(0f, 1f);
			Engine.Run(1.5f);
			TestHost.Joystick(0f, 0f);
			float energy = game.energy;
			TestHost.Tap("FireButton");
			Engine.Run(0.6f);
			Assert.False(tasks[2].complete);
			TestHost.Tap("FireButton");
			Engine.Run(0.3f);
			Assert.True(tasks[2].complete);
			Assert.Equal(10, game.xp);
			Assert.Equal(1, game.level);
			Assert.Equal(0.53f, player.transform.localScale.y, 3);
			Assert.Equal(5.04f, player.GetComponent<KangarooController>().moveSpeed, 3);
			Assert.NotNull(GameObject.Find("LevelUpEffect(Clone)"));
			Assert.True(game.achievements[0].complete);
			Assert.True(TestHost.Logged("ApplyAchievement('ach.zombies')"));
			Assert.True(TestHost.Logged("ReportAchievementProgress('ach.levelup', 1, 3)"));

			// All three tasks won the mission, once: one energy spent, the win popup shown.
			Assert.True(game.gameEnded);
			Assert.InRange(energy - game.energy, 0.99f, 1f);
			Assert.Single(Debug.Lines.FindAll(l => l.Contains("EndGame with result")));
			Assert.True(TestHost.Logged("EndGame with result: Win"));
			// The map's score reported is the played missions' sum; unplayed ones count nothing.
			Assert.Equal(game.currentMission.score, GameRoot.Scores.GetMapScore(GameManager.MapType.Map1_Bush).score);
			Engine.Run(1.1f);
			Assert.NotNull(GameObject.Find("EndGamePopup"));
			Assert.NotNull(GameObject.Find("NextMissionButton"));
			Assert.Null(GameObject.Find("EndResultLabel"));
			TestHost.NoExceptions();
		}

		[Fact]
		public void ActivationNeedsATaggedToucherCountsOnceAndTheCanisterGrantsItsAbility()
		{
			var player = TestHost.StartMission();
			var food = GameObject.Find("Food");
			var crate = new GameObject("Crate");
			crate.AddComponent<BoxCollider>();
			crate.AddComponent<Rigidbody>();
			crate.transform.position = food.transform.position + Vector3.up * 2f;
			Engine.Run(1f);
			Assert.True(crate.transform.position.y < 1f);
			Assert.True(food.activeSelf);
			Assert.Equal(0, GameRoot.Game.score);

			// Activation counts once.
			var zombie = GameObject.Find("Zombie").GetComponent<ScoringObject>();
			zombie.ActivateScoringObject(player.collider, zombie.transform.position);
			zombie.ActivateScoringObject(player.collider, zombie.transform.position);
			Assert.Equal(1, GameRoot.Game.score);

			player.transform.position = new Vector3(100f, 0f, 47f);
			TestHost.Joystick(0f, 1f);
			Engine.Run(0.6f);
			TestHost.Joystick(0f, 0f);
			Assert.Null(GameObject.Find("CanisterPickup"));
			Assert.Equal(11, GameRoot.Game.score);
			Assert.True(GameRoot.Game.HasPlayerAbility(GameManager.PlayerAbilities.Canister1));
			Assert.Equal(4f, player.maxHealth);

			// Restarted, the mission no longer holds the canister.
			TestHost.Click("PauseButton");
			TestHost.Click("PauseRestartButton");
			Engine.Run(1f);
			TestHost.Click("GoButton");
			Assert.Null(GameObject.Find("CanisterPickup"));
			Assert.Equal(4f, GameState.instance.player.maxHealth);
			TestHost.NoExceptions();
		}
	}
}
