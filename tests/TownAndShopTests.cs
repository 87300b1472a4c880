/*
 * Covers the town view and the shop. Tapping buildings and HUD buttons opens screens, and the HUD
 * shows player values. Camera pans and pinches are fed through InputState.Touches and stay inside
 * the town's bounds. Shop buys need two taps, and the tests check prices, costs, stock, popups and
 * task progress. Touch and Pinch set the touches for one frame and then clear them, and OpenShop
 * and ShopItem find offers by GameObject name.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class TownAndShopTests
	{
		[Theory]
		[InlineData(Building.Bladesmith1, UIManager.Screen.Bladesmith)]
		[InlineData(Building.Smelter1, UIManager.Screen.Smelter)]
		[InlineData(Building.Tavern, UIManager.Screen.Tavern)]
		[InlineData(Building.Arena, UIManager.Screen.OrderboardScreen)]
		[InlineData(Building.Storage, UIManager.Screen.HUD)]
		public void TappingABuildingOpensItsScreen(Building building, UIManager.Screen screen)
		{
			using (var session = new GameSession().BootInTown())
			{
				session.Tap(building);

				Assert.Equal(screen, session.UI.CurrentScreen);
				Assert.Equal(building, GridManager.Instance.CurrentlySelectedBuilding);
			}
		}

		[Theory]
		[InlineData(nameof(HUDUI.ShopButton), UIManager.Screen.Shop)]
		[InlineData(nameof(HUDUI.GemsButton), UIManager.Screen.IAPGems)]
		[InlineData(nameof(HUDUI.CoinsButton), UIManager.Screen.IAPCoins)]
		[InlineData(nameof(HUDUI.RecipeButton), UIManager.Screen.Recipe)]
		[InlineData(nameof(HUDUI.SettingsButton), UIManager.Screen.Settings)]
		[InlineData(nameof(HUDUI.WatchAdsButton), UIManager.Screen.Ads)]
		[InlineData(nameof(HUDUI.ChamberlainOrderboardButton), UIManager.Screen.OrderboardScreen)]
		[InlineData(nameof(HUDUI.MasterSmithOrderboardButton), UIManager.Screen.OrderboardScreen)]
		[InlineData(nameof(HUDUI.PlayerRankButton), UIManager.Screen.Tavern)]
		[InlineData(nameof(HUDUI.GameEventButton), UIManager.Screen.GameEvent)]
		public void HudButtonOpensItsScreen(string button, UIManager.Screen screen)
		{
			using (var session = new GameSession().BootInTown())
			{
				// The button is read by reflection from the HUDUI field of that name; a name that
				// is not a public field makes GetField return null and this line throw.
				session.Tap((Button)typeof(HUDUI).GetField(button).GetValue(session.UI.HUDUIInstance));

				Assert.Equal(screen, session.UI.CurrentScreen);
			}
		}

		[Fact]
		public void HudShowsThePlayersCoinsGemsRankAndForgeName()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				// 40 XP lies between Apprentice2 (25) and Apprentice3 (60).
				session.Player.GameDatas.PlayerXP = 40;
				// The later player boots onto the orderboard, so it is closed and 90 frames run
				// before the HUD is read.
				session.Tap(session.UI.OrderboardScreenUIInstance.CloseButton);
				session.Frames(90);

				var hud = session.UI.HUDUIInstance;
				Assert.Equal("3000", hud.CoinsText.text);
				Assert.Equal("40", hud.GemsText.text);
				Assert.False(string.IsNullOrEmpty(PlayFabManager.Instance.PlayerDisplayName));
				Assert.Equal(PlayFabManager.Instance.PlayerDisplayName, hud.ForgeNameText.text);
				Assert.Equal("Apprentice II", hud.PlayerRankText.text);
				// (40 − 25) / (60 − 25) = 15/35 ≈ 0.429 of the bar.
				Assert.Equal(15f / 35f, hud.PlayerRankProgressImage.fillAmount, 3);
			}
		}

		[Fact]
		public void CameraPansAndZoomsInsideTheTown()
		{
			using (var session = new GameSession().BootInTown())
			{
				var view = CameraManager.Instance.CameraInstance;
				// Screen 1080 x 1920 (aspect 0.5625), view 2 x 5 units high: one pixel is 5.625 / 1080 world
				// units. The town spans -10..10 and the view's half width is its size x 0.5625.
				Touch(session, TouchPhase.Began, new Vector2(540, 960));
				Touch(session, TouchPhase.Moved, new Vector2(740, 960));
				// A 200-pixel drag to the right moves the view left by 200 × 5.625 / 1080 ≈ 1.04
				// units.
				Assert.Equal(-200f * 5.625f / 1080f, view.transform.position.x, 3);

				// A drag that ends over a building does not open it.
				Assert.True(CameraManager.Instance.IsDraggingCamera);
				// Releasing over a building while the camera is dragging leaves the HUD in place.
				GridManager.Instance.GetBuilding(Building.Bladesmith1).OnPointerUp(new PointerEventData(EventSystem.current));
				Assert.Equal(UIManager.Screen.HUD, session.UI.CurrentScreen);

				// The view stops at the town's left edge.
				Touch(session, TouchPhase.Moved, new Vector2(20000, 960));
				// A 20000-pixel drag is clamped: −10 + 5 × 0.5625 = −7.1875.
				Assert.Equal(-10f + 5f * 0.5625f, view.transform.position.x, 3);

				// Spreading two fingers 100 pixels further apart zooms in by 1, down to half the widest
				// view; zoomed in, the view reaches further left, and zooming out pulls it back inside.
				Pinch(session, 100);
				Assert.Equal(4f, view.orthographicSize, 3);
				Pinch(session, 1000);
				// A 1000-pixel spread would pass 2.5, so the size is clamped there.
				Assert.Equal(2.5f, view.orthographicSize, 3);
				Touch(session, TouchPhase.Moved, new Vector2(20000, 960));
				// At size 2.5 the edge is −10 + 1.40625 = −8.59375.
				Assert.Equal(-10f + 2.5f * 0.5625f, view.transform.position.x, 3);
				Pinch(session, -350);
				// Spreading −350 would reach 6; the size stops at 5 and the position returns to
				// −7.1875.
				Assert.Equal(5f, view.orthographicSize, 3);
				Assert.Equal(-10f + 5f * 0.5625f, view.transform.position.x, 3);

				Touch(session, TouchPhase.Ended, new Vector2(20000, 960));
				// The dragging flag clears within 15 frames of the finger lifting.
				session.Frames(15);
				Assert.False(CameraManager.Instance.IsDraggingCamera);
			}
		}

		[Fact]
		public void BuyingOreTakesTwoTapsAndPaysCoinsForStoredOre()
		{
			using (var session = new GameSession().BootInTown())
			{
				var smelterTask = session.Player.OrderboardStatusPlayerData.SmelterOrderStatusData;
				smelterTask.CurrentTaskId = 1; // buy 5 low grade ore
				var buy = OpenShop(session, null, "LowGrade").BuyButton;
				// The low grade offer shows 750 coins before any tap.
				Assert.Equal("750", ShopItem(session, "LowGrade").BuyButtonText.text);

				// An unanswered confirm lapses after 6 seconds.
				session.Tap(buy);
				Assert.Equal("Confirm", ShopItem(session, "LowGrade").BuyButtonText.text);
				// After these frames the confirm has lapsed, so the next tap only asks again and
				// coins stay at 3000.
				session.Frames(200);
				session.Tap(buy);
				Assert.Equal(3000, session.Player.GameDatas.Coins);
				session.Tap(buy);

				// The second tap in a row pays: 3000 − 750 = 2250, and the task counts all 5 ore.
				Assert.Equal(2250, session.Player.GameDatas.Coins);
				Assert.Equal(5, session.Player.InventoryDataItems.Single(i => i.OreType == OreType.LowGrade).Quantity);
				Assert.Equal(5, smelterTask.QuantityCompleted);
				Assert.Equal(UIManager.Screen.Shop, session.UI.CurrentScreen);
				// The HUD coin text catches up within 60 frames.
				session.RunUntil(() => session.UI.HUDUIInstance.CoinsText.text == "2250", 60);
			}
		}

		[Theory]
		[InlineData(false, "6")]
		[InlineData(true, "3")]
		public void BuyingIngotsPaysTheShownGemsForAStackOfThatQuality(bool oreEvent, string price)
		{
			// The event began an hour ago and lasts two days, so it is running when the test
			// starts.
			var events = oreEvent ? new[] { (TimeSpan.FromHours(-1), TimeSpan.FromDays(2), EventsData.GameEventType.OreEvent) } : new (TimeSpan, TimeSpan, EventsData.GameEventType)[0];
			using (var session = EventsTests.SessionWithEvents(events).BootInTown())
			{
				// During an ore event, ingots are sold at half price.
				session.RunUntil(() => GameEventsManager.Instance.IsOreEventInProgress == oreEvent);
				var item = OpenShop(session, session.UI.ShopScreenUIInstance.IngotToggle, "BronzeIngot_5");
				Assert.Equal(price, item.BuyButtonText.text);
				session.Tap(item.BuyButton);
				session.Tap(item.BuyButton);

				// Booted players start with 40 gems, and the shown price is what is taken.
				Assert.Equal(40 - int.Parse(price), session.Player.GameDatas.Gems);
				var bronze = session.Player.InventoryDataItems.Where(i => i.DominantIngotType == IngotType.BronzeIngot).ToList();
				// The bought quality-5 stack of 3 stays separate from the quality-1 bronze stack.
				Assert.Equal(3, bronze.Single(i => i.IngotQuality == 5).Quantity);
				Assert.Equal(5, bronze.Single(i => i.IngotQuality == 1).Quantity);
				// One tap back on the ores tab shows the ores.
				session.Tap(session.UI.ShopScreenUIInstance.OreToggle);
				Assert.True(ShopItem(session, "LowGrade").gameObject.activeSelf);
			}
		}

		[Fact]
		public void AFingerLeftOnTheScreenAfterAPinchPansFromWhereItIs()
		{
			using (var session = new GameSession().BootInTown())
			{
				var view = CameraManager.Instance.CameraInstance;
				Touch(session, TouchPhase.Began, new Vector2(540, 960));
				Pinch(session, 100);
				// Finger 1 lifts while finger 0 stays down at its own position.
				InputState.Touches = new[]
				{
					new Touch { fingerId = 0, position = new Vector2(240, 960), phase = TouchPhase.Stationary },
					new Touch { fingerId = 1, position = new Vector2(740, 960), phase = TouchPhase.Ended },
				};
				session.Frames(1);
				float x = view.transform.position.x;

				// Moving finger 0 to where it already is must not make the view jump.
				Touch(session, TouchPhase.Moved, new Vector2(240, 960));
				Assert.Equal(x, view.transform.position.x, 3);
			}
		}

		[Fact]
		public void BuyingABladesmithBuildsItInTownAndShowsItThere()
		{
			using (var session = new GameSession().BootInTown())
			{
				var shop = session.UI.ShopScreenUIInstance;
				var item = OpenShop(session, shop.BuidlingsToggle, "BladesmithShopItem");
				Assert.False(ShopItem(session, "SmelterShopItem").BuyButton.gameObject.activeSelf); // from Apprentice3
				session.Tap(item.BuyButton);
				session.Tap(item.BuyButton);

				// 3000 − 2000 = 1000 coins are left after the buy.
				Assert.Equal(1000, session.Player.GameDatas.Coins);
				var bought = session.Player.BuildingDataItems.Single(b => b.CurrentBuilding == Building.Bladesmith2);
				Assert.Equal(1, bought.BuildingLevel);
				Assert.Equal(LevellingStatus.Idle, bought.BuildingLevellingStatus);
				var town = GridManager.Instance.GetBuilding(Building.Bladesmith2);
				Assert.True(town.gameObject.activeSelf);
				// The next Bladesmith is offered at 10000.
				Assert.Equal("10000", ShopItem(session, "BladesmithShopItem").BuyButtonText.text);

				// The camera glides to the new building and is read once it has stopped.
				session.RunUntil(() => !CameraManager.Instance.IsDraggingCamera, 60);
				var view = CameraManager.Instance.CameraInstance;
				Assert.Equal(town.CameraFocusTarget.position.x, view.transform.position.x, 2);
				Assert.Equal(town.CameraFocusTarget.position.y, view.transform.position.y, 2);
				Assert.Equal(3.9f, view.orthographicSize, 2);
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void AnOreBuyWithoutCoinsOrRoomShowsItsPopupAndChangesNothing(bool storageFull)
		{
			using (var session = new GameSession().BootInTown())
			{
				if (storageFull)
				{
					// 90 mid-grade ore leave no room for 5 more ore.
					session.Player.InventoryDataItems.Add(new PlayerData.InventoryData { OreType = OreType.MidGrade, Quantity = 90 });
				}
				else
				{
					// 700 coins are below the 750 price.
					session.Player.GameDatas.Coins = 700;
				}
				int coins = session.Player.GameDatas.Coins;
				var buy = OpenShop(session, null, "LowGrade").BuyButton;
				session.Tap(buy);
				session.Tap(buy);

				// Only the popup for the missing resource opens, and no ore or coins change.
				Assert.Equal(!storageFull, session.UI.NotEnoughCurrencyPopupInstance.ParentGameObject.activeSelf);
				Assert.Equal(storageFull, session.UI.NotEnoughStoragePopupInstance.ParentGameObject.activeSelf);
				Assert.Equal(coins, session.Player.GameDatas.Coins);
				Assert.DoesNotContain(session.Player.InventoryDataItems, i => i.OreType == OreType.LowGrade);
			}
		}

		/// <summary>
		/// Opens the shop from the HUD, on the given tab (null: the ores tab it opens on), and finds an offer.
		/// </summary>
		private static ShopElementUI OpenShop(GameSession session, Toggle tab, string offer)
		{
			session.Tap(session.UI.HUDUIInstance.ShopButton);
			// With a null tab the shop stays on the tab it opens on.
			if (tab != null)
			{
				session.Tap(tab);
			}
			return ShopItem(session, offer);
		}

		private static ShopElementUI ShopItem(GameSession session, string offer)
		{
			// Single throws unless exactly one offer has this GameObject name.
			return session.UI.ShopScreenUIInstance.ShopContentParent.GetComponentsInChildren<ShopElementUI>()
				.Single(e => e.name == offer);
		}

		private static void Touch(GameSession session, TouchPhase phase, Vector2 position)
		{
			// A single touch uses fingerId 0; clearing it after one frame stops it from repeating
			// in later frames.
			InputState.Touches = new[] { new Touch { position = position, phase = phase } };
			session.Frames(1);
			InputState.Touches = null;
		}

		/// <summary>
		/// Two fingers around the screen's centre move apart by spread pixels in one frame.
		/// </summary>
		private static void Pinch(GameSession session, float spread)
		{
			// Finger 0 was at 340 a frame ago and moves by −spread, so the gap to finger 1 at 740
			// grows from 400 to 400 + spread pixels.
			InputState.Touches = new[]
			{
				new Touch { fingerId = 0, position = new Vector2(340 - spread, 960), deltaPosition = new Vector2(-spread, 0), phase = TouchPhase.Moved },
				new Touch { fingerId = 1, position = new Vector2(740, 960), phase = TouchPhase.Moved },
			};
			session.Frames(1);
			InputState.Touches = null;
		}
	}
}
