/*
 * Tests the settings screen and what hangs off it. These include music staying off across a
 * restart on the same save folder, a new forge name reaching the server and the HUD, the credits
 * panel, and the link buttons' console output. They also cover the customer-support form's success
 * and failure, and the two ways of opening the debug panel. OnSettings boots a later player, waits
 * for a display name and opens the settings. RunUntilAnswered waits on the clock, because the logs
 * service answers off the game thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using FSG.Log.StandIn;
using PlayFab.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class SettingsScreenTests
	{
		[Fact]
		public void MusicSwitchedOffStaysOffAfterARestart()
		{
			// The first session's save folder is kept so that the second session starts on the
			// same saves.
			string folder;
			using (var session = OnSettings())
			{
				folder = session.SaveFolder;
				session.Tap(session.UI.SettingsUIInstance.MusicToggle);
				Assert.False(ApplicationManager.Instance.IsMusicOn);
				// Quitting writes the save file that the second session then loads.
				session.Quit();
			}

			using (var second = OnSettings(folder))
			{
				Assert.False(ApplicationManager.Instance.IsMusicOn);
				Assert.False(second.UI.SettingsUIInstance.MusicToggle.isOn);
				// Only music was switched off; sound effects stay on.
				Assert.True(second.UI.SettingsUIInstance.SFXToggle.isOn);
			}
		}

		[Fact]
		public void ANewForgeNameReachesTheServerAndTheHud()
		{
			using (var session = OnSettings())
			{
				var settings = session.UI.SettingsUIInstance;
				Assert.Equal("ID: " + PlayFabManager.Instance.PlayFabId, settings.PlayerTagText.text);
				Assert.Equal("v1.0.0_L", settings.VersionText.text);
				settings.ForgeNameInputField.text = "Anvil Hall";
				// The new name is committed through onEndEdit, as when the player finishes typing.
				settings.ForgeNameInputField.onEndEdit.Invoke("Anvil Hall");
				session.RunUntil(() => PlayFabManager.Instance.PlayerDisplayName == "Anvil Hall", 5);

				Assert.Equal("Anvil Hall", TitleServer.GetDisplayName(PlayFabManager.Instance.PlayFabId));
				session.Tap(settings.CloseButton);
				// The HUD shows the new name once the settings are closed.
				Assert.Equal("Anvil Hall", session.UI.HUDUIInstance.ForgeNameText.text);
			}
		}

		[Fact]
		public void CreditsOpenAndTheCloseButtonClosesThemBeforeTheScreen()
		{
			using (var session = OnSettings())
			{
				var settings = session.UI.SettingsUIInstance;
				session.Tap(settings.CreditsButton);
				Assert.True(settings.CreditsBlockerBg.IsActive());

				session.Tap(settings.CloseCreditsButton);
				// The first close shuts only the credits panel; the settings screen stays until
				// the second close.
				Assert.False(settings.CreditsBlockerBg.IsActive());
				Assert.Equal(UIManager.Screen.Settings, session.UI.CurrentScreen);

				session.Tap(settings.CloseButton);
				Assert.Equal(UIManager.Screen.HUD, session.UI.CurrentScreen);
			}
		}

		[Theory]
		[InlineData(nameof(SettingsScreenUI.TermsOfUseButton), "https://www.publisher.example/terms")]
		[InlineData(nameof(SettingsScreenUI.PrivacyPolicyButton), "https://www.publisher.example/privacy")]
		[InlineData(nameof(SettingsScreenUI.FacebookHyperlinkButton), "https://www.facebook.com/examplepublisher/")]
		public void LinkButtonsOpenTheirPageInTheInAppBrowser(string button, string url)
		{
			using (var session = OnSettings())
			{
				// The console is captured so the in-app browser's OpenURL line can be read. It is
				// restored in finally, even if the tap throws.
				var console = Console.Out;
				var output = new StringWriter();
				Console.SetOut(output);
				try
				{
					// The button is read from SettingsScreenUI's field whose name the test case
					// gives.
					session.Tap((Button)typeof(SettingsScreenUI).GetField(button).GetValue(session.UI.SettingsUIInstance));
				}
				finally
				{
					Console.SetOut(console);
				}
				Assert.Contains("InAppBrowser.OpenURL: " + url, output.ToString());
			}
		}

		[Fact]
		public void ASupportMessageReachesTheLogsServiceAndShowsSuccess()
		{
			using (var session = OnSettings())
			{
				var support = OpenSupport(session);
				// Submit stays disabled until the fields are filled.
				Assert.False(support.SubmitButton.interactable);
				support.EmailField.text = "smith@example.com";
				support.CommentsField.text = "My ingots vanished";
				// The submission count is noted first, so the new submission is the entry at that
				// index.
				int received = LogsService.Submissions.Length;
				session.Tap(support.SubmitButton);
				RunUntilAnswered(session, () => support.OnSuccessBackground.activeSelf);

				var submission = LogsService.Submissions[received];
				Assert.Equal(PlayFabManager.Instance.PlayFabId, (string)submission["playerId"]);
				Assert.Contains("smith@example.com", (string)submission["body"]);
				Assert.Contains("'My ingots vanished'", (string)submission["body"]);
				Assert.NotEmpty(submission["logs"]);
				Assert.False(support.OnErrorBackground.activeSelf);

				// The email is kept for the next message.
				session.Tap(support.QuitButtons[0]);
				Assert.Equal("smith@example.com", OpenSupport(session).EmailField.text);
			}
		}

		[Fact]
		public void ASubmissionWithTheServiceDownShowsTheError()
		{
			using (var session = OnSettings())
			{
				// The service is stopped before the form opens, so the submission fails.
				LogsService.Stop();
				var support = OpenSupport(session);
				support.EmailField.text = "smith@example.com";
				support.CommentsField.text = "Anyone there?";
				session.Tap(support.SubmitButton);
				RunUntilAnswered(session, () => support.OnErrorBackground.activeSelf);

				Assert.False(support.OnSuccessBackground.activeSelf);
				// After a failed submission the support email stays unsaved in PlayerPrefs.
				Assert.Equal(string.Empty, PlayerPrefs.GetString("StoreCSEmailAdress"));
			}
		}

		[Fact]
		public void F12OpensTheDebugPanelAndItsButtonTheSupportForm()
		{
			using (var session = new GameSession())
			{
				session.Boot();
				var debug = UnityEngine.Object.FindObjectOfType<DebugUI>();
				Assert.False(debug.ParentGameObject.activeSelf);

				// The F12 press is read on the next frame, which opens the panel.
				InputState.PressKey(KeyCode.F12);
				session.Frames(1);
				Assert.True(debug.ParentGameObject.activeSelf);

				session.Tap(debug.OpenCSToolButton);
				Assert.True(session.UI.CustomerSupportUIInstance.IsShown);
			}
		}

		[Fact]
		public void FourFingersHeldInTheRightCornersOpenTheDebugPanel()
		{
			using (var session = new GameSession())
			{
				session.Boot();
				var debug = UnityEngine.Object.FindObjectOfType<DebugUI>();
				// Four stationary fingers: two near the right-hand corners, one in the middle and
				// one near the bottom-left.
				InputState.Touches = new[]
				{
					Finger(Screen.width - 10, Screen.height - 10),
					Finger(Screen.width - 10, 10),
					Finger(Screen.width / 2, Screen.height / 2),
					Finger(10, 10),
				};

				// The gesture opens the panel once held for more than 0.4 s.
				session.Frames(6);
				Assert.False(debug.ParentGameObject.activeSelf);
				session.Frames(9);
				Assert.True(debug.ParentGameObject.activeSelf);
			}
		}

		/// <summary>
		/// A later player, logged in, with the settings opened from the HUD.
		/// </summary>
		private static GameSession OnSettings(string folder = null)
		{
			// Display-name login gets at most five frames before settings open.
			var session = new GameSession(folder).BootInTown();
			session.RunUntil(() => !string.IsNullOrEmpty(PlayFabManager.Instance.PlayerDisplayName), 5);
			session.Tap(session.UI.HUDUIInstance.SettingsButton);
			Assert.Equal(UIManager.Screen.Settings, session.UI.CurrentScreen);
			return session;
		}

		private static CustomerSupportUI OpenSupport(GameSession session)
		{
			session.Tap(session.UI.SettingsUIInstance.ContactUsButton);
			Assert.Equal(UIManager.Screen.CustomerSupport, session.UI.CurrentScreen);
			return session.UI.CustomerSupportUIInstance;
		}

		/// <summary>
		/// The logs service answers on another thread: frames run until its answer has reached the game, for at
		/// most ten seconds.
		/// </summary>
		private static void RunUntilAnswered(GameSession session, Func<bool> answered)
		{
			// The limit is wall-clock time, not a frame count, because the answer comes from
			// another thread. Each frame gives the game a chance to apply it.
			var clock = Stopwatch.StartNew();
			while (!answered() && clock.Elapsed < TimeSpan.FromSeconds(10))
			{
				session.Frames(1);
			}
			Assert.True(answered());
		}

		private static Touch Finger(float x, float y)
		{
			// A stationary phase makes each touch count as a held finger on every frame.
			return new Touch { position = new Vector2(x, y), phase = TouchPhase.Stationary };
		}
	}
}
