/*
 * Checks timed events read from the Events table: a running event shows on the HUD and the event
 * screen and doubles coin packs, no event shows during the tutorial, and pausing schedules
 * reminders for an upcoming event while resuming cancels them. SessionWithEvents puts the table on
 * TitleServer before the test boots the session, so the game loads these rows.
 */
using System;
using System.Linq;
using I2.Loc;
using PartaGames.Android;
using PlayFab.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class EventsTests
	{
		/// <summary>
		/// Starts a session whose title serves an Events table of the given rows instead of the
		/// shipped one, as the title's operator would upload it.
		/// </summary>
		internal static GameSession SessionWithEvents(params (TimeSpan FromNow, TimeSpan Length, EventsData.GameEventType Type)[] events)
		{
			// Each row starts FromNow from the current UTC time and runs for Length. Times use the
			// sortable "s" format. Every text key is built from the type's name, for example
			// CoinEventName and CoinEventInfo, and the tests assert on those names.
			var session = new GameSession();
			var lines = events.Select(e =>
			{
				DateTime start = DateTime.UtcNow + e.FromNow;
				string type = e.Type.ToString();
				return $"{start:s},{start + e.Length:s},{type},{type}EarlyNotificationTitle,{type}EarlyNotificationDesc,{type}NotificationTitle,{type}NotificationDesc,{type}Name,{type}Info";
			});
			TitleServer.SetContent(Application.version + "/Events.csv",
				"StartUTC,EndUTC,GameEventType,EarlyNotificationTitleKey,EarlyNotificationDescriptionKey,NotificationTitleKey,NotificationDescriptionKey,EventNameKey,EventInfoKey\n"
				+ string.Join("\n", lines));
			return session;
		}

		[Fact]
		public void ACoinEventRunningNowShowsOnTheHudAndTheEventScreenAndDoublesTheCoinPacks()
		{
			using (var session = SessionWithEvents((TimeSpan.FromHours(-1), TimeSpan.FromDays(2), EventsData.GameEventType.CoinEvent)))
			{
				session.BootInTown();
				var events = GameEventsManager.Instance;
				var hud = session.UI.HUDUIInstance;
				session.RunUntil(() => hud.GameEventHUDGo.activeSelf);

				Assert.True(events.IsCoinEventInProgress);
				Assert.Equal("CoinEventName", events.CurrentEvent.EventNameKey);
				Assert.True(hud.CoinsEventBannerImage.gameObject.activeSelf);
				Assert.StartsWith(LocalizationManager.GetTermTranslation("CoinEventName"), hud.EventHUDInfoText.text);

				hud.GameEventButton.onClick.Invoke();
				var eventScreen = session.UI.GameEventUIInstance;
				Assert.True(eventScreen.CurrentEventGo.activeSelf);
				Assert.False(eventScreen.NoEventGo.activeSelf);
				Assert.Equal(LocalizationManager.GetTermTranslation("CoinEventName"), eventScreen.EventNameTitle.text);
				Assert.Equal(LocalizationManager.GetTermTranslation("CoinEventInfo"), eventScreen.EventInfoText.text);
				Assert.Equal(events.EventTimeLeft, eventScreen.EventDurationText.text);

				eventScreen.CloseButton.onClick.Invoke();
				hud.CoinsButton.onClick.Invoke();
				var pack = session.UI.IAPUIInstance.CoinPurchaseElements[0];
				// The base amount is the first entry of the pack table for the player's rank.
				// During a coin event the pack shows twice that amount.
				int amount = SettingsManager.Instance.IAPDataInstance.IAPSData[session.Player.CurrentPlayerRank.Description()][0];
				Assert.Equal(amount.ToString(), pack.IAPAmountText.text);
				Assert.Equal((amount * 2).ToString(), pack.IAPEventAmountText.text);
			}
		}

		[Fact]
		public void NoEventIsShownDuringTheTutorial()
		{
			using (var session = SessionWithEvents((TimeSpan.FromHours(-1), TimeSpan.FromDays(2), EventsData.GameEventType.GemEvent)))
			{
				session.Boot();
				// The test waits until the event has loaded, then gives it 30 frames. A boot
				// without pastTutorial must still report no event running and hide the HUD entry.
				session.RunUntil(() => GameEventsManager.Instance.CurrentEvent != null);
				session.Frames(30);

				Assert.False(GameEventsManager.Instance.IsEventInProgress);
				Assert.False(session.UI.HUDUIInstance.GameEventHUDGo.activeSelf);
			}
		}

		[Fact]
		public void PausingSchedulesTheRemindersOfComingEventsAndResumingCancelsThem()
		{
			// These static lists survive between tests, so they are emptied before this one counts
			// them.
			LocalNotificationUnity.Scheduled.Clear();
			LocalNotificationUnity.Cancelled.Clear();
			using (var session = SessionWithEvents(
				(TimeSpan.FromHours(-1), TimeSpan.FromDays(2), EventsData.GameEventType.CoinEvent),
				(TimeSpan.FromDays(3), TimeSpan.FromDays(2), EventsData.GameEventType.GemEvent)))
			{
				session.Boot(pastTutorial: true);
				// Only the gem event three days ahead gets reminders: an early one earlyHours
				// before its start and one at its start. The coin event already running gets none.
				// Fire times are matched to within a minute of local time.
				DateTime start = DateTime.Now.AddDays(3);
				float earlyHours = SettingsManager.Instance.GameDataInstance.GameDataValues["ShowEarlyNotificationBeforeEventStartHours"];

				Engine.Pause(true);

				var scheduled = LocalNotificationUnity.Scheduled.ToList();
				Assert.Equal(new[] { "GemEventEarlyNotificationTitle", "GemEventNotificationTitle" }.Select(term => LocalizationManager.GetTermTranslation(term)), scheduled.Select(n => n.Title));
				Assert.InRange((start.AddHours(-earlyHours) - scheduled[0].FireTime).TotalMinutes, -1, 1);
				Assert.InRange((start - scheduled[1].FireTime).TotalMinutes, -1, 1);
				Assert.Equal("0,1", PlayerPrefs.GetString("LNKEYS"));

				// Resuming empties the scheduled list, cancels the same notifications in the same
				// order, and removes the stored key for the first one.
				Engine.Pause(false);

				Assert.Empty(LocalNotificationUnity.Scheduled);
				Assert.Equal(scheduled, LocalNotificationUnity.Cancelled);
				Assert.False(PlayerPrefs.HasKey("LN0"));
			}
		}
	}
}
