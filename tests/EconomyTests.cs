/*
 * Exercises energy, purchases, unlocks, scores, ads and trials against a fully booted game. Each
 * test boots on a chosen platform through BootOn, which can also turn on the debug store, and then
 * clears the log so Logged sees only the test's own lines. xUnit disposes each test's instance, so
 * Dispose sets the platform back to Android after every test. The tests drive the menu by clicking
 * named objects, read labels and buttons back by name, and advance game time with Engine.Run and
 * Engine.Step. StoreKit log lines appear only on iPhone without debugIAP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Ability = GameManager.PlayerAbilities;
using Map = GameManager.MapType;
using Random = UnityEngine.Random;

namespace Game.Tests
{
	public class EconomyTests : IDisposable
	{
		public void Dispose() { Application.platform = RuntimePlatform.Android; }

		/// <summary>
		/// These return the first three store items by index. Trial's cast throws if the third item
		/// is not a StoreItemTrial.
		/// </summary>
		static StoreItem Energy { get { return GameRoot.Store._items[0]; } }
		static StoreItem Canister { get { return GameRoot.Store._items[1]; } }
		static StoreItemTrial Trial { get { return (StoreItemTrial)GameRoot.Store._items[2]; } }

		/// <summary>A fresh start on that platform; debugIAP is the test's own setting, made before the store starts.</summary>
		static void BootOn(RuntimePlatform platform, bool debugIAP = false)
		{
			Application.platform = platform;
			TestHost.Boot();
			if (debugIAP)
			{
				Example.Levels.Start();
				GameRoot.Store.debugIAP = true;
				Engine.Run(0.1f);
			}
			// Cleared after the boot, so Logged sees only what the test itself causes.
			Debug.Lines.Clear();
		}

		static void OpenLevelSelect()
		{
			TestHost.Click("PlayButton");
			TestHost.Click("Map1Button");
		}

		/// <summary>
		/// Five ConsumeEnergy calls take a full 5 down to 0.
		/// </summary>
		static void DrainEnergy() { for (int i = 0; i < 5; i++) GameRoot.Game.ConsumeEnergy(); }
		/// <summary>
		/// Text and Enabled throw a NullReferenceException when no object of that name is found;
		/// Shown returns false instead.
		/// </summary>
		static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }
		static bool Shown(string name) { return GameObject.Find(name) != null; }
		static bool Enabled(string name) { return GameObject.Find(name).GetComponent<UIButton>().isEnabled; }

		/// <summary>A component no level holds, set up before it wakes.</summary>
		static T Built<T>(string name, Action<T> setup) where T : Component
		{
			var go = new GameObject(name);
			// The object is inactive while the component is added and set up, so setup runs before
			// Awake and OnEnable.
			go.SetActive(false);
			var c = go.AddComponent<T>();
			setup(c);
			go.SetActive(true);
			return c;
		}

		[Fact]
		public void EnergyLockedButtonsAndRechargeTimersFollowTheEnergy()
		{
			BootOn(RuntimePlatform.Android);
			DrainEnergy();
			var menu = TestHost.Find<MenuState>();
			Engine.Run(1.5f);
			Assert.Equal("Energy 0/5", Text("EnergyLabel"));
			// Recharge takes about a minute per unit: 1.5 s after draining, 58 whole seconds are
			// left.
			Assert.Equal("Next energy in 00:58", Text("RechargeLabel"));
			var gameState = new GameObject("GameState");
			gameState.SetActive(false);
			// GameState shows the same time with spaced colons, read while its object is still
			// inactive.
			Assert.Equal("00 : 58", gameState.AddComponent<GameState>().rechargeTimer);
			var icons = new GameObject("EnergyIcons");
			var next = Built<UIButtonEnergyLocked>("NextButton", b => b.energyIconGroup = icons).GetComponent<UIButton>();
			Assert.False(next.isEnabled);
			Assert.True(icons.activeSelf);

			OpenLevelSelect();
			Engine.Run(1f);
			// At 0 energy, the start and mission 11 buttons are disabled and marked short of
			// energy. Mission 12 shows its lock and no energy mark, and buying energy is offered.
			Assert.False(Enabled("StartButton"));
			Assert.True(Shown("StartEnergyShort"));
			Assert.False(Enabled("Mission11Button"));
			Assert.True(Shown("Mission11EnergyShort"));
			Assert.True(Shown("Mission12Lock"));
			Assert.False(Shown("Mission12EnergyShort"));
			Assert.True(Enabled("BuyEnergyButton"));

			// 62.5 s after draining, one unit is back. The buttons and the energy-locked button
			// enable, its icons hide, and energy can no longer be bought.
			Engine.Run(60f);
			Assert.True(Enabled("StartButton"));
			Assert.False(Shown("StartEnergyShort"));
			Assert.True(Enabled("Mission11Button"));
			Assert.False(Shown("Mission11EnergyShort"));
			Assert.True(next.isEnabled);
			Assert.False(icons.activeSelf);
			Assert.False(Enabled("BuyEnergyButton"));
			Engine.Run(300f);
			// After 362.5 s, more than the 300 s five units take, energy is full and the menu has
			// dropped its timer.
			Assert.Null(menu.rechargeTimer);
			// Refreshed with mission 12's data, the mission 11 button shows mission 12's lock.
			GameObject.Find("Mission11Button").GetComponent<MissionButton>().Refresh(GameRoot.Game.FindMissionWithKey(GameManager.MissionKeys.Mission12));
			DrainEnergy();
			Assert.True(Shown("Mission11Lock"));
			TestHost.NoExceptions();
		}

		[Fact]
		public void LeavingWithEnergyBelowOneSchedulesTheRefillNotificationAndResumingClearsIt()
		{
			BootOn(RuntimePlatform.Android);
			Engine.Pause(true);
			// Leaving with full energy schedules nothing.
			Assert.Empty(LocalNotifications.Pending);
			Engine.Pause(false);
			DrainEnergy();
			Engine.Run(15f);

			Engine.Pause(true);
			// Drained 15 s earlier, the single notification fires about 45 s ahead: the minute of
			// recharge less the 15 s already run.
			var note = Assert.Single(LocalNotifications.Pending);
			Assert.False(string.IsNullOrEmpty(note.caption));
			Assert.Equal("Energy refilled, you can continue your quest!", note.text);
			Assert.InRange((note.fireDate - DateTime.Now).TotalSeconds, 43, 46);
			Engine.Pause(false);
			// Resuming clears the notification, and quitting schedules it again.
			Assert.Empty(LocalNotifications.Pending);
			Engine.Quit();
			Assert.Single(LocalNotifications.Pending);
		}

		[Fact]
		public void BoughtOneTimeItemsAndHeldAbilitiesAreRestoredAtStart()
		{
			BootOn(RuntimePlatform.Android);
			// A one-time purchase saved under its StoreHelper_ key comes back as bought on the
			// next boot, with its ability, which gives a max health of 4.
			PlayerPrefs.SetInt("StoreHelper_ability.canister1", 1);
			PlayerPrefs.Save();
			TestHost.Boot(keepPrefs: true);
			Assert.True(Canister.isBought);
			Assert.True(GameRoot.Game.HasPlayerAbility(Ability.Canister1));
			Assert.Equal(4f, GameRoot.Game.CalculatePlayerMaxHealth());

			TestHost.Boot();
			// Holding the ability alone also marks the canister bought after a reboot that keeps
			// prefs.
			GameRoot.Game.AddAbility(Ability.Canister1);
			TestHost.Boot(keepPrefs: true);
			Assert.True(Canister.isBought);
		}

		[Fact]
		public void TheStoreBuysThroughDebugWhenSetElseStoreKitOnIPhoneElseAndroid()
		{
			BootOn(RuntimePlatform.Android);
			// On Android without the debug store, the product list never becomes ready, the
			// purchase leaves the item unbought and nothing goes through StoreKit.
			GameRoot.Store.LoadProductList();
			GameRoot.Store.Purchase(Canister);
			Engine.Run(0.1f);
			Assert.False(GameRoot.Store.productListReady);
			Assert.False(Canister.isBought);
			Assert.False(TestHost.Logged("[StoreKit]"));

			BootOn(RuntimePlatform.IPhonePlayer);
			// On iPhone the list loads through StoreKit within 0.1 s. An unpaid purchase is logged
			// and leaves the item unbought.
			GameRoot.Store.LoadProductList();
			Engine.Run(0.1f);
			Assert.True(GameRoot.Store.productListReady);
			Assert.Contains("ability.canister1", StoreKitManager.products);
			GameRoot.Store.Purchase(Canister);
			Assert.True(TestHost.Logged("[StoreKit] purchaseProduct: ability.canister1 not paid"));
			Assert.False(Canister.isBought);

			// With debugIAP, purchases skip StoreKit even on iPhone. The energy refill sets energy
			// to 5 and is not saved under a StoreHelper key, while the canister is saved as 1.
			BootOn(RuntimePlatform.IPhonePlayer, debugIAP: true);
			DrainEnergy();
			GameRoot.Store.Purchase(Energy);
			GameRoot.Store.Purchase(Canister);
			Assert.False(TestHost.Logged("[StoreKit]"));
			Assert.Equal(5f, GameRoot.Game.energy);
			Assert.True(Canister.isBought);
			Assert.True(GameRoot.Game.HasPlayerAbility(Ability.Canister1));
			Assert.Equal(1, PlayerPrefs.GetInt("StoreHelper_ability.canister1"));
			Assert.Equal(0, PlayerPrefs.GetInt("StoreHelper_energy.refill"));
		}

		[Fact]
		public void APurchaseTriedFromTheMenuEndsUnpaidUntilTheStoreHasItPaid()
		{
			BootOn(RuntimePlatform.Android);
			OpenLevelSelect();
			TestHost.Click("UnlockRegalButton");
			Engine.Run(0.1f);
			Assert.Equal("Regal canister", Text("PopupProductLabel"));
			// On Android the popup's buy button doesn't act on the click, which returns false.
			Assert.False(UIInput.Click(GameObject.Find("PopupBuyButton")));
			Assert.False(Canister.isBought);

			BootOn(RuntimePlatform.IPhonePlayer);
			OpenLevelSelect();
			TestHost.Click("UnlockRegalButton");
			var popup = TestHost.Find<PurchasePopup>();
			// An unpaid purchase keeps the popup open. Once the store marks the item paid, the
			// same button buys it, closes the popup, hides the unlock button and raises health;
			// the ability survives a reboot.
			TestHost.Click("PopupBuyButton");
			Assert.True(TestHost.Logged("[StoreKit] purchaseProduct: ability.canister1 not paid"));
			Assert.False(Canister.isBought);
			Assert.True(popup.gameObject.activeSelf);

			StoreKitBinding.MarkPaid("ability.canister1");
			TestHost.Click("PopupBuyButton");
			Assert.True(Canister.isBought);
			Assert.False(popup.gameObject.activeSelf);
			Assert.False(Shown("UnlockRegalButton"));
			Assert.Equal(4f, GameRoot.Game.CalculatePlayerMaxHealth());
			TestHost.Boot(keepPrefs: true);
			Assert.True(GameRoot.Game.HasPlayerAbility(Ability.Canister1));
			TestHost.NoExceptions();
		}

		[Fact]
		public void PurchasePopupShowsTheListFailureAndTheFreeMarkerAndHidesOnPurchase()
		{
			BootOn(RuntimePlatform.Android, debugIAP: true);
			DrainEnergy();
			OpenLevelSelect();
			Engine.Run(1f);
			Random.InitState(0);	// the debug store's product list fails on a draw above 0.3
			TestHost.Click("BuyEnergyButton");
			var popup = TestHost.Find<PurchasePopup>();
			Assert.Equal("Energy refill", Text("PopupProductLabel"));
			Assert.True(Shown("PopupIconEnergyRefill"));
			Assert.False(Shown("PopupIconCanister"));
			Assert.False(Shown("PopupFree"));
			// The product list fails on the next frame, so the popup shows the failure, no
			// progress bar, and a disabled buy button.
			Engine.Step();
			Assert.True(TestHost.Logged("IAPHandlerDebug > fail product list"));
			Assert.True(Shown("PopupFail"));
			Assert.False(Shown("PopupProgress"));
			Assert.False(Enabled("PopupBuyButton"));

			TestHost.Click("PopupCloseButton");
			Assert.False(popup.gameObject.activeSelf);
			// A virtual item shows the free marker and is bought without payment, which refills
			// energy to 5 and closes the popup.
			Energy.isVirtual = true;
			Random.InitState(1);	// and loads on a draw below
			TestHost.Click("BuyEnergyButton");
			Engine.Step();
			Assert.False(Shown("PopupFail"));
			Assert.True(Shown("PopupFree"));
			TestHost.Click("PopupBuyButton");
			Engine.Step();
			Assert.Equal(5f, GameRoot.Game.energy);
			Assert.False(popup.gameObject.activeSelf);

			GameRoot.UI.PurchaseWithPopup(Energy);
			// UI.Clear removes the open popup. Opening one again afterwards yields exactly one
			// product label.
			GameRoot.UI.Clear();
			Engine.Step();
			Assert.False(Shown("PopupProductLabel"));
			GameRoot.UI.PurchaseWithPopup(Energy);
			Assert.Single(UnityEngine.Object.FindObjectsOfType<UILabel>(), l => l.name == "PopupProductLabel");
			TestHost.NoExceptions();
		}

		[Fact]
		public void RestoreLoadsTheProductListFirstAndFindsOnlyWhatTheStoreHasPaid()
		{
			BootOn(RuntimePlatform.IPhonePlayer);
			TestHost.Click("SettingsButton");
			TestHost.Click("RestoreButton");
			Engine.Step();
			Assert.True(GameRoot.Store.productListReady);
			int loaded = Debug.Lines.FindIndex(l => l.Contains("[StoreKit] requestProductData"));
			int restored = Debug.Lines.FindIndex(l => l.Contains("[StoreKit] restoreCompletedTransactions: 0 restored"));
			// The range from 0 to restored - 1 holds only when both lines exist and the product
			// request came first. A missing restore line (-1) would leave the range empty.
			Assert.InRange(loaded, 0, restored - 1);
			Assert.False(Canister.isBought);

			// Restore finds only paid items: once the canister is marked paid, restoring buys it
			// and grants its ability.
			StoreKitBinding.MarkPaid("ability.canister1");
			TestHost.Click("RestoreButton");
			Assert.True(Canister.isBought);
			Assert.True(GameRoot.Game.HasPlayerAbility(Ability.Canister1));
		}

		[Fact]
		public void WhatAStoreItemLocksUnlocksWhenItIsBought()
		{
			BootOn(RuntimePlatform.Android, debugIAP: true);
			var ran = new List<string>();
			var processor = new GameObject("Processor").AddComponent<StoreItemProcessor>();
			// Two bindings share the canister, but only the first one's delegate runs when it is
			// bought. Energy is never bought here, so its delegate never runs.
			processor.storeItemActions = new[]
			{
				new StoreItemProcessor.StoreItemBinding { item = Energy, purchaseDelegate = new EventDelegate(() => ran.Add("energy")) },
				new StoreItemProcessor.StoreItemBinding { item = Canister, purchaseDelegate = new EventDelegate(() => ran.Add("first")) },
				new StoreItemProcessor.StoreItemBinding { item = Canister, purchaseDelegate = new EventDelegate(() => ran.Add("second")) },
			};
			GameObject locked = new GameObject("Locked"), open = new GameObject("Open");
			var byStore = Built<UnlockByStore>("ByStore", u => { u.unlockingStoreItem = Canister; u.showWhenLocked = new[] { locked }; u.showWhenUnlocked = new[] { open }; });
			var item = Built<UnlockableItem>("Item", u => { u.unlockingStoreItem = Canister; u.showWhenLocked = u.showWhenUnlocked = new GameObject[0]; u.hideWhenUnlocked = true; });
			// The first episode button, found among inactive children too, is tied to the canister
			// before the episode screen opens.
			var map1 = TestHost.Find<MenuState>().episodeSelectScreen.gameObject.GetComponentsInChildren<EpisodeButton>(true)[0];
			map1.storeItem = Canister;
			TestHost.Click("PlayButton");
			Assert.False(Enabled("Map1Button"));
			Assert.True(Shown("Map1BuyButton"));
			Assert.False(Shown("Map1Lock"));
			Assert.True(byStore.isLocked && item.isLocked && locked.activeSelf && !open.activeSelf);

			// Clicking the unlockable item buys the canister through the debug store. After one
			// frame, every component watching that item has updated.
			Assert.True(UIInput.Click(item.gameObject));
			Engine.Step();
			Assert.True(Canister.isBought);
			Assert.False(byStore.isLocked || locked.activeSelf || !open.activeSelf);
			Assert.False(item.gameObject.activeSelf);
			Assert.True(Enabled("Map1Button"));
			Assert.False(Shown("Map1BuyButton"));
			Assert.Equal(new[] { "first" }, ran);

			// Made once the item is bought: unlocked at once, a buy button that hides.
			Assert.False(Built<UnlockByStore>("Later", u => { u.unlockingStoreItem = Canister; u.showWhenLocked = u.showWhenUnlocked = new GameObject[0]; }).isLocked);
			// Made after the purchase, a buy button with hideIfBought hides itself by the next
			// frame.
			var buy = Built<PurchaseStoreItemButton>("BuyAgain", b => { b.storeItem = Canister; b.hideIfBought = true; });
			Engine.Step();
			Assert.False(buy.gameObject.activeSelf);
			// A missing ability locks the episode whatever the store says.
			TestHost.Click("EpisodeBackButton");
			Engine.Run(0.5f);
			map1.unlockingAbility = Ability.Canister2;
			TestHost.Click("PlayButton");
			Assert.True(Shown("Map1Lock"));
			Assert.False(Enabled("Map1Button"));
			TestHost.NoExceptions();
		}

		[Fact]
		public void SavedScoresFillEpisodeStatsAndHighscoreAndAllMissionsDoneGrantTheRegalFree()
		{
			BootOn(RuntimePlatform.Android);
			PlayerPrefs.SetInt("Mission_Mission11", 30);
			PlayerPrefs.SetInt("Mission_Mission12", 12);
			PlayerPrefs.SetInt("Mission_Mission13", 40);
			// The map score is saved through the game's own score manager before the reboot reads
			// it back.
			GameRoot.Scores.ReportMapScore(Map.Map1_Bush, 82);
			PlayerPrefs.Save();
			TestHost.Boot(keepPrefs: true);
			Assert.Equal("Best 82 (rank 0)", Text("HighscoreLabel"));
			TestHost.Click("PlayButton");
			Assert.Equal("82", Text("Map1Score"));
			Assert.Equal("8 / 9", Text("Map1Stars"));
			Assert.Equal("0", Text("Map1Rank"));

			// Opening map 1 with these mission scores saved marks the canister bought, with its
			// ability, without any purchase.
			TestHost.Click("Map1Button");
			Assert.True(Canister.isBought);
			Assert.True(GameRoot.Game.HasPlayerAbility(Ability.Canister1));
			Assert.False(Shown("UnlockRegalButton"));
			TestHost.NoExceptions();
		}

		[Fact]
		public void MapHighscoresAreKeptOnlyWhenHigherAndReachTheServiceOnlyWhenConnected()
		{
			BootOn(RuntimePlatform.Android);
			var scores = new GameObject("Scores").AddComponent<LeaderboardManager>();
			scores.mapHighscoreBinding = new[]
			{
				new LeaderboardManager.MapHighscoreBinding { mapType = Map.Map1_Bush, leaderboardId = new brisaVik.BundleEditor.BundleProperty { stringValue = "lb.map1" } },
			};
			scores.ReportMapScore(Map.Map1_Bush, 50);
			scores.ReportAchievementProgress("ach.test", 1, 3);
			scores.ApplyAchievement("ach.test");
			scores.ReportMapScore(Map.None, 5);
			// Before the first frame, the score is still saved in prefs under the map's name, but
			// nothing reaches the service. Map.None has no binding and is logged.
			Assert.Equal(50, PlayerPrefs.GetInt("Map1_Bush_score"));
			Assert.False(TestHost.Logged("LeaderboardHandlerDummy"));
			Assert.True(TestHost.Logged("can't fing highscore binding for map type: None"));

			// After one frame the service is asked for the bound board's scores. From then on, a
			// lower score (40 after 50) is neither kept nor reported, while a higher one and the
			// achievement calls go through.
			Engine.Step();
			Assert.True(TestHost.Logged("UpdateScoresForMap('lb.map1')"));
			scores.ReportMapScore(Map.Map1_Bush, 40);
			Assert.Equal(50, scores.GetMapScore("lb.map1").score);
			Assert.False(TestHost.Logged("ReportMapScore("));
			scores.ReportMapScore(Map.Map1_Bush, 60);
			scores.ReportAchievementProgress("ach.test", 1, 3);
			scores.ApplyAchievement("ach.test");
			Assert.True(TestHost.Logged("ReportMapScore('lb.map1', 60)"));
			Assert.True(TestHost.Logged("ReportAchievementProgress('ach.test', 1, 3)"));
			Assert.True(TestHost.Logged("ApplyAchievement('ach.test')"));

			var binding = scores.GetMapScore(Map.Map1_Bush);
			// Reset clears the saved score, so Load reads back -1 for both score and rank.
			binding.Reset();
			binding.Load();
			Assert.Equal(-1, binding.score);
			Assert.Equal(-1, binding.rank);
			// A label for Map.None leaves its text as it was.
			var label = Built<HighscoreLabel>("NoMapLabel", h => { h.mapType = Map.None; h.format = "{0}"; h.GetComponent<UILabel>().text = "-"; });
			Assert.Equal("-", label.GetComponent<UILabel>().text);
		}

		[Fact]
		public void AdsShowAtMissionStartAndEndAndEveryNthPauseUnlessDisabled()
		{
			BootOn(RuntimePlatform.Android);
			var ads = GameRoot.Ads;
			// Runs past the startup timeout first, so the ad calls that follow aren't held back by
			// it.
			Engine.Run(ads.startupAdsTimeout);
			ads.ShowMissionStartAds();
			ads.ShowMissionEndAds();
			Assert.True(TestHost.Logged("ShowMissionStartAds()") && TestHost.Logged("ShowMissionEndAds()"));
			var shownAt = new List<int>();
			for (int pause = 1; pause <= 6; pause++)
			{
				Debug.Lines.Clear();
				ads.ShowPauseGameAds();
				if (TestHost.Logged("ShowPauseGameAds()")) shownAt.Add(pause);
			}
			// Pause ads show on every third pause: the 3rd and 6th of six.
			Assert.Equal(new[] { 3, 6 }, shownAt);

			// With disableAds set, nothing reaches the Android ad handler, not even the startup
			// ads after their timeout.
			ads.disableAds = true;
			Debug.Lines.Clear();
			ads.ShowStartupAds();
			ads.ShowMissionStartAds();
			ads.ShowMissionEndAds();
			for (int pause = 0; pause < 3; pause++) ads.ShowPauseGameAds();
			Engine.Run(ads.startupAdsTimeout + 0.5f);
			Assert.False(TestHost.Logged("AdHandlerAndroid > Show"));
		}

		[Fact]
		public void ATrialCompletesOnceItsTimeHasRunOutAfterActivation()
		{
			BootOn(RuntimePlatform.Android);
			var trial = Trial;
			int completed = 0;
			trial.onTrialComplete += () => completed++;
			Engine.Run(40f);
			// A trial that hasn't been activated doesn't count down: 30 s are still left after 40
			// s.
			Assert.Equal(30f, trial.trialTimeLeft);
			Assert.Equal(0, completed);

			// Buying the trial as virtual activates it. 12 s leave 18 (to one decimal), 18.1 s
			// more complete it once at 0, and 5 s more don't fire it again.
			GameRoot.Store.PurchaseAsVirtual(trial);
			Assert.True(trial.isBought);
			Engine.Run(12f);
			Assert.Equal(18f, trial.trialTimeLeft, 1);
			Engine.Run(18.1f);
			Assert.Equal(1, completed);
			Assert.Equal(0f, trial.trialTimeLeft);
			Engine.Run(5f);
			Assert.Equal(1, completed);

			// Reset refills the trial to 30 s, and ActivateTrial starts it without a purchase; it
			// completes a second time after 30.1 s.
			trial.Reset();
			Assert.Equal(30f, trial.trialTimeLeft);
			trial.ActivateTrial();
			Engine.Run(30.1f);
			Assert.Equal(2, completed);
		}

		[Fact]
		public void TheActivatorOffersARunningTrialFirstThenTheFullItemAndActivatesAfterAPurchaseWhileThePlayerStays()
		{
			BootOn(RuntimePlatform.Android, debugIAP: true);
			var hero = new GameObject("Hero");
			hero.tag = "Player";
			hero.AddComponent<BoxCollider>();
			hero.AddComponent<Rigidbody>().useGravity = false;
			GameRoot.Game.SetPlayer(hero.AddComponent<Player>());
			// Moves the hero into or out of the door's trigger box at the origin and runs a frame
			// so the trigger events fire.
			Action<bool> walk = inside => { hero.transform.position = new Vector3(0, 0, inside ? 0 : -10); Engine.Step(); };
			walk(false);
			var door = Built<GameplayStateActivator>("BuggyDoor", a =>
			{
				a.unlockingStoreItem = Canister;
				a.trialStoreItem = Trial;
				a.gameObject.AddComponent<BoxCollider>().isTrigger = true;
				a.GetComponent<ScoringObject>().objectType = ScoringObjectType.Buggy;
				// With oneTimeActivation off, the door can activate again later.
				a.GetComponent<ScoringObject>().oneTimeActivation = false;
			});
			var scoring = door.GetComponent<ScoringObject>();
			int activations = 0;
			scoring.onObjectActivated += s => activations++;
			Engine.Step();

			// Entering with nothing bought offers the trial first, labelled Buggy, and doesn't
			// activate the door.
			walk(true);
			Assert.Equal("Buggy", Text("PopupProductLabel"));
			Assert.Equal(0, activations);
			// Buying the trial while the hero stays inside activates the door.
			GameRoot.Store.Purchase(Trial);
			Assert.Equal(1, activations);

			walk(false);
			// After 31 s the 30 s trial has run out, so walking in offers the full canister
			// instead.
			Engine.Run(31f);
			walk(true);
			Assert.Equal("Regal canister", Text("PopupProductLabel"));
			walk(false);
			// Bought while the hero is outside, the canister doesn't activate the door until the
			// hero walks back in.
			GameRoot.Store.Purchase(Canister);
			Assert.True(Canister.isBought);
			Assert.Equal(1, activations);
			walk(true);
			Assert.Equal(2, activations);
			TestHost.NoExceptions();
		}
	}
}
