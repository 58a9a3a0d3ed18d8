/*
 * Tests GameManager in a booted game: levels reached from the XP table in Config.LevelXP, spending
 * energy and refilling it over time (including time spent away), and abilities that are saved.
 * GainXP scores hits on a throwaway Zombie ScoringObject. AwayFor moves the saved energy timestamp
 * in PlayerPrefs back, so the next resume or boot counts that many more seconds as elapsed. Each
 * test boots fresh, and TestHost.Boot(keepPrefs: true) restarts with the saved prefs to check what
 * persists. The level test replaces Config.LevelXP and restores it in finally, so other tests keep
 * the real table.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Ability = GameManager.PlayerAbilities;

namespace Game.Tests
{
	public class GameManagerTests
	{
		/// <summary>XP as the game gives it: one for each zombie the player hits.</summary>
		internal static void GainXP(int amount)
		{
			// Creates a player if none is set, so XP can be gained in a booted game with no
			// mission.
			if (GameRoot.Game.player == null) GameRoot.Game.SetPlayer(new GameObject("Hero").AddComponent<Player>());
			var zombie = new GameObject("Zombie").AddComponent<ScoringObject>();
			zombie.objectType = ScoringObjectType.Zombie;
			for (int i = 0; i < amount; i++) GameRoot.Game.HitScoringObject(zombie);
			Object.Destroy(zombie.gameObject);
		}

		/// <summary>Moves the saved energy time back, as if the app had been away that long.</summary>
		internal static void AwayFor(long seconds)
		{
			var saved = PlayerPrefsExt.GetLong(PlayerPrefsExt.PrefKeys.EnergyTime, 0);
			// Subtracting from the saved time makes the elapsed time look longer by that many
			// seconds.
			PlayerPrefsExt.SetLong(PlayerPrefsExt.PrefKeys.EnergyTime, saved - seconds);
		}

		[Fact]
		public void LevelIsTheFirstThresholdNotReachedAndPastTheTableLevelsKeepTheLastGap()
		{
			TestHost.Boot();
			var game = GameRoot.Game;
			int changes = 0;
			game.onPlayerLevelChanged += () => changes++;
			// Config.LevelXP: 10, 15, 20, 30, 40, 50, 75, 100
			Assert.Equal(0, game.level);
			Assert.Equal(10, game.xpNext);
			// 14 XP reaches 10 but not 15, so level 1 with 15 next, and percent (14 - 10) / (15 -
			// 10) = 0.8.
			GainXP(14);
			Assert.Equal(1, game.level);
			Assert.Equal(15, game.xpNext);
			Assert.Equal(0.8f, game.xpPercent, 4);
			// 20 XP reaches 10, 15 and 20, so level 3 with percent (20 - 20) / (30 - 20) = 0; the
			// event fired once per level gained, 3 times in all.
			GainXP(6);
			Assert.Equal(3, game.level);
			Assert.Equal(0f, game.xpPercent);
			Assert.Equal(3, changes);
			// At 160 XP, past 100 the last gap of 25 repeats as 125, 150, 175; 150 is reached, so
			// level 10 with 175 next, percent (160 - 150) / 25 = 0.4, and 10 events.
			GainXP(140);
			Assert.Equal(10, game.level);
			Assert.Equal(175, game.xpNext);
			Assert.Equal(0.4f, game.xpPercent, 4);
			Assert.Equal(10, changes);
			Assert.Equal(160, PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.XP, 0));

			// Rebooting with the prefs kept restores the saved XP and works out the level from it
			// again.
			TestHost.Boot(keepPrefs: true);
			Assert.Equal(160, GameRoot.Game.xp);
			Assert.Equal(10, GameRoot.Game.level);

			// The examples of GameManager's comments, on their table 10, 25, 45.
			var table = Config.LevelXP;
			Config.LevelXP = new[] { 10, 25, 45 };
			try
			{
				TestHost.Boot();
				// 20 XP gives level 1; 35 gives (35 - 25) / (45 - 25) = 0.5; 65 reaches 45 plus
				// the last gap of 20, so level 4 with 85 next; 85 gives level 5.
				GainXP(20);
				Assert.Equal(1, GameRoot.Game.level);
				GainXP(15);
				Assert.Equal(0.5f, GameRoot.Game.xpPercent);
				GainXP(30);
				Assert.Equal(4, GameRoot.Game.level);
				Assert.Equal(85, GameRoot.Game.xpNext);
				GainXP(20);
				Assert.Equal(5, GameRoot.Game.level);
			}
			finally { Config.LevelXP = table; }
			TestHost.NoExceptions();
		}

		[Fact]
		public void EnergySpendingDropsPartialRefillAndRefillAnnouncesCrossingOne()
		{
			TestHost.Boot();
			var game = GameRoot.Game;
			int changes = 0;
			game.onCanPlayChanged += () => changes++;
			Assert.Equal(5f, game.energy);
			Assert.Equal(0f, game.rechargeTimer);

			game.ConsumeEnergy();
			// Energy refills at 1 per 60 s: 30 s after spending one, it stands at 4.5 and the
			// timer at 30.
			Engine.Run(30);
			Assert.Equal(4.5f, game.energy, 3);
			Assert.Equal(30f, game.rechargeTimer, 0);
			// Spending drops the partial refill, so 4.5 becomes 3, not 3.5.
			game.ConsumeEnergy();
			Assert.Equal(3f, game.energy);
			for (int i = 0; i < 3; i++) game.ConsumeEnergy();
			Assert.Equal(0f, game.energy);
			Assert.False(game.canPlayNewMission);
			// Reaching 0 fires onCanPlayChanged once; spending at 0 keeps 0 and fires nothing.
			Assert.Equal(1, changes);
			game.ConsumeEnergy();
			Assert.Equal(0f, game.energy);
			Assert.Equal(1, changes);

			Engine.Run(59);
			Assert.Equal(1, changes);
			// 59 s leaves energy below 1; 2 s more makes 61 s, crossing 1, so the player can play
			// and the event fires.
			Engine.Run(2);
			Assert.True(game.canPlayNewMission);
			Assert.Equal(2, changes);
			game.ConsumeEnergy();
			Assert.Equal(0f, game.energy);
			Assert.Equal(3, changes);

			// 301 s covers the 5 × 60 s needed to fill up; energy stops at 5 and the timer resets
			// to 0.
			Engine.Run(301);
			Assert.Equal(5f, game.energy);
			Assert.Equal(0f, game.rechargeTimer);
			Assert.Equal(4, changes);
		}

		[Fact]
		public void EnergyRefillsForTheTimeAwayOnResumeAndAtTheNextStartUpToFull()
		{
			TestHost.Boot();
			var game = GameRoot.Game;
			for (int i = 0; i < 5; i++) game.ConsumeEnergy();
			int changes = 0;
			game.onCanPlayChanged += () => changes++;
			float seen = 0f;
			// Records the energy inside the handler, to check that it is already updated when the
			// event fires.
			game.onCanPlayChanged += () => seen = game.energy;

			// 90 s away while paused gives 1.5 energy on resume and a single event, with energy
			// already at least 1 in the handler.
			Engine.Pause(true);
			AwayFor(90);
			Engine.Pause(false);
			Assert.InRange(game.energy, 1.5f, 1.52f);
			Assert.Equal(1, changes);
			Assert.True(seen >= 1f);

			// Spending at 1.5 drops the half and leaves 0; then 120 s away across a quit and
			// reboot gives 2.
			game.ConsumeEnergy();
			Engine.Quit();
			AwayFor(120);
			TestHost.Boot(keepPrefs: true);
			Assert.InRange(GameRoot.Game.energy, 2f, 2.03f);

			Engine.Quit();
			// An hour away fills energy to 5 and no further.
			AwayFor(3600);
			TestHost.Boot(keepPrefs: true);
			Assert.Equal(5f, GameRoot.Game.energy);
			TestHost.NoExceptions();
		}

		[Fact]
		public void AbilitiesAreSavedOnceAndEachCanisterRaisesMaxHealth()
		{
			TestHost.Boot();
			var game = GameRoot.Game;
			var added = new List<Ability>();
			game.onPlayerAbilitiesChanged += a => added.Add(a);
			// Base max health is 3; each distinct canister adds one.
			Assert.Equal(3f, game.CalculatePlayerMaxHealth());

			game.AddAbility(Ability.Canister2);
			game.AddAbility(Ability.VisitedForest);
			// The repeated Canister2 is neither added nor announced again, so three abilities are
			// listed and max health is 5.
			game.AddAbility(Ability.Canister2);
			game.AddAbility(Ability.Canister9);
			Assert.Equal(new[] { Ability.Canister2, Ability.VisitedForest, Ability.Canister9 }, added);
			Assert.Equal(5f, game.CalculatePlayerMaxHealth());
			var player = new GameObject("Hero").AddComponent<Player>();
			// SetPlayer gives the new player the computed max health.
			game.SetPlayer(player);
			Assert.Equal(5f, player.maxHealth);

			TestHost.Boot(keepPrefs: true);
			// After a reboot the abilities come back in the order they were added.
			Assert.Equal(new[] { Ability.Canister2, Ability.VisitedForest, Ability.Canister9 }, GameRoot.Game.playerAbilities);
			Assert.Equal(5f, GameRoot.Game.CalculatePlayerMaxHealth());
			TestHost.NoExceptions();
		}
	}
}
