/*
 * Tests selling from the first smithy's inventory. Tapping an inventory row opens the sell popup,
 * where confirm pays the item's sell price and removes it from both PlayerData and the listed
 * rows, while cancel changes nothing. A smelter SellIngot order is set as current so that an ingot
 * sale can be seen counting toward it.
 */
using System.Linq;
using Xunit;

namespace Tests
{
	public class SellTests
	{
		/// <summary>
		/// Opens the first smithy with no recipe chosen: its inventory lists everything and tapping a
		/// row offers to sell it.
		/// </summary>
		private static InventoryUI OpenSmithyInventory(GameSession session)
		{
			session.Tap(Building.Bladesmith1);
			return session.UI.BladesmithScreenUIInstance.InventoryUIInstance;
		}

		private static void Sell(InventoryUI inventory, PlayerData.InventoryData item)
		{
			// Single fails unless exactly one row shows the item. Tapping the row opens the popup,
			// and its confirm sells the item.
			inventory.InventoryElements.Single(row => row.InventoryDataRef == item).ItemButton.onClick.Invoke();
			UIManager.Instance.SellInventoryItemPopupInstance.ConfirmSellButton.onClick.Invoke();
		}

		[Fact]
		public void SellingAnIngotStackAndAWeaponPaysTheirPriceAndCountsForTheSellIngotOrder()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				var sellIngotOrder = SettingsManager.Instance.SmelterOrderboardDataInstance.SmelterOrders.Values
					.First(order => order.OrderType == SmelterOrderboardData.SmelterRequirementType.SellIngot);
				var orderStatus = session.Player.OrderboardStatusPlayerData.SmelterOrderStatusData;
				// The smelter line is placed on the first SellIngot order in the table, so the
				// ingot sale counts toward it.
				orderStatus.CurrentTaskId = sellIngotOrder.TaskIndex;
				var ingots = session.Player.InventoryDataItems.First(item => item.DominantIngotType == sellIngotOrder.IngotRequirement);
				var weapon = new PlayerData.InventoryData { WeaponRef = session.CopyOfWeapon("BronzeAxe") };
				// The copied axe is given a resale value before its sell price is read below.
				weapon.WeaponRef.ResaleValueCoins = 70;
				session.Player.InventoryDataItems.Add(weapon);
				var inventory = OpenSmithyInventory(session);
				int coins = session.Player.GameDatas.Coins;
				// Prices and quantity are read before selling, because the sold items leave the
				// inventory.
				int ingotPrice = ingots.SellPrice;
				int weaponPrice = weapon.SellPrice;
				int ingotQuantity = ingots.Quantity;

				Sell(inventory, ingots);
				Sell(inventory, weapon);

				Assert.Equal(coins + ingotPrice + weaponPrice, session.Player.GameDatas.Coins);
				Assert.DoesNotContain(ingots, session.Player.InventoryDataItems);
				Assert.DoesNotContain(weapon, session.Player.InventoryDataItems);
				Assert.DoesNotContain(inventory.InventoryElements, row => row.InventoryDataRef == ingots || row.InventoryDataRef == weapon);
				// Selling the stack counts its whole quantity; for example, a stack of 3 ingots
				// makes the order's completed count 3.
				Assert.Equal(ingotQuantity, orderStatus.QuantityCompleted);
				Assert.False(session.UI.SellInventoryItemPopupInstance.ParentGameObject.activeSelf);
			}
		}

		[Fact]
		public void CancellingASaleKeepsTheItemAndTheCoins()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				var inventory = OpenSmithyInventory(session);
				var row = inventory.InventoryElements[0];
				var item = row.InventoryDataRef;
				int coins = session.Player.GameDatas.Coins;
				var popup = session.UI.SellInventoryItemPopupInstance;

				row.ItemButton.onClick.Invoke();
				Assert.True(popup.ParentGameObject.activeSelf);
				// The popup shows the item's sell price before anything is confirmed.
				Assert.Contains(item.SellPrice.ToString(), popup.SellRewardText.text);
				popup.CancelButton.onClick.Invoke();

				Assert.False(popup.ParentGameObject.activeSelf);
				Assert.Equal(coins, session.Player.GameDatas.Coins);
				Assert.Contains(item, session.Player.InventoryDataItems);
				Assert.Contains(inventory.InventoryElements, r => r.InventoryDataRef == item);
			}
		}
	}
}
