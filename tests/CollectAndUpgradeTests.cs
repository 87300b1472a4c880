/*
 * Drives a booted GameSession through the Bladesmith screen once a blade is already in the
 * crafting list. It covers speeding the blade up with gems, collecting it through the testing hut
 * for coins and XP, collecting a broken blade, upgrading the building and switching between owned
 * bladesmiths. Each test opens its own session in a using block. Craft writes the blade straight
 * into the player's crafting data in place of the mini-game, and OpenBladesmith taps the building
 * and returns its screen. Rolls replaces the application's random source so the hut's outcome is
 * fixed.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Tests
{
	public class CollectAndUpgradeTests
	{
		/// <summary>
		/// Past the tutorial, SteelKukrid's speed-up costs 2 gems. During the tutorial, BronzeAxe's
		/// costs none. The assertion on Gems takes the starting balance as 40, so the cases expect
		/// 38 and 40.
		/// </summary>
		[Theory]
		[InlineData(true, "SteelKukrid", 2)]
		[InlineData(false, "BronzeAxe", 0)]
		public void SpeedingUpACraftedWeaponTakesGemsAndMakesItReady(bool pastTutorial, string weaponId, int gems)
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial);
				// In the tutorial the player has just started crafting.
				session.Player.GameDatas.HasSeenFTUEFirstDialog = true;
				session.Player.GameDatas.HasSeenBladesmithStartCraftingTutorial = true;
				var crafting = Craft(session, weaponId);
				var screen = OpenBladesmith(session);
				Assert.True(screen.SpeedupCraftingButton.gameObject.activeSelf);
				// The tutorial's hand points at Speed up while the first blade crafts.
				Assert.Equal(!pastTutorial, session.UI.TutorialUIInstance.CurrentTarget == screen.SpeedupCraftingButton.transform);

				// The same button is tapped twice before anything is checked. The single frame
				// after it lets the screen swap Speed up for Collect.
				session.Tap(screen.SpeedupCraftingButton);
				session.Tap(screen.SpeedupCraftingButton);
				session.Frames(1);

				Assert.Equal(40 - gems, session.Player.GameDatas.Gems);
				// A start time of 0 is what the collect path treats as finished crafting.
				Assert.Equal(0, crafting.CraftingStartTimeMs);
				Assert.True(screen.CollectWeaponButton.gameObject.activeSelf);
			}
		}

		/// <summary>
		/// A blade of durability 50 passes the durability test (roll 0) with damage (roll 99); the sharpness roll
		/// fails or passes it:
		/// 0.75 or 1.0 of the resale value of 100.
		/// </summary>
		[Theory]
		[InlineData(99, 75)]
		[InlineData(0, 100)]
		public void CollectingAWeaponTestsItInTheHutAndPaysItsReward(int sharpnessRoll, int reward)
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				// The hut draws three rolls in order: 0 for the durability test, 99 for damage,
				// then the case's sharpness roll. Any later draw returns the range minimum.
				ApplicationManager.Instance.RandomNum = new Rolls(0, 99, sharpnessRoll);
				var crafting = Craft(session, "BronzeAxe");
				crafting.WeaponData.BaseDurability = 50;
				// Backdating the start by a minute makes the blade ready, so the Collect button
				// shows on the Bladesmith screen.
				crafting.CraftingStartTimeMs = DateTime.UtcNow.AddMinutes(-1).Ticks;
				var screen = OpenBladesmith(session);
				int coins = session.Player.GameDatas.Coins;

				session.Tap(screen.CollectWeaponButton);
				Assert.Equal(UIManager.Screen.TestingHut, session.UI.CurrentScreen);
				var hut = session.UI.TestingHutInstance;
				// The hut runs its test animation before showing its own Collect button, and
				// RunUntil allows up to 1200 frames for that.
				session.RunUntil(() => hut.CollectWeaponButton.gameObject.activeSelf, 1200);
				session.Tap(hut.CollectWeaponButton);

				// With the resale value fixed at 100 by Craft, a failed sharpness roll (99) pays
				// 100 x 0.75 = 75 and a passed one (0) pays 100.
				Assert.Equal(reward, crafting.WeaponData.CoinReward);
				Assert.Equal(coins + reward, session.Player.GameDatas.Coins);
				Assert.Equal(10, session.Player.DiscoveredWeapons["BronzeAxe"].CurrentXP);
				Assert.Contains(session.Player.InventoryDataItems, item => item.WeaponRef == crafting.WeaponData);
				Assert.Empty(session.Player.BladesmithContentPlayerData.WeaponsBeingCrafted);
				Assert.Equal(UIManager.Screen.Bladesmith, session.UI.CurrentScreen);
			}
		}

		[Fact]
		public void CollectingFromTheHutWithAFullStoragePaysNothing()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				var crafting = Craft(session, "BronzeAxe");
				// The blade is marked finished by a start time of 0, so the first tap on Collect
				// goes straight to the hut.
				crafting.CraftingStartTimeMs = 0;
				session.Tap(OpenBladesmith(session).CollectWeaponButton);
				var hut = session.UI.TestingHutInstance;
				session.RunUntil(() => hut.CollectWeaponButton.gameObject.activeSelf, 1200);
				// A stack of 1000 low-grade ore is added only after the hut test is done, so
				// storage is full at the moment of collecting. The two taps that follow must then
				// pay nothing, keep the blade in the list and show the storage popup.
				session.Player.InventoryDataItems.Add(new PlayerData.InventoryData { OreType = OreType.LowGrade, Quantity = 1000 });
				int coins = session.Player.GameDatas.Coins;

				session.Tap(hut.CollectWeaponButton);
				session.Tap(hut.CollectWeaponButton);

				Assert.Equal(coins, session.Player.GameDatas.Coins);
				Assert.Single(session.Player.BladesmithContentPlayerData.WeaponsBeingCrafted);
				Assert.True(session.UI.NotEnoughStoragePopupInstance.ParentGameObject.activeSelf);
			}
		}

		[Fact]
		public void ABrokenWeaponIsCollectedThroughItsPopup()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				// A broken blade raises its popup as soon as the screen opens. Collecting it there
				// stores it as broken and gives BronzeAxe no XP.
				var crafting = Craft(session, "BronzeAxe", broken: true);
				var screen = OpenBladesmith(session);
				Assert.True(screen.BrokenPopupParent.gameObject.activeSelf);

				session.Tap(screen.CollectBrokenWeaponButton);

				Assert.False(screen.BrokenPopupParent.gameObject.activeSelf);
				Assert.Contains(session.Player.InventoryDataItems, item => item.WeaponRef == crafting.WeaponData && item.WeaponRef.IsBroken);
				Assert.Empty(session.Player.BladesmithContentPlayerData.WeaponsBeingCrafted);
				Assert.Equal(0, session.Player.DiscoveredWeapons["BronzeAxe"].CurrentXP);
			}
		}

		[Fact]
		public void Bladesmith1IsUpgradedToLevel2BySpeedupAndClaim()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				// 6000 coins and 30 XP clear both requirements stated for level 2, leaving 1000
				// after the 5000 cost.
				session.Player.GameDatas.Coins = 6000;
				session.Player.GameDatas.PlayerXP = 30;
				var screen = OpenBladesmith(session);
				var bladesmith = session.Player.BuildingDataItems.Find(b => b.CurrentBuilding == Building.Bladesmith1);

				session.Tap(screen.UpgradeBladesmithButton);
				Assert.Equal("5000", screen.UpgradeCostText.text);
				session.Tap(screen.ConfirmUpgradeButton);
				session.Tap(screen.ConfirmUpgradeButton);
				Assert.Equal(1000, session.Player.GameDatas.Coins);
				Assert.Equal(LevellingStatus.Upgrading, bladesmith.BuildingLevellingStatus);

				session.Frames(1);
				// After one frame the speed-up button is tapped twice, costing 1 gem (40 to 39). A
				// further frame and tap then claim the finished level.
				session.Tap(screen.SpeedupBladesmithUpgradeButton);
				session.Tap(screen.SpeedupBladesmithUpgradeButton);
				Assert.Equal(39, session.Player.GameDatas.Gems);
				session.Frames(1);
				session.Tap(screen.SpeedupBladesmithUpgradeButton);

				Assert.Equal(2, bladesmith.BuildingLevel);
				Assert.Equal(LevellingStatus.Idle, bladesmith.BuildingLevellingStatus);
			}
		}

		/// <summary>
		/// Level 2 costs 5000 coins and needs Apprentice2 (more than 25 XP).
		/// </summary>
		[Theory]
		[InlineData(4000, 30)]
		[InlineData(6000, 0)]
		public void AnUpgradeIsRefusedWithoutTheCoinsOrTheRank(int coins, int xp)
		{
			// The two cases fail one requirement each: 4000 coins is short of 5000 with enough XP,
			// and 0 XP is short of the rank with enough coins.
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				session.Player.GameDatas.Coins = coins;
				session.Player.GameDatas.PlayerXP = xp;
				var screen = OpenBladesmith(session);

				session.Tap(screen.UpgradeBladesmithButton);
				session.Tap(screen.ConfirmUpgradeButton);
				session.Tap(screen.ConfirmUpgradeButton);

				Assert.Equal(coins, session.Player.GameDatas.Coins);
				Assert.Equal(LevellingStatus.Idle, session.Player.BuildingDataItems.Find(b => b.CurrentBuilding == Building.Bladesmith1).BuildingLevellingStatus);
			}
		}

		[Fact]
		public void PreviousAndNextSwitchBetweenOwnedBladesmiths()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				// A second owned bladesmith at level 1 gives Next and Previous two buildings to
				// cycle through. Next wraps from Bladesmith2 back to Bladesmith1, and Previous
				// wraps the other way.
				session.Player.BuildingDataItems.Add(new PlayerData.BuildingData { BuildingLevel = 1, CurrentBuilding = Building.Bladesmith2 });
				var screen = OpenBladesmith(session);

				session.Tap(screen.NextBladesmithButton);
				Assert.Equal(Building.Bladesmith2, GridManager.Instance.CurrentlySelectedBuilding);
				session.Tap(screen.NextBladesmithButton);
				Assert.Equal(Building.Bladesmith1, GridManager.Instance.CurrentlySelectedBuilding);
				session.Tap(screen.PreviousBladesmithButton);
				Assert.Equal(Building.Bladesmith2, GridManager.Instance.CurrentlySelectedBuilding);
			}
		}

		/// <summary>
		/// Puts a blade in Bladesmith1's crafting list as the end of the mini-game does
		/// (CraftingMiniGameManager.PrepareWeapon and AddToBladesmith): a copy of the recipe with its
		/// final stats and resale value, started now, and for a broken blade the stage that broke it.
		/// </summary>
		private static PlayerData.BladesmithContentData.CraftingWeaponData Craft(GameSession session, string weaponId, bool broken = false)
		{
			// Durability 100 keeps a normal blade intact, and 0 marks a broken one. A resale value
			// of 100 makes the hut's reward equal 100 times its factor.
			var weapon = session.CopyOfWeapon(weaponId);
			weapon.BaseDurability = broken ? 0 : 100;
			weapon.ResaleValueCoins = 100;
			weapon.IsBroken = broken;
			var crafting = new PlayerData.BladesmithContentData.CraftingWeaponData
			{
				CurrentBuilding = Building.Bladesmith1,
				WeaponData = weapon,
				CraftingStartTimeMs = DateTime.UtcNow.Ticks,
				BrokenWeaponMessageKey = broken ? "CraftingFailedHammeringKey" : string.Empty,
			};
			// A new BladesmithContentData replaces whatever the save held, so the crafting list
			// contains only this blade. Tests rely on that through Single and Empty.
			session.Player.BladesmithContentPlayerData = new PlayerData.BladesmithContentData();
			session.Player.BladesmithContentPlayerData.WeaponsBeingCrafted.Add(crafting);
			return crafting;
		}

		/// <summary>
		/// Hands out the given rolls in turn, then the lowest value.
		/// </summary>
		private class Rolls : Random
		{
			/// <summary>
			/// Rolls are handed out first in, first out, in the order passed to the constructor.
			/// </summary>
			private readonly Queue<int> _rolls;

			public Rolls(params int[] rolls)
			{
				_rolls = new Queue<int>(rolls);
			}

			/// <summary>
			/// Only this two-bound overload is replaced. Once the queue is empty, every call
			/// returns minValue.
			/// </summary>
			public override int Next(int minValue, int maxValue)
			{
				return _rolls.Count > 0 ? _rolls.Dequeue() : minValue;
			}
		}

		private static BladesmithScreenUI OpenBladesmith(GameSession session)
		{
			// Tapping the building must open the Bladesmith screen. The helper asserts that before
			// returning the screen instance.
			session.Tap(Building.Bladesmith1);
			Assert.Equal(UIManager.Screen.Bladesmith, session.UI.CurrentScreen);
			return session.UI.BladesmithScreenUIInstance;
		}
	}
}
