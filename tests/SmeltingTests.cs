/*
 * Drives the smelter through a booted GameSession: opening Smelter1's screen, dragging inventory
 * stacks into the drag-to-smelt zones, then starting, speeding up, collecting and upgrading. The
 * helpers chain together: OpenSmelter taps the building, DropIntoSlot opens a slot's panel and
 * feeds rows found by Row into zones through Drop, and SmeltCopperAndTin builds on these to start
 * a bronze smelt. Tests change session.Player data and settings values in place. They press
 * buttons by invoking onClick and advance frames with session.Frames so screens refresh. Each test
 * owns its own session inside a using block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
	public class SmeltingTests
	{
		private static SmelterScreenUI OpenSmelter(GameSession session)
		{
			session.Tap(Building.Smelter1);
			// Failing here stops a test before later helpers read a screen that never opened.
			Assert.Equal(UIManager.Screen.Smelter, session.UI.CurrentScreen);
			return session.UI.SmelterScreenUIInstance;
		}

		/// <summary>
		/// Taps an empty slot of Smelter1 and drags the stacks from its inventory into the zones, in
		/// zone order.
		/// </summary>
		private static DragToSmelt DropIntoSlot(GameSession session, int slot, params PlayerData.InventoryData[] items)
		{
			var screen = OpenSmelter(session);
			// Invoking an empty slot's button opens the drag-to-smelt panel, which the next assert
			// checks.
			screen.SmelterElements[slot].SmeltingImageButton.onClick.Invoke();
			var drag = screen.DragToSmeltInstance;
			Assert.True(drag.gameObject.activeSelf);
			var zones = new[] { drag.Zone1DropRegion, drag.Zone2DropRegion, drag.Zone3DropRegion };
			// Zones are filled in item order, so at most three items fit; a fourth would index
			// past the three-entry zones array and throw.
			for (int i = 0; i < items.Length; i++)
			{
				Drop(zones[i], Row(drag, items[i]));
			}
			// One frame passes after the drops, before callers read the result texts.
			session.Frames(1);
			return drag;
		}

		private static InventoryUIElement Row(DragToSmelt drag, PlayerData.InventoryData item)
		{
			// First throws if no row in the panel's inventory list refers to this item.
			return drag.InventoryUIInstance.InventoryElements.First(x => x.InventoryDataRef == item);
		}

		private static void Drop(SmelterDropRegion zone, InventoryUIElement row)
		{
			// A pointer event whose pointerDrag is the row's GameObject is what a drag released
			// over the zone delivers.
			zone.OnDrop(new PointerEventData(EventSystem.current) { pointerDrag = row.gameObject });
		}

		private static PlayerData.InventoryData Stack(GameSession session, IngotType ingot)
		{
			// Picks the first pure stack of the given ingot type and throws if the player has
			// none; booted players are relied on to own copper and tin.
			return session.Player.InventoryDataItems.First(x => x.DominantIngotType == ingot && x.IsPureIngot);
		}

		/// <summary>
		/// Smelts the default copper and tin ingots (quality 5) in an empty slot.
		/// </summary>
		private static SmelterScreenUI SmeltCopperAndTin(GameSession session, int slot = 0)
		{
			var drag = DropIntoSlot(session, slot, Stack(session, IngotType.CopperIngot), Stack(session, IngotType.TinIngot));
			Assert.Equal("Bronze Ingot", drag.ResultNameText.text);
			Assert.Equal("x1", drag.ResultQuantityText.text);
			Assert.Equal("Quality 5", drag.ResultQualityText.text);
			Assert.Equal("20m", drag.SmeltTimeText.text);
			// One frame after starting lets the panel close and the slot appear before callers
			// look.
			drag.StartSmeltingButton.onClick.Invoke();
			session.Frames(1);
			return session.UI.SmelterScreenUIInstance;
		}

		[Fact]
		public void SmeltingLowGradeOreUsesOneOreAndRollsItsIngotsFromTheOdds()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				var ore = new PlayerData.InventoryData { OreType = OreType.LowGrade, Quantity = 5 };
				session.Player.InventoryDataItems.Add(ore);
				// Odds that leave one outcome: iron, three ingots, quality 12.
				var odds = SettingsManager.Instance.OreSmeltingOddsDataInstance.OreSmeltingOddsDataValues[OreType.LowGrade];
				foreach (var chances in new[] { odds.IngotTypeChance, odds.IngotsCountChance, odds.QualityChance })
				{
					foreach (var key in chances.Keys.ToList())
					{
						// Chance 1 for the wanted key and 0 for every other key leaves a single
						// possible roll per table.
						chances[key] = key == "IronIngot" || key == "IngotCount3" || key == "Quality12" ? 1 : 0;
					}
				}

				var drag = DropIntoSlot(session, 0, ore);
				Assert.Equal("Iron Ingot 100%", drag.ResultNameText.text);
				Assert.Equal("x3", drag.ResultQuantityText.text);
				Assert.Equal("30m", drag.SmeltTimeText.text);
				drag.StartSmeltingButton.onClick.Invoke();
				session.Frames(1);

				var screen = session.UI.SmelterScreenUIInstance;
				// Starting takes one ore from the stack: 5 becomes 4.
				Assert.Equal(4, ore.Quantity);
				var slot = Assert.Single(session.Player.Smelter1SlotsPlayerData);
				Assert.Equal(OreType.LowGrade, slot.OriginOre);
				Assert.Equal(IngotType.IronIngot, slot.DominantIngot);
				Assert.Equal(3, slot.Quantity);
				Assert.Equal(12, slot.Quality);
				// The 30m shown is 30 × 60 = 1800, the value stored for the slot.
				Assert.Equal(1800, slot.TotalSmeltTimeMs);
				Assert.False(slot.IsReadyToBeCollected);
				Assert.False(drag.gameObject.activeSelf);
				Assert.True(screen.SmelterElements[0].IsLowGradeOre);

				// Once smelted, collecting stores the rolled ingots and counts the smelt for the
				// smelter task "smelt one low grade ore".
				session.Player.OrderboardStatusPlayerData.SmelterOrderStatusData.CurrentTaskId = 2;
				// A start time of zero makes the smelt count as long finished, so tapping the slot
				// and collecting take its ingots.
				slot.SmeltStartTimeMs = 0;
				screen.SmelterElements[0].SmeltingImageButton.onClick.Invoke();
				screen.CollectIngotsButton.onClick.Invoke();
				Assert.Empty(session.Player.Smelter1SlotsPlayerData);
				// The three rolled iron ingots land in a pure iron stack.
				Assert.Equal(3, Stack(session, IngotType.IronIngot).Quantity);
				Assert.Equal(1, session.Player.OrderboardStatusPlayerData.SmelterOrderStatusData.QuantityCompleted);
			}
		}

		[Fact]
		public void CopperAndTinIngotsSmeltIntoOneBronzeIngot()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				// Slot 1 is used so the test can check that slot 0 stays free.
				var screen = SmeltCopperAndTin(session, slot: 1);

				Assert.Equal(2, Stack(session, IngotType.CopperIngot).Quantity);
				Assert.Equal(2, Stack(session, IngotType.TinIngot).Quantity);
				var slot = Assert.Single(session.Player.Smelter1SlotsPlayerData);
				Assert.Equal(1, slot.SlotId);
				Assert.Equal(IngotType.BronzeIngot, slot.DominantIngot);
				Assert.Equal(IngotType.None, slot.Minor1Ingot);
				Assert.Equal(1, slot.Quantity);
				Assert.Equal(5, slot.Quality);
				// 20m shown is 20 × 60 = 1200.
				Assert.Equal(1200, slot.TotalSmeltTimeMs);
				Assert.True(screen.SmelterElements[1].IsBronze);
				Assert.True(screen.SmelterElements[0].IsTileAvailable);
			}
		}

		[Fact]
		public void SmeltingAWeaponGivesBackItsIngotsAtAShareOfItsQuality()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				var weapon = session.CopyOfWeapon("BronzeAxe");
				// Quality 7 comes back as quality 6 ingots, and IngotQuantityUsed 4 gives x4.
				weapon.Quality = 7;
				weapon.IngotQuantityUsed = 4;
				weapon.IsBroken = true;
				var item = new PlayerData.InventoryData { WeaponRef = weapon };
				session.Player.InventoryDataItems.Add(item);

				var drag = DropIntoSlot(session, 0, item);
				Assert.Equal("Bronze Ingot", drag.ResultNameText.text);
				Assert.Equal("x4", drag.ResultQuantityText.text);
				Assert.Equal("Quality 6", drag.ResultQualityText.text);
				drag.StartSmeltingButton.onClick.Invoke();

				// Starting removes the weapon's inventory entry; the slot keeps the same weapon
				// object.
				Assert.DoesNotContain(item, session.Player.InventoryDataItems);
				var slot = Assert.Single(session.Player.Smelter1SlotsPlayerData);
				Assert.Same(weapon, slot.OriginWeapon);
				Assert.Equal(IngotType.BronzeIngot, slot.DominantIngot);
				Assert.Equal(4, slot.Quantity);
				Assert.Equal(6, slot.Quality);
			}
		}

		[Fact]
		public void SpeedingUpASmeltTakesGemsAndCollectingStoresItsIngots()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				var screen = SmeltCopperAndTin(session);
				var slot = session.Player.Smelter1SlotsPlayerData[0];
				int gems = session.Player.GameDatas.Gems;

				// Tapping a slot that is still smelting opens the speed-up popup, not the drag
				// panel.
				screen.SmelterElements[0].SmeltingImageButton.onClick.Invoke();
				Assert.True(screen.SpeedupSmeltingPopupGo.activeSelf);
				// The first tap costs nothing, which the gem check below shows; only the second
				// tap pays.
				screen.SpeedupSmeltingButton.onClick.Invoke();
				session.Frames(1);
				Assert.Equal(gems, session.Player.GameDatas.Gems);
				screen.SpeedupSmeltingButton.onClick.Invoke();
				session.Frames(1);

				// 1200 s at GemPerSecond 0.002777775.
				Assert.Equal(gems - 3, session.Player.GameDatas.Gems);
				Assert.True(slot.IsReadyToBeCollected);
				Assert.True(screen.CollectIngotsButton.gameObject.activeSelf);
				screen.CollectIngotsButton.onClick.Invoke();

				Assert.Empty(session.Player.Smelter1SlotsPlayerData);
				// Collecting adds exactly one bronze stack of quality 5 holding 1 ingot.
				Assert.Single(session.Player.InventoryDataItems, x => x.DominantIngotType == IngotType.BronzeIngot && x.IngotQuality == 5 && x.Quantity == 1);
				// The first smelter task: craft one bronze ingot.
				Assert.Equal(1, session.Player.OrderboardStatusPlayerData.SmelterOrderStatusData.QuantityCompleted);
				Assert.False(screen.SpeedupSmeltingPopupGo.activeSelf);
				Assert.True(screen.SmelterElements[0].IsTileAvailable);
			}
		}

		[Fact]
		public void TheTutorialsTinSmeltIsFreeToSpeedUpAndMarksItsSteps()
		{
			using (var session = new GameSession())
			{
				session.Boot();
				// A new player at the first smelter task, the recipe unlocked.
				session.Player.OrderboardStatusPlayerData.FTUETaskIndex = 2;
				var flags = session.Player.GameDatas;
				flags.HasSeenFTUEFirstDialog = flags.HasSeenBladesmithStartCraftingTutorial = flags.HasSeenFTUEForCraftingGame = true;
				flags.HasSeenBladesmithCollectTutorial = flags.HasSeenWeaponUnlockTutorial = true;
				int gems = flags.Gems;

				var screen = SmeltCopperAndTin(session);
				// Starting the smelt marks the tin step seen and points the tutorial at slot 0.
				Assert.True(flags.HasSeenSmeltTinTutorial);
				Assert.Equal(screen.SmelterElements[0].transform, session.UI.TutorialUIInstance.CurrentTarget);
				screen.SmelterElements[0].SmeltingImageButton.onClick.Invoke();
				screen.SpeedupSmeltingButton.onClick.Invoke();
				screen.SpeedupSmeltingButton.onClick.Invoke();
				session.Frames(1);
				// Both speed-up taps leave the gem count unchanged during this tutorial step.
				Assert.Equal(gems, flags.Gems);
				screen.CollectIngotsButton.onClick.Invoke();

				Assert.True(flags.HasSeenCollectedTinTutorial);
				// Collecting marks the collect step but not the later ore-buying step.
				Assert.False(flags.HasSeenBuyLowGradeOreTutorial);
				Assert.Equal(1, session.Player.OrderboardStatusPlayerData.SmelterOrderStatusData.QuantityCompleted);
			}
		}

		[Fact]
		public void CollectingWithAFullStorageKeepsTheSmelt()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				var screen = SmeltCopperAndTin(session);
				session.Player.Smelter1SlotsPlayerData[0].SmeltStartTimeMs = 0;
				// 1000 low grade ore fills the storage, so the collected ingots have no room.
				session.Player.InventoryDataItems.Add(new PlayerData.InventoryData { OreType = OreType.LowGrade, Quantity = 1000 });

				screen.SmelterElements[0].SmeltingImageButton.onClick.Invoke();
				session.Frames(1);
				screen.CollectIngotsButton.onClick.Invoke();

				// The smelt stays in its slot, no bronze stack is added, and the storage popup
				// opens.
				Assert.Single(session.Player.Smelter1SlotsPlayerData);
				Assert.DoesNotContain(session.Player.InventoryDataItems, x => x.DominantIngotType == IngotType.BronzeIngot && x.IngotQuality == 5);
				Assert.True(session.UI.NotEnoughStoragePopupInstance.ParentGameObject.activeSelf);
			}
		}

		[Fact]
		public void UpgradingTheSmelterTakesCoinsThenGemsAndUnlocksASlot()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				var screen = OpenSmelter(session);
				var smelter = PlayerDataManager.Instance.GetBuildingData(Building.Smelter1);
				int coins = session.Player.GameDatas.Coins;
				int gems = session.Player.GameDatas.Gems;
				// At the starting level the third slot is locked; tapping it opens the upgrade
				// popup.
				Assert.False(screen.SmelterElements[2].IsTileAvailable);

				screen.SmelterElements[2].SmeltingImageButton.onClick.Invoke();
				Assert.True(screen.SmelterUpgradePopupBg.activeSelf);
				// Like the speed-up, the confirm takes two taps; 2000 coins go on the second.
				screen.ConfirmUpgradeButton.onClick.Invoke();
				session.Frames(1);
				screen.ConfirmUpgradeButton.onClick.Invoke();
				session.Frames(1);
				Assert.Equal(coins - 2000, session.Player.GameDatas.Coins);
				Assert.Equal(LevellingStatus.Upgrading, smelter.BuildingLevellingStatus);

				// Two taps speed up the upgrade for 1 gem, leaving it Completed at level 1.
				screen.SpeedupSmelterUpgradeButton.onClick.Invoke();
				session.Frames(1);
				screen.SpeedupSmelterUpgradeButton.onClick.Invoke();
				session.Frames(1);
				Assert.Equal(gems - 1, session.Player.GameDatas.Gems);
				Assert.Equal(LevellingStatus.Completed, smelter.BuildingLevellingStatus);
				Assert.Equal(1, smelter.BuildingLevel);

				// A further tap on the same button finishes a Completed upgrade: level 2 and
				// status back to Idle.
				screen.SpeedupSmelterUpgradeButton.onClick.Invoke();
				session.Frames(1);
				Assert.Equal(2, smelter.BuildingLevel);
				Assert.Equal(LevellingStatus.Idle, smelter.BuildingLevellingStatus);
				Assert.True(screen.SmelterElements[2].IsTileAvailable);
				// Level 2 unlocks slot 2 only; slot 3 stays locked.
				Assert.False(screen.SmelterElements[3].IsTileAvailable);
				// The first building task: Smelter1 to level 2.
				Assert.Equal(1, session.Player.OrderboardStatusPlayerData.BuildingOrderStatusData.QuantityCompleted);

				// Level 3 needs the rank Apprentice3.
				screen.SmelterElements[3].SmeltingImageButton.onClick.Invoke();
				Assert.True(screen.SmelterUpgradePopupBg.activeSelf);
				// The upgrade popup opens, but confirming is blocked without the needed rank.
				Assert.False(screen.ConfirmUpgradeButton.interactable);

				// Smelter2 at level 1 has its third slot locked: it shows only its lock, not Smelter1's smelt there.
				screen.ClosePopupButton.onClick.Invoke();
				screen.CloseButton.onClick.Invoke();
				// Slot 2 is open after the upgrade, so Smelter1 gets a smelt there.
				SmeltCopperAndTin(session, 2);
				screen.CloseButton.onClick.Invoke();
				// Smelter2 is added straight to player data, and the grid is refreshed so the town
				// shows it.
				session.Player.BuildingDataItems.Add(new PlayerData.BuildingData { CurrentBuilding = Building.Smelter2, BuildingLevel = 1 });
				GridManager.Instance.RefreshWorldData();
				session.Tap(Building.Smelter2);
				// The same screen object now shows Smelter2, whose slot 2 is locked.
				Assert.True(screen.SmelterElements[2].LockedParentGo.activeSelf);
				Assert.False(screen.SmelterElements[2].SmeltingParentGo.activeSelf);
			}
		}

		[Theory]
		[InlineData("Copper", "Ore")]
		[InlineData("Ore", "Copper")]
		[InlineData("Copper", "OtherCopper")]
		[InlineData(null, "Alloy")]
		public void AZoneRefusesAnItemThatCannotSmeltWithTheOthers(string first, string second)
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				// Cases: an ingot then ore, ore then an ingot, two copper stacks of different
				// quality, and an alloy with a minor ingot in an empty panel.
				var items = new Dictionary<string, PlayerData.InventoryData>
				{
					{ "Copper", Stack(session, IngotType.CopperIngot) },
					{ "Ore", new PlayerData.InventoryData { OreType = OreType.LowGrade } },
					{ "OtherCopper", new PlayerData.InventoryData { DominantIngotType = IngotType.CopperIngot, IngotQuality = 1 } },
					{ "Alloy", new PlayerData.InventoryData { DominantIngotType = IngotType.BronzeIngot, Minor1IngotType = IngotType.TinIngot, IngotQuality = 3 } },
				};
				// Copper comes from the inventory already; the other three are added so the panel
				// lists rows for them.
				session.Player.InventoryDataItems.AddRange(items.Values.Skip(1));
				// With first null, zone 1 stays empty and only the second item is tried.
				var drag = first == null ? DropIntoSlot(session, 0) : DropIntoSlot(session, 0, items[first]);

				var refused = Row(drag, items[second]);
				Drop(drag.Zone2DropRegion, refused);
				session.Frames(1);

				// A refused drop leaves zone 2 empty, keeps the row visible and leaves zone 1 as
				// it was.
				Assert.Null(drag.Zone2DropRegion.CurrentInventoryUIElement);
				Assert.True(refused.gameObject.activeSelf);
				Assert.Equal(first == null ? null : items[first], drag.Zone1DropRegion.CurrentInventoryUIElement?.InventoryDataRef);
			}
		}
	}
}
