/*
 * Exercises the recipe book, the loading of ingots into the bladesmith's drop zones and the
 * four-stage crafting mini-game, down to the blade queued or broken at Bladesmith1. Input is
 * simulated by calling handlers directly. Drop runs an inventory row's drag handlers around a drop
 * zone's OnDrop, Tap and Hold press and release the action button around a number of frames, and
 * Continue moves to the next stage. Each stat asserted in the mini-game tests follows from the
 * frame counts passed to these helpers, and the comments work those counts out as points per
 * stage.
 */
using System.Linq;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
	public class CraftingTests
	{
		/// <summary>
		/// The cases show unlocking the dagger costs 5 gems while the bronze axe has no XP: 40 gems
		/// fall to 35 and coins stay at 3000. Once the axe has XP it costs 1000 coins: 3000 fall to
		/// 2000 and gems stay at 40.
		/// </summary>
		[Theory]
		[InlineData(0, 3000, 35)]
		[InlineData(1, 2000, 40)]
		public void UnlockingARecipeTakesTwoTapsAndGemsOrCoinsOnceThePreviousWeaponIsCrafted(int axeXP, int coinsLeft, int gemsLeft)
		{
			using (var session = new GameSession())
			{
				session.BootInTown();
				session.Player.DiscoveredWeapons["BronzeAxe"].CurrentXP = axeXP;
				Assert.True(session.UI.HUDUIInstance.RecipeButton.gameObject.activeInHierarchy);
				session.UI.HUDUIInstance.RecipeButton.onClick.Invoke();
				// Steel, then one tap back on bronze shows the bronze recipes.
				session.Tap(session.UI.RecipeScreenUIInstance.SteelToggle);
				session.Tap(session.UI.RecipeScreenUIInstance.BronzeToggle);
				var dagger = Recipe(session, "Bronze Dagger");
				Assert.True(dagger.WeaponReadyToBeUnlockedParent.activeSelf);
				Assert.True(Recipe(session, "Bronze Spear").WeaponCannotBeUnlockedParent.activeSelf);

				// The first tap leaves the recipe locked, and only the second one unlocks it.
				dagger.UnlockedWeaponButton.onClick.Invoke();
				Assert.False(session.Player.DiscoveredWeapons.ContainsKey("BronzeDagger"));
				dagger.UnlockedWeaponButton.onClick.Invoke();

				Assert.True(session.Player.DiscoveredWeapons.ContainsKey("BronzeDagger"));
				Assert.Equal(coinsLeft, session.Player.GameDatas.Coins);
				Assert.Equal(gemsLeft, session.Player.GameDatas.Gems);
				Assert.True(dagger.WeaponUnlockedParent.activeSelf);
			}
		}

		[Fact]
		public void UnlockingWithoutEnoughGemsOpensThePopup()
		{
			using (var session = new GameSession())
			{
				session.BootInTown();
				// Four gems is one short of the 5 gems the dagger costs while the axe has no XP.
				// Both taps must then leave the gems untouched and raise the gems popup.
				session.Player.GameDatas.Gems = 4;
				session.UI.HUDUIInstance.RecipeButton.onClick.Invoke();
				var dagger = Recipe(session, "Bronze Dagger");

				dagger.UnlockedWeaponButton.onClick.Invoke();
				dagger.UnlockedWeaponButton.onClick.Invoke();

				Assert.False(session.Player.DiscoveredWeapons.ContainsKey("BronzeDagger"));
				Assert.Equal(4, session.Player.GameDatas.Gems);
				Assert.True(session.UI.NotEnoughCurrencyPopupInstance.ParentGameObject.activeSelf);
				Assert.Equal("Not enough gems", session.UI.NotEnoughCurrencyPopupInstance.PopupTitleText.text);
			}
		}

		[Fact]
		public void DroppedIngotsFillBothSlotsAndStartingUsesThem()
		{
			using (var session = new GameSession())
			{
				session.BootInTown();
				var bladesmith = SelectRecipe(session, "Bronze Axe");
				// The first inventory item is the bronze stack of 5 that the single inventory row
				// shows.
				var bronze = session.Player.InventoryDataItems[0];
				var row = bladesmith.InventoryUIInstance.InventoryElements.Single();
				Assert.Equal("x5", row.ItemQuantityText.text);
				Assert.Single(bladesmith.InventoryUIInstance.ContentParent.GetComponentsInChildren<InventoryUIElement>());

				Drop(session, bladesmith.Ingredient1DropZone, row);
				Assert.True(bladesmith.StartCraftingButton.interactable);
				// The extra-weight slot takes one ingot from the same row. Starting then uses 3 +
				// 1 = 4 ingots, leaving 5 - 4 = 1.
				Drop(session, bladesmith.ExtraWeightDropZone, row);
				Assert.Equal("x1/1", bladesmith.Ingredient2QuantityText.text);
				bladesmith.StartCraftingButton.onClick.Invoke();

				Assert.Equal(1, bronze.Quantity);
				Assert.Equal(4, ApplicationManager.Instance.CurrentSelectedWeapon.IngotQuantityUsed);
				Assert.Equal(UIManager.Screen.CraftingGame, session.UI.CurrentScreen);
			}
		}

		[Fact]
		public void ADropOfAStackAlreadyUsedIsRefused()
		{
			using (var session = new GameSession())
			{
				session.BootInTown();
				// With the stack cut to 3, the first drop uses all of it, and any further drop
				// from that row must be refused.
				session.Player.InventoryDataItems[0].Quantity = 3;
				var bladesmith = SelectRecipe(session, "Bronze Axe");
				var row = bladesmith.InventoryUIInstance.InventoryElements.Single();
				Drop(session, bladesmith.Ingredient1DropZone, row);

				Drop(session, bladesmith.ExtraWeightDropZone, row);
				Assert.False(row.WasSuccessfullyDropped);
				Drop(session, bladesmith.Ingredient1DropZone, row);
				Assert.False(row.WasSuccessfullyDropped);

				Assert.Equal("x3/3", bladesmith.Ingredient1QuantityText.text);
				Assert.Equal("x0/1", bladesmith.Ingredient2QuantityText.text);
			}
		}

		[Fact]
		public void PlayingTheFourStagesQueuesTheWeaponAtTheBladesmithWithStatsFromThePresses()
		{
			using (var session = new GameSession())
			{
				session.BootInTown();
				var game = StartCrafting(session);
				var button = game.ActionButtonImage.GetComponent<CraftingActionButton>();

				// Forge 15 of 20 points: durability -10.
				Tap(session, button, 9);
				Assert.False(game.ContinueButton.gameObject.activeSelf);
				Tap(session, button, 6);
				Continue(session, game);
				// Hammer 7 taps = 14 points: sharpness +14, 4 over the limit of 10: durability -8.
				// The panel ends on the newest durability when a tap comes 0.7 s after the one before: 40, the
				// quench not yet played counting as missed (-30).
				Tap(session, button, 5);
				// The stage times in these comments count each frame as 1/30 s. For example, 21
				// frames give the 0.7 s gap, and 30 + 45 frames give the 2.5 s quench.
				session.Frames(100);
				Tap(session, button, 1);
				session.Frames(21);
				Tap(session, button, 1);
				session.Frames(100);
				// Durability runs 88 (85 + 3), then 78 after the forge's -10 and 70 after the
				// hammer's -8. The panel shows 70 - 30 = 40 while the quench is unplayed.
				Assert.Equal("40 / 100", game.CraftingResultsInstance.DurabilityResultText.text);
				Continue(session, game);
				// Quench 2.5 s = 7.5 of 15 points: durability -15. A release before the 2 s minimum leaves the button
				// for another hold.
				Hold(session, button, 30);
				Assert.False(game.ContinueButton.gameObject.activeSelf);
				Assert.True(game.ActionButtonImage.gameObject.activeSelf);
				// The quench time adds up across holds, so the second hold of 45 frames brings the
				// total to 75 frames, or 2.5 s.
				Hold(session, button, 45);
				Continue(session, game);
				// Grind 1.5 s = 6 points: sharpness +6, durability -6, weight -0.9.
				Hold(session, button, 45);
				session.Frames(90);
				// After the quench's -15 and the grind's -6, durability stands at 70 - 15 - 6 =
				// 49.
				Assert.Equal("49 / 100", game.CraftingResultsInstance.DurabilityResultText.text);
				Continue(session, game);

				var crafting = session.Player.BladesmithContentPlayerData.WeaponsBeingCrafted.Single();
				Assert.Equal(Building.Bladesmith1, crafting.CurrentBuilding);
				// Base 85, +3 for quality 1.
				Assert.Equal(49, crafting.WeaponData.BaseDurability, 2);
				Assert.Equal(40, crafting.WeaponData.BaseSharpness, 2);
				Assert.Equal(29.1, crafting.WeaponData.BaseFixedWeight, 2);
				Assert.Equal(30.9, crafting.WeaponData.BaseAccuracy, 2);
				// 5 s x quality 1 x 300 x 3, plus the stat sum x 0.6.
				Assert.Equal(4590, crafting.WeaponData.ResaleValueCoins);
				// The recipe in the settings data still reads 85, so the crafted blade's stats
				// live only on its own WeaponData.
				Assert.Equal(85, SettingsManager.Instance.WeaponDataInstance.WeaponsData["BronzeAxe"].BaseDurability);
				Assert.Equal(UIManager.Screen.Bladesmith, session.UI.CurrentScreen);
				Assert.True(session.UI.BladesmithScreenUIInstance.CraftingInProgressParentGo.activeSelf);
			}
		}

		[Fact]
		public void HammeringPastTheBladesDurabilityBreaksIt()
		{
			using (var session = new GameSession())
			{
				session.BootInTown();
				var game = StartCrafting(session);
				var button = game.ActionButtonImage.GetComponent<CraftingActionButton>();
				// Forge 20 of 20 points leaves durability 58.
				Tap(session, button, 20);
				Continue(session, game);

				// 20 hammer taps = 40 points, 30 over the limit of 10: durability -60.
				Tap(session, button, 20);

				var crafting = session.Player.BladesmithContentPlayerData.WeaponsBeingCrafted.Single();
				Assert.True(crafting.WeaponData.IsBroken);
				Assert.Equal("CraftingFailedHammeringKey", crafting.BrokenWeaponMessageKey);
				Assert.Equal(UIManager.Screen.Bladesmith, session.UI.CurrentScreen);
				Assert.True(session.UI.BladesmithScreenUIInstance.BrokenPopupParent.gameObject.activeSelf);
				// A broken blade needs no crafting time.
				session.Frames(1);
				Assert.True(session.UI.BladesmithScreenUIInstance.CollectWeaponButton.gameObject.activeSelf);
			}
		}

		private static RecipeElementUI Recipe(GameSession session, string name)
		{
			// Single finds the recipe row by its displayed name and throws if no row, or more than
			// one, matches.
			return session.UI.RecipeScreenUIInstance.RecipesContentParent.GetComponentsInChildren<RecipeElementUI>().Single(e => e.WeaponNameText.text == name);
		}

		/// <summary>
		/// Opens Bladesmith1 from the town, picks the recipe in the book and returns to the bladesmith.
		/// </summary>
		private static BladesmithScreenUI SelectRecipe(GameSession session, string name)
		{
			// Bladesmith1 is opened from the town first, so the recipe picked applies to that
			// building.
			session.Tap(Building.Bladesmith1);
			var bladesmith = session.UI.BladesmithScreenUIInstance;
			bladesmith.SelectRecipeButton.onClick.Invoke();
			Recipe(session, name).SelectWeaponButton.onClick.Invoke();
			Assert.Equal(UIManager.Screen.Bladesmith, session.UI.CurrentScreen);
			return bladesmith;
		}

		private static void Drop(GameSession session, BladesmithDropRegion zone, InventoryUIElement row)
		{
			// pointerDrag is set to the row's object so the drop zone can tell which row is being
			// dropped. The calls follow a real drag's order: begin, drop, end.
			var drag = new PointerEventData(EventSystem.current) { pointerDrag = row.gameObject };
			row.OnBeginDrag(drag);
			zone.OnDrop(drag);
			row.OnEndDrag(drag);
			// Ten frames pass before the caller checks the row and the slot texts.
			session.Frames(10);
		}

		/// <summary>
		/// Loads the Bronze Axe's three bronze ingots at Bladesmith1 and starts the crafting game.
		/// </summary>
		private static CraftingMiniGameManager StartCrafting(GameSession session)
		{
			var bladesmith = SelectRecipe(session, "Bronze Axe");
			Drop(session, bladesmith.Ingredient1DropZone, bladesmith.InventoryUIInstance.InventoryElements.Single());
			bladesmith.StartCraftingButton.onClick.Invoke();
			session.Frames(1);
			return session.UI.CraftingMiniGameManagerInstance;
		}

		private static void Tap(GameSession session, CraftingActionButton button, int taps)
		{
			// Each tap is a one-frame hold, so n taps take n frames of game time.
			for (int i = 0; i < taps; i++)
			{
				Hold(session, button, 1);
			}
		}

		private static void Hold(GameSession session, CraftingActionButton button, int frames)
		{
			var press = new PointerEventData(EventSystem.current);
			// The same event object goes to OnPointerDown and OnPointerUp, with the given number
			// of frames between them as the hold's length.
			button.OnPointerDown(press);
			session.Frames(frames);
			button.OnPointerUp(press);
		}

		/// <summary>
		/// Taps continue and waits for the next stage's background to fade in.
		/// </summary>
		private static void Continue(GameSession session, CraftingMiniGameManager game)
		{
			// The assertion fails here if the stage has not ended. The 40 frames give the next
			// stage's background time to fade in.
			Assert.True(game.ContinueButton.gameObject.activeSelf);
			game.ContinueButton.onClick.Invoke();
			session.Frames(40);
		}
	}
}
