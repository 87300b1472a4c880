using System.Linq;
using Host;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
	public class GameClassesTests
	{
		[Fact]
		public void BladesmithListsEveryStartingIngotThenOnlyTheChosenRecipesDominantIngot()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				GridManager.Instance.GetBuilding(Building.Bladesmith1).OnPointerUp(new PointerEventData(EventSystem.current));
				var inventory = session.UI.BladesmithScreenUIInstance.InventoryUIInstance;
				Assert.Equal(new[] { IngotType.BronzeIngot, IngotType.TinIngot, IngotType.CopperIngot },
					inventory.InventoryElements.Select(row => row.InventoryDataRef.DominantIngotType));

				session.UI.BladesmithScreenUIInstance.SelectWeaponButton.onClick.Invoke();
				var bronzeAxe = session.UI.RecipeScreenUIInstance.RecipesContentParent.GetComponentsInChildren<RecipeElementUI>()[0];
				bronzeAxe.SelectWeaponButton.onClick.Invoke();

				Assert.Equal(UIManager.Screen.Bladesmith, session.UI.CurrentScreen);
				var row = Assert.Single(inventory.InventoryElements);
				Assert.Equal(IngotType.BronzeIngot, row.InventoryDataRef.DominantIngotType);
				Assert.Equal("x5", row.ItemQuantityText.text);
				Assert.Equal(1, inventory.ContentParent.GetComponentsInChildren<InventoryUIElement>().Length);
			}
		}

		[Theory]
		[InlineData("BronzeAxe", IngotType.BronzeIngot, 3)]
		[InlineData("IronVikingSword", IngotType.IronIngot, 5)]
		[InlineData("SteelKukrid", IngotType.SteelIngot, 6)]
		public void ShippedWeaponTableTakesTheDominantIngotFromItsIngotColumns(string weaponId, IngotType dominant, int quantity)
		{
			var weapons = WeaponData.InitializeViaLocalFile(GameScene.LoadSettingsFile("WeaponData").text).WeaponsData;

			Assert.Equal(new[] { "BronzeAxe", "BronzeDagger" }, weapons.Keys.Take(2));
			Assert.Equal(dominant, weapons[weaponId].DominantIngotType);
			Assert.Equal(quantity, weapons[weaponId].IngotQuantity);
		}
	}
}
