/*
 * Checks start-up. A fresh session boots a new player to the tutorial with starting coins, gems
 * and buildings, and quitting writes a save that a second session on the same folder loads. A
 * player past the tutorial boots to the orderboard.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void NewPlayerBootsToTheTutorialAndASecondStartLoadsTheSave()
		{
			// The folder is kept outside the first using so the second session can open the same
			// save.
			string folder;
			using (var session = new GameSession())
			{
				folder = session.SaveFolder;
				session.Boot();

				Assert.True(SettingsManager.Instance.AllSettingsInitializedSuccessfully);
				Assert.Equal(UIManager.Screen.None, session.UI.CurrentScreen);
				Assert.True(GridManager.Instance.GetBuilding(Building.Bladesmith1).TutorialArrow.activeSelf);
				Assert.Equal(3000, session.Player.GameDatas.Coins);
				Assert.Equal(40, session.Player.GameDatas.Gems);
				Assert.Equal(5, session.Player.BuildingDataItems.Count);

				// A changed coin count shows that the second boot reads the save rather than the
				// starting values.
				session.Player.GameDatas.Coins = 1234;
				session.Quit();
				Assert.True(File.Exists(Path.Combine(folder, "FIFPlayerDataL.dat")));
			}

			using (var second = new GameSession(folder))
			{
				second.Boot();
				Assert.Equal(1234, second.Player.GameDatas.Coins);
			}
		}

		[Fact]
		public void LaterPlayerBootsToTheOrderboard()
		{
			using (var session = new GameSession())
			{
				session.Boot(pastTutorial: true);
				Assert.Equal(UIManager.Screen.OrderboardScreen, session.UI.CurrentScreen);
			}
		}
	}
}
