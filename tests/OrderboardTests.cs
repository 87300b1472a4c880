/*
 * Drives the orderboard through the game's own screens with GameSession. Each test boots a new or
 * later player, sets order-line status or inventory in PlayerData directly, and then opens the
 * board by tapping a building or a HUD button. It then checks the board's texts and buttons along
 * with the coins, gems, inventory and task index a claim changes. Status is written before the
 * board is opened, because a change only shows once the board is opened again, as
 * ALineThatHadNoTaskShowsItsSectionOnceATaskIsThere shows. PlayFirstDialog, OpenGiveTinTask and
 * Meet are the shared steps that bring a player to the tutorial task, the smelter's give-tin task
 * and a met bladesmith-2 task.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
	public class OrderboardTests
	{
		/// <summary>
		/// A new player's first dialog leaves the board in tutorial mode: the tutorial task
		/// container is shown instead of the order tabs, and the claim button stays hidden while
		/// the count is 0/1.
		/// </summary>
		[Fact]
		public void NewPlayerTappingTheBladesmithPlaysTheFirstDialog()
		{
			using (var session = new GameSession())
			{
				session.Boot();
				List<string> lines = PlayFirstDialog(session);

				// TapThroughDialog records a line only while the more-text indicator shows, so
				// this is the number of taps made while that indicator was shown.
				Assert.Equal(3, lines.Count);
				Assert.StartsWith("Welcome to my kingdom", lines[0]);
				Assert.True(session.Player.GameDatas.HasSeenFTUEFirstDialog);
				var board = session.UI.OrderboardScreenUIInstance;
				Assert.True(board.FTUETaskContainer.activeSelf);
				Assert.False(board.OrderboardTabs.activeSelf);
				Assert.Equal("Your First Blade", board.FTUETaskTitle.text);
				Assert.Equal("Bronze Axe: 0/1 crafted", board.FTUETaskStatus.text);
				Assert.False(board.FTUETaskClaimButton.gameObject.activeSelf);
			}
		}

		[Fact]
		public void NewPlayerClaimsTheFirstTutorialTaskAndGetsTheNext()
		{
			using (var session = new GameSession())
			{
				session.Boot();
				PlayFirstDialog(session);
				var board = session.UI.OrderboardScreenUIInstance;
				board.FTUEOkButton.onClick.Invoke();

				// The testing hut's collect of a bronze axe that passed its tests.
				session.CollectWeapon("BronzeAxe", 1);
				// The board is reopened from the HUD so that it reads the count again after the
				// collect.
				session.UI.HUDUIInstance.MasterSmithOrderboardButton.onClick.Invoke();

				Assert.Equal("Bronze Axe: 1/1 crafted", board.FTUETaskStatus.text);
				Assert.True(board.FTUETaskClaimButton.gameObject.activeSelf);
				// The tutorial pointer moves onto the claim button once the task is complete.
				Assert.Same(board.FTUETaskClaimButton.transform, session.UI.TutorialUIInstance.CurrentTarget);

				board.FTUETaskClaimButton.onClick.Invoke();
				// The player starts with 3000 coins and 40 gems, and the first tutorial task adds
				// 500 coins and 5 gems.
				Assert.Equal(3000 + 500, session.Player.GameDatas.Coins);
				Assert.Equal(40 + 5, session.Player.GameDatas.Gems);
				// The claim plays a two-line dialog, and the game returns to the HUD after it
				// rather than to the board.
				Assert.Equal(2, session.TapThroughDialog().Count);
				session.RunUntil(() => session.UI.CurrentScreen == UIManager.Screen.HUD);

				// The tutorial index moves from 0 to 1, and the next task shows with its claim
				// hidden because nothing of it is done yet.
				Assert.Equal(1, session.Player.OrderboardStatusPlayerData.FTUETaskIndex);
				session.UI.HUDUIInstance.MasterSmithOrderboardButton.onClick.Invoke();
				Assert.Equal("New Recipe", board.FTUETaskTitle.text);
				Assert.False(board.FTUETaskClaimButton.gameObject.activeSelf);
			}
		}

		/// <summary>
		/// The later player already holds a stack of 3 tin ingots, so task 4 is complete as soon as
		/// the board opens.
		/// </summary>
		[Fact]
		public void LaterPlayerGivesIngotsForASmelterTask()
		{
			using (var session = new GameSession())
			{
				session.BootInTown();
				var board = OpenGiveTinTask(session);
				PlayerData.InventoryData tin = session.Player.InventoryDataItems.Find(item => item.DominantIngotType == IngotType.TinIngot);
				// The sell price is read before the claim, because the claim removes the whole tin
				// stack.
				int tinValue = tin.SellPrice;

				Assert.Equal("Tin Ingot: 3/3 in storage", board.SmelterTaskStatus.text);
				Assert.Equal("x" + tinValue, board.SmelterGiveIngotsCoinRewardText.text);
				board.SmelterTaskClaimButton.onClick.Invoke();

				// The reward is the task's 1000 coins plus the tin stack's sell price, which is
				// the same value the reward text shows.
				Assert.Equal(3000 + 1000 + tinValue, session.Player.GameDatas.Coins);
				Assert.Equal(40 + 5, session.Player.GameDatas.Gems);
				Assert.DoesNotContain(tin, session.Player.InventoryDataItems);
				// The claim moves the smelter line from task 4 to task 5. After the dialog the
				// board shows again with task 5's sell order at 0/2.
				Assert.Equal(5, session.Player.OrderboardStatusPlayerData.SmelterOrderStatusData.CurrentTaskId);
				session.TapThroughDialog();
				session.RunUntil(() => session.UI.CurrentScreen == UIManager.Screen.OrderboardScreen);
				Assert.Equal("Copper Ingot: 0/2 sold", board.SmelterTaskStatus.text);
			}
		}

		[Fact]
		public void ClaimIsRefusedWhileTheTaskIsIncomplete()
		{
			using (var session = new GameSession())
			{
				session.BootInTown();
				PlayerData.InventoryData tin = session.Player.InventoryDataItems.Find(item => item.DominantIngotType == IngotType.TinIngot);
				// The stack is cut to 2 before the board opens, so the board reads 2/3.
				tin.Quantity = 2;
				var board = OpenGiveTinTask(session);

				Assert.Equal("Tin Ingot: 2/3 in storage", board.SmelterTaskStatus.text);
				Assert.False(board.SmelterTaskClaimButton.gameObject.activeSelf);
				// The hidden claim button's onClick is invoked directly to show that the handler
				// itself refuses an incomplete task. The two frames give any delayed effect time
				// to happen, yet coins, stack, task id and screen all stay as they were.
				board.SmelterTaskClaimButton.onClick.Invoke();
				session.Frames(2);

				Assert.Equal(3000, session.Player.GameDatas.Coins);
				Assert.Equal(2, tin.Quantity);
				Assert.Equal(4, session.Player.OrderboardStatusPlayerData.SmelterOrderStatusData.CurrentTaskId);
				Assert.Equal(UIManager.Screen.OrderboardScreen, session.UI.CurrentScreen);
			}
		}

		[Fact]
		public void EachTaskOfTheBladesmith2LineIsShownAndClaimedInTurn()
		{
			using (var session = new GameSession())
			{
				session.BootInTown();
				var board = session.UI.OrderboardScreenUIInstance;
				// The tasks are taken in the order of the table's values, which the test treats as
				// the line's task order.
				var tasks = SettingsManager.Instance.BladesmithOrderboardDataInstance2.BladesmithOrders.Values.ToList();
				// The first task is met before the board opens, so its claim is interactable at
				// once.
				Meet(session, tasks[0]);
				session.Tap(Building.Arena);

				for (int i = 0; i < tasks.Count; i++)
				{
					Assert.NotEqual("Invalid order", board.Bladesmith2TaskDescription.text);
					Assert.NotEqual(string.Empty, board.Bladesmith2TaskStatus.text);
					// The task title is the failure message, so a failing run names the task that
					// could not be claimed.
					Assert.True(board.Bladesmith2TaskClaimButton.interactable, board.Bladesmith2TaskTitle.text);
					int coins = session.Player.GameDatas.Coins;
					board.Bladesmith2TaskClaimButton.onClick.Invoke();
					// The check is at least, not equal, so any coins added beyond the task's own
					// reward do not fail it.
					Assert.True(session.Player.GameDatas.Coins >= coins + tasks[i].RewardCoins);
					if (i + 1 < tasks.Count)
					{
						// The next task is met before the dialog closes, so the board shows that
						// task as complete when it comes back.
						Meet(session, tasks[i + 1]);
					}
					session.TapThroughDialog();
					session.RunUntil(() => session.UI.CurrentScreen == UIManager.Screen.OrderboardScreen);
				}
				// After all claims the current id equals the task count; for example, a line of 5
				// tasks ends on id 5.
				Assert.Equal(tasks.Count, session.Player.OrderboardStatusPlayerData.BladesmithOrderStatusData2.CurrentTaskId);
			}
		}

		[Fact]
		public void ALineThatHadNoTaskShowsItsSectionOnceATaskIsThere()
		{
			using (var session = new GameSession())
			{
				session.BootInTown();
				var status = session.Player.OrderboardStatusPlayerData;
				// The four current ids are saved so they can be put back after the empty-line
				// check.
				int smelter = status.SmelterOrderStatusData.CurrentTaskId, building = status.BuildingOrderStatusData.CurrentTaskId;
				int bladesmith1 = status.BladesmithOrderStatusData1.CurrentTaskId, bladesmith2 = status.BladesmithOrderStatusData2.CurrentTaskId;
				// Id 999 lies past the tables, so each line has no task and the board shows its
				// no-tasks text.
				status.SmelterOrderStatusData.CurrentTaskId = status.BuildingOrderStatusData.CurrentTaskId = 999;
				status.BladesmithOrderStatusData1.CurrentTaskId = status.BladesmithOrderStatusData2.CurrentTaskId = 999;
				var board = session.UI.OrderboardScreenUIInstance;
				session.Tap(Building.Arena);
				Assert.True(board.NoSmelterTasksText.gameObject.activeSelf);
				// The board is closed so that the next tap on the arena opens it again with the
				// restored ids.
				board.CloseButton.onClick.Invoke();

				status.SmelterOrderStatusData.CurrentTaskId = smelter;
				status.BuildingOrderStatusData.CurrentTaskId = building;
				status.BladesmithOrderStatusData1.CurrentTaskId = bladesmith1;
				status.BladesmithOrderStatusData2.CurrentTaskId = bladesmith2;
				session.Tap(Building.Arena);
				Assert.True(board.SmelterTaskSectionGo.activeSelf && board.BuildingTaskSectionGo.activeSelf && board.Bladesmith1TaskSectionGo.activeSelf && board.Bladesmith2TaskSectionGo.activeSelf);
				Assert.False(board.NoSmelterTasksText.gameObject.activeSelf || board.NoBuildingTasksText.gameObject.activeSelf || board.NoBladesmith1TasksText.gameObject.activeSelf || board.NoBladesmith2TasksText.gameObject.activeSelf);
			}
		}

		/// <summary>
		/// Crafts or sells what the task asks (its count), or puts the weapons to give in storage.
		/// </summary>
		private static void Meet(GameSession session, BladesmithOrderboardData.BladesmithOrder task)
		{
			// Setting the completed count to the task's quantity covers crafting and selling
			// tasks. For GiveWeapon tasks the loop also adds that many copies at the minimum
			// quality; for example, a task to give 2 bronze axes adds two axe entries at that
			// task's MinQuality. Other task types make the loop condition false at once.
			session.Player.OrderboardStatusPlayerData.BladesmithOrderStatusData2.QuantityCompleted = task.Quantity;
			for (int i = 0; task.OrderType == BladesmithOrderboardData.BladesmithRequirementType.GiveWeapon && i < task.Quantity; i++)
			{
				var weapon = session.CopyOfWeapon(task.WeaponId);
				weapon.Quality = task.MinQuality;
				session.Player.InventoryDataItems.Add(new PlayerData.InventoryData { WeaponRef = weapon });
			}
		}

		/// <summary>
		/// Taps the first bladesmith, and reads the dialog through to the board.
		/// </summary>
		private static List<string> PlayFirstDialog(GameSession session)
		{
			// The dialog screen and the unset flag are checked before reading, so the dialog read
			// is the first one the player sees.
			session.Tap(Building.Bladesmith1);
			Assert.Equal(UIManager.Screen.Dialog, session.UI.CurrentScreen);
			Assert.False(session.Player.GameDatas.HasSeenFTUEFirstDialog);

			List<string> lines = session.TapThroughDialog();
			session.RunUntil(() => session.UI.CurrentScreen == UIManager.Screen.OrderboardScreen);
			return lines;
		}

		/// <summary>
		/// A later player in town whose smelter line is at its task 4 (give 3 tin ingots) taps the arena and picks
		/// the Master Smith tab.
		/// </summary>
		private static OrderboardScreenUI OpenGiveTinTask(GameSession session)
		{
			// The task id is set before the tap so that the board opens on task 4.
			session.Player.OrderboardStatusPlayerData.SmelterOrderStatusData.CurrentTaskId = 4;
			var board = session.UI.OrderboardScreenUIInstance;
			session.Tap(Building.Arena);
			// The toggle is switched on directly to pick the Master Smith tab, and the smelter
			// container must then be active.
			board.MasterSmithToggle.isOn = true;
			Assert.True(board.SmelterTaskContainer.activeSelf);
			return board;
		}
	}
}
