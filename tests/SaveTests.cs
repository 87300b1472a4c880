using System.IO;
using FSG.Log;
using PlayFab.Json;
using PlayFab.StandIn;
using UnityEngine.Analytics;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Covers the local player file, the server's user data, and analytics on desktop.
	/// </summary>
	public class SaveTests
	{
		private const string PLAYER_FILE = "FIFPlayerDataL.dat";

		[Fact]
		public void APurchaseSurvivesARestart()
		{
			string folder;
			using (var session = new GameSession().BootInTown())
			{
				folder = session.SaveFolder;
				session.Tap(session.UI.HUDUIInstance.RecipeButton);
				var dagger = Assert.Single(session.UI.RecipeScreenUIInstance.GetComponentsInChildren<RecipeElementUI>(),
					recipe => recipe.WeaponNameText.text == "Bronze Dagger");
				session.Tap(dagger.UnlockedWeaponButton);
				session.Tap(dagger.UnlockedWeaponButton);
				// The two taps take the gems from 40 to 35. That value must survive the restart.
				Assert.Equal(35, session.Player.GameDatas.Gems);
				// Quit writes the save before the folder is reused.
				session.Quit();
			}

			// A session given the same folder reads the same save.
			using (var second = new GameSession(folder).Boot())
			{
				Assert.Equal(35, second.Player.GameDatas.Gems);
				Assert.True(second.Player.DiscoveredWeapons.ContainsKey("BronzeDagger"));
			}
		}

		/// <summary>
		/// The player file is written every 30 s of play and when the game is paused; what a later start reads
		/// from it is the player as saved, part for part.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ThePlayerFileGivesBackEveryPartOfThePlayer(bool paused)
		{
			string folder;
			string saved;
			using (var session = new GameSession().Boot(pastTutorial: true))
			{
				folder = session.SaveFolder;
				var player = session.Player;
				player.GameDatas.Coins = 4321;
				player.GameDatas.Gems = 77;
				player.InventoryDataItems.Add(new PlayerData.InventoryData { DominantIngotType = IngotType.IronIngot, IngotQuality = 12, Quantity = 3 });
				player.InventoryDataItems.Add(new PlayerData.InventoryData { WeaponRef = new Weapon { WeaponId = "BronzeAxe", DominantIngotType = IngotType.BronzeIngot, Quality = 9, ResaleValueCoins = 140 } });
				player.BuildingDataItems.Add(new PlayerData.BuildingData { CurrentBuilding = Building.Bladesmith2, BuildingLevel = 2 });
				player.DiscoveredWeapons["BronzeDagger"] = new PlayerData.UnlockedAndCrafterWeapons { CurrentXP = 30, WeaponQuality = 7, WeaponSharpness = 41.5f };
				player.Smelter1SlotsPlayerData.Add(new PlayerData.SmelterSlotData { SlotId = 1, OriginOre = OreType.MidGrade, Quantity = 5, TotalSmeltTimeMs = 60000f });
				player.OrderboardStatusPlayerData.SmelterOrderStatusData.CurrentTaskId = 3;
				player.OrderboardStatusPlayerData.BladesmithOrderStatusData2.QuantityCompleted = 2;

				string file = Path.Combine(folder, PLAYER_FILE);
				if (paused)
				{
					Engine.Pause(true);
				}
				else
				{
					// The bound of 30 × 30 lets the wait cover one save interval.
					session.RunUntil(() => File.Exists(file), 30 * 30);
				}
				// Serialized after the write, so it captures the player the file should give back.
				saved = PlayFabSimpleJson.SerializeObject(player);
				// The coin value does not appear as plain text in the file.
				Assert.DoesNotContain("4321", File.ReadAllText(file));
			}

			using (var second = new GameSession(folder))
			{
				// One frame is enough for the new session to load the file, without calling Boot.
				second.Frames(1);
				Assert.Equal(4321, second.Player.GameDatas.Coins);
				// The whole player is compared, so every part has to round-trip.
				Assert.Equal(saved, PlayFabSimpleJson.SerializeObject(second.Player));
			}
		}

		[Fact]
		public void AnUnreadablePlayerFileStartsANewPlayer()
		{
			string folder;
			using (var session = new GameSession().Boot(pastTutorial: true))
			{
				folder = session.SaveFolder;
				session.Player.GameDatas.Coins = 1234;
				session.Quit();
			}
			string file = Path.Combine(folder, PLAYER_FILE);
			string saved = File.ReadAllText(file);
			// Keeping only the first half makes the file unreadable.
			File.WriteAllText(file, saved.Substring(0, saved.Length / 2));

			using (var second = new GameSession(folder).Boot())
			{
				// New-player defaults: 3000 coins, 5 buildings and no screen open.
				Assert.Equal(3000, second.Player.GameDatas.Coins);
				Assert.Equal(5, second.Player.BuildingDataItems.Count);
				Assert.Equal(UIManager.Screen.None, second.UI.CurrentScreen);
			}
		}

		[Fact]
		public void AnUnreadablePlayerFileIsKeptWhenTheNewPlayerIsSaved()
		{
			string folder = Directory.CreateTempSubdirectory("game-test-").FullName;
			string file = Path.Combine(folder, PLAYER_FILE);
			File.WriteAllText(file, "not a save");
			using (var session = new GameSession(folder).Boot())
			{
				session.Quit();
			}

			// The unreadable file is moved aside to .bak instead of being overwritten.
			Assert.Equal("not a save", File.ReadAllText(file + ".bak"));
		}

		[Fact]
		public void AChangedInventoryReachesTheServersUserData()
		{
			using (var session = new GameSession().Boot(pastTutorial: true))
			{
				string playFabId = PlayFabManager.Instance.PlayFabId;
				PlayerDataManager.Instance.AddInventoryItem(new PlayerData.InventoryData { OreType = OreType.HighGrade, Quantity = 4 });
				string inventory = PlayFabSimpleJson.SerializeObject(session.Player.InventoryDataItems);

				// One part goes up per request, and the parts are checked every 30 s.
				session.RunUntil(() => TitleServer.GetUserData(playFabId, "InventoryData") == inventory, 4 * 30 * 30);
			}
		}

		[Fact]
		public void AKeyListedInUpdatePlayerLocalDataCSVReplacesTheLocalPartAtTheNextLogin()
		{
			string folder;
			string playFabId;
			using (var session = new GameSession().Boot(pastTutorial: true))
			{
				folder = session.SaveFolder;
				playFabId = PlayFabManager.Instance.PlayFabId;
				session.Quit();
			}
			// The title's operator replaces the player's inventory on the server and flags it.
			TitleServer.SetUserData(playFabId, "InventoryData", "[{\"OreType\":3,\"Quantity\":7}]");
			// Game is changed on the server too, but it is not listed in the flag.
			TitleServer.SetUserData(playFabId, "Game", "{\"Coins\":1}");
			// Only the keys named in this list replace local parts.
			TitleServer.SetUserData(playFabId, "UpdatePlayerLocalDataCSV", "InventoryData");

			using (var second = new GameSession(folder).Boot())
			{
				var item = Assert.Single(second.Player.InventoryDataItems);
				Assert.Equal(OreType.HighGrade, item.OreType);
				Assert.Equal(7, item.Quantity);
				// Game was not listed: the local coins stay.
				Assert.Equal(3000, second.Player.GameDatas.Coins);
				// The list is cleared once it has been applied, so the next login does not apply
				// it again.
				Assert.Equal(string.Empty, TitleServer.GetUserData(playFabId, "UpdatePlayerLocalDataCSV"));
			}
		}

		[Fact]
		public void AnalyticsEventsStayOnADesktopDevice()
		{
			using (var session = new GameSession().Boot())
			{
				// On desktop, events are logged instead of sent.
				Assert.Contains(FSGDebug.GetRecentLines(), line => line.Contains("Not sending event: LoginSuccess"));
				Assert.Empty(Analytics.CustomEvents);
			}
		}
	}
}
