using System.Linq;
using Host;
using Xunit;

namespace Tests
{
	public class SettingsTablesTests
	{
		[Fact]
		public void QualityVsCostTableReadsEachQualityFromItsCsv()
		{
			var table = QualityVsCostData.InitializeViaLocalFile("Quality,Multiplier\r\n1,1.0\r\n2,1.25\r\n\r\n20,3.5\r\n");

			Assert.Equal(3, table.QualityToCostTable.Count);
			Assert.Equal(1.25f, table.QualityToCostTable[2]);
			Assert.Equal(3.5f, table.QualityToCostTable[20]);
		}

		[Theory]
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
