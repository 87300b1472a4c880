using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// One player's session: a fresh save folder, the host's scene, and the player loop run frame by
	/// frame. Disposing quits the game as the engine does.
	/// </summary>
	public sealed class GameSession : IDisposable
	{
		public string SaveFolder { get; }

		public GameSession(string saveFolder = null)
		{
			SaveFolder = saveFolder ?? Directory.CreateTempSubdirectory("game-test-").FullName;
			Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", SaveFolder);
			Engine.Reset();
			// A new start is a new process: the store connection IAPManager keeps in static fields starts over.
			foreach (var field in typeof(IAPManager).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
			{
				field.SetValue(null, null);
			}
			GameScene.Build();
		}

		public PlayerData Player => PlayerDataManager.Instance.PlayerDataInstance;

		public UIManager UI => UIManager.Instance;

		/// <summary>
		/// Runs frames until the loading screen has handed over to the first screen. With pastTutorial,
		/// the player loaded at Start is first made a later player: every tutorial task claimed and
		/// every tutorial step seen.
		/// </summary>
		public GameSession Boot(bool pastTutorial = false)
		{
			Frames(3);
			if (pastTutorial)
			{
				Player.OrderboardStatusPlayerData.FTUETaskIndex = SettingsManager.Instance.FTUEDataInstance.FTUETasks.Count;
				foreach (var flag in typeof(PlayerData.GameData).GetFields())
				{
					if (flag.FieldType == typeof(bool))
					{
						flag.SetValue(Player.GameDatas, true);
					}
				}
			}
			RunUntil(() => !UI.LoadingScreenUIInstance.IsShown, 600);
			return this;
		}

		/// <summary>
		/// Boots a later player and closes the orderboard it opens on, back to the town's HUD.
		/// </summary>
		public GameSession BootInTown()
		{
			Boot(pastTutorial: true);
			Tap(UI.OrderboardScreenUIInstance.CloseButton);
			Assert.Equal(UIManager.Screen.HUD, UI.CurrentScreen);
			return this;
		}

		public void Frames(int count) => Engine.Frames(count);

		/// <summary>
		/// Taps a button or toggle as a player can: the tap does nothing unless it is shown and interactable.
		/// </summary>
		public void Tap(IPointerClickHandler control)
		{
			control.OnPointerClick(new PointerEventData(EventSystem.current));
		}

		/// <summary>
		/// Taps a building in town once the camera has stopped (a tap while it moves is ignored), then runs a frame.
		/// </summary>
		public void Tap(Building building)
		{
			RunUntil(() => !CameraManager.Instance.IsDraggingCamera);
			GridManager.Instance.GetBuilding(building).OnPointerUp(new PointerEventData(EventSystem.current));
			Frames(1);
		}

		/// <summary>
		/// A copy of the weapon's row in the shipped table, as the game copies a recipe for each blade.
		/// </summary>
		public Weapon CopyOfWeapon(string weaponId)
		{
			return GameConstants.DeepClone(SettingsManager.Instance.WeaponDataInstance.WeaponsData[weaponId]);
		}

		/// <summary>
		/// The testing hut's collect of a weapon of the given quality that passed its tests.
		/// </summary>
		public void CollectWeapon(string weaponId, int quality)
		{
			Weapon weapon = CopyOfWeapon(weaponId);
			weapon.Quality = quality;
			PlayerDataManager.Instance.UpdateUnlockedWeapons(weapon, false, false);
		}

		/// <summary>
		/// Runs frames until the condition holds, failing after maxFrames.
		/// </summary>
		public void RunUntil(Func<bool> condition, int maxFrames = 600)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return;
				}
				Engine.Frame();
			}
			Assert.True(condition(), "condition not met after " + maxFrames + " frames");
		}

		/// <summary>
		/// Taps the speaking NPC's box, one frame after each tap, until no dialog box is shown; returns the lines
		/// read (a tap on a line still typing only reveals it).
		/// </summary>
		public List<string> TapThroughDialog()
		{
			var lines = new List<string>();
			DialogBox box;
			for (int taps = 0; (box = Array.Find(UI.DialogUIInstance.DialogBoxes, b => b.gameObject.activeInHierarchy && b.Background.gameObject.activeSelf)) != null; taps++)
			{
				Assert.True(taps < 20, "the dialog does not end");
				if (box.MoreTextIndicator.gameObject.activeSelf)
				{
					lines.Add(box.SpeechText.text);
				}
				box.ClickHandlerButton.onClick.Invoke();
				Engine.Frame();
			}
			return lines;
		}

		/// <summary>
		/// Quits as the engine does; the save file is written.
		/// </summary>
		public void Quit()
		{
			Engine.Pause(true);
			Engine.Quit();
		}

		public void Dispose()
		{
			Engine.Reset();
		}
	}
}
