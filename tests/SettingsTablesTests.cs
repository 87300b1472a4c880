/*
 * Tests that the settings tables parse from CSV text. The tables are read from inline strings,
 * from the shipped weapon file and from the full set a boot loads. The last test repeats the parse
 * under a culture with comma decimals, dot grouping and day-first dates, and expects the same
 * values as under the invariant culture.
 */
using System;
using System.Globalization;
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
			// The header row and the blank line are both skipped, leaving qualities 1, 2 and 20.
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

			// Keys keep the file's row order, so the first two rows come first.
			Assert.Equal(new[] { "BronzeAxe", "BronzeDagger" }, weapons.Keys.Take(2));
			Assert.Equal(dominant, weapons[weaponId].DominantIngotType);
			Assert.Equal(quantity, weapons[weaponId].IngotQuantity);
		}

		[Fact]
		public void TablesReadTheSameOnADeviceWithCommaDecimalsAndDayFirstDates()
		{
			// A copied invariant culture is changed rather than a named one, so only the
			// separators and date pattern differ.
			var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			culture.NumberFormat.NumberDecimalSeparator = ",";
			culture.NumberFormat.NumberGroupSeparator = ".";
			culture.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
			var previous = CultureInfo.CurrentCulture;
			// The culture is restored in finally, so no later test parses under it.
			CultureInfo.CurrentCulture = culture;
			try
			{
				// A full boot loads every shipped table under this culture; a parse that used the
				// current culture could read "0.9" as 9.
				using (new GameSession().Boot())
				{
					var settings = SettingsManager.Instance;
					Assert.Equal(0.9f, settings.BladesmithLevelUpDataInstance.BladesmithLevelUpDatas[Building.Bladesmith1][2].TimeMultiplier);
					Assert.Equal(0.8f, settings.SmelterLevelUpDataInstance.SmelterLevelUpDatas[Building.Smelter1][4].TimeMultiplier);
					Assert.Equal(0.25f, settings.CraftingMiniGameDataInstance.MiniGameDataValues[CraftingMiniGameData.EXTRA_WEIGHT_MODIFIER]);
					Assert.Equal(0.8f, settings.GameDataInstance.GameDataValues[GameData.WEAPON_SMELT_QUALITY_MODIFIER]);
					Assert.Equal(1.1f, settings.QualityVsCostDataInstance.QualityToCostTable[2]);
					Assert.Equal(2.5f, settings.WeaponDataInstance.WeaponsData["BronzeMace"].QuenchMinSeconds);
				}
				// The odds text uses a dot decimal, which must read as 42.5 under the comma
				// culture.
				var odds = OreSmeltingOddsData.InitializeViaLocalFile("Key,LowGrade,MidGrade,HighGrade\nCopperIngot,42.5,45,45\n");
				Assert.Equal(42.5f, odds.OreSmeltingOddsDataValues[OreType.LowGrade].IngotTypeChance["CopperIngot"]);
				// The row has more fields than the header. The start column is month-first, which
				// the day-first culture would not read as such; the end time must also come back
				// marked as UTC.
				var gemEvent = EventsData.InitializeViaLocalFile("StartUTC,EndUTC,GameEventType\n01/15/2027 10:00:00,01/17/2027 10:00:00,GemEvent,a,b,c,d,e,f\n").Events[0];
				Assert.Equal(new DateTime(2027, 1, 15, 10, 0, 0), gemEvent.StartDateTimeUTC);
				Assert.Equal(DateTimeKind.Utc, gemEvent.EndDateTimeUTC.Kind);
			}
			finally
			{
				CultureInfo.CurrentCulture = previous;
			}
		}
	}
}
