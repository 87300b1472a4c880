/*
 * Schedules device notifications for configured game events and records their keys in PlayerPrefs.
 * When the app is paused, SetNotification schedules an early reminder and a start notice for each
 * upcoming event. When it resumes, NotificationLoadingFlow reloads the saved keys and cancels
 * them. At start a coroutine waits for settings; if the player's rank has reached the configured
 * threshold, it creates the default channel and runs the same load-and-cancel flow. Each scheduled
 * key is stored both as its own entry, prefix plus key, and in a comma-separated list under the
 * active-keys entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FSG.Log;
using UnityEngine;
using I2.Loc;
using MEC;
using PartaGames.Android;

public class LocalNotificationsManager : FSGSingleton<LocalNotificationsManager> {
  private System.Nullable<CoroutineHandle> _waitForSettingsToLoadCoroutine;
  
	private const string CHANNEL_ID_DEFAULT                       = "default_channel_id";
  private const string LOCAL_NOTIFICATION_PLAYER_PREF_PREFIX    = "LN";
  private const string LOCAL_NOTIFICATION_PLAYER_PREF_ACTIVE_KEYS = "LNKEYS";
  private const string PLAYERPREFS_LOCALNOTIFICATION             = "FIF_LocalNotifications";
  private const string LOCAL_NOTIFICATIONS_TERMS_CATEGORY       = "LocalNotifications";
	private       List<int> _notificationKeys                     = new List<int>();

	#region Properties
	
	/// <summary>
	/// The getter writes true when the entry is missing, so a fresh install counts as enabled and
	/// the entry exists from then on.
	/// </summary>
	public bool LocalNotificationsEnabled {
		get {
			if (!PlayerPrefs.HasKey(PLAYERPREFS_LOCALNOTIFICATION)) {
				LocalNotificationsEnabled = true;
			}

			return PlayerPrefs.GetInt(PLAYERPREFS_LOCALNOTIFICATION) == 1;
		}

		set { PlayerPrefs.SetInt(PLAYERPREFS_LOCALNOTIFICATION, value ? 1 : 0); }
	}
	
	#endregion

  private new void Start() {
	  _waitForSettingsToLoadCoroutine = Timing.RunCoroutine(WaitForSettingsToLoad());
  }

  /// <summary>
  /// Pausing schedules upcoming event notifications; resuming cancels the recorded ones, and this
  /// path does not check the rank threshold.
  /// </summary>
  private void OnApplicationPause(bool pause) {
	  if (pause) { SetNotification(); }
	  else { NotificationLoadingFlow(); }
  }

  private void OnDestroy() {
    TimingHelpers.CleanlyKillCoroutine(ref _waitForSettingsToLoadCoroutine);
  }
  
  public bool HasSavedNotifications {
    get { return PlayerPrefs.HasKey(LOCAL_NOTIFICATION_PLAYER_PREF_ACTIVE_KEYS); }
  }

  /// <summary>
  /// Any notification already recorded under the same key is cancelled first, so scheduling a key
  /// again replaces it. The delay is added to local DateTime.Now.
  /// </summary>
  public void ScheduleNotification(int key, double delayInSeconds, string subtitle, string title) {
    if (!LocalNotificationsEnabled) {
      FSGDebug.Log("Notifications are Disabled");
      return;
    }

    CancelNotification(key);

    LocalNotificationUnity.SendNotification(CHANNEL_ID_DEFAULT,    title,     subtitle, 
                                            DateTime.Now.AddSeconds(delayInSeconds), key);

    PlayerPrefs.SetInt(LOCAL_NOTIFICATION_PLAYER_PREF_PREFIX + key, key);
    _notificationKeys.Add(key);

    SaveLocalNotificationKeys();
    FSGDebug.LogWarningFormat("Scheduling notification. {0}. {1}. {2} {3} {4}", CHANNEL_ID_DEFAULT, title, subtitle, delayInSeconds, key);
  }

  /// <summary>
  /// Keys restart at 0 on every pause and rise by one for each notification actually scheduled;
  /// events whose times are past use no key. Example: two future events with both text pairs get
  /// keys 0 to 3.
  /// </summary>
  private void SetNotification() {
		if (!FSGSingleton<SettingsManager>.Instance.AllSettingsInitializedSuccessfully) return;

		float notificationHours = FSGSingleton<SettingsManager>.Instance.GameDataInstance.GameDataValues["ShowEarlyNotificationBeforeEventStartHours"];
		int index = 0;


		for (int i = 0; i < FSGSingleton<SettingsManager>.Instance.EventsDataInstance.Events.Count; i++) {
			EventsData.EventData eventData = FSGSingleton<SettingsManager>.Instance.EventsDataInstance.Events[i];

			bool earlyNotificationEnabled    = !String.IsNullOrEmpty(eventData.EarlyNotificationTitleKey) && !String.IsNullOrEmpty(eventData.EarlyNotificationDescriptionKey);
			bool notificationEnabled         = !String.IsNullOrEmpty(eventData.NotificationTitleKey)     && !String.IsNullOrEmpty(eventData.NotificationDescriptionKey);
			// Example: a start of 18:00 UTC with notificationHours 2 gives 16:00; at 15:00 UTC the
			// early notice is scheduled with a delay of 3600 seconds.
			DateTime earlyNotificationUTC    = eventData.StartDateTimeUTC.AddHours(-notificationHours);

			if (earlyNotificationEnabled && DateTime.UtcNow <= earlyNotificationUTC) {
				string title        = LocalizationManager.GetTermTranslation(eventData.EarlyNotificationTitleKey);
				// Uses the singular term only when the hours value is exactly 1.
				string hoursKeyword = LocalizationManager.GetTermTranslation(notificationHours == 1 ? "HourKey" : "HoursKey");
				string description  = string.Format(LocalizationManager.GetTermTranslation(eventData.EarlyNotificationDescriptionKey), $"{notificationHours} {hoursKeyword}");

				ScheduleNotification(index, (earlyNotificationUTC - DateTime.UtcNow).TotalSeconds, description, title);
				index++;
			}
			if (notificationEnabled && DateTime.UtcNow <= eventData.StartDateTimeUTC) {
				string title       = LocalizationManager.GetTermTranslation(eventData.NotificationTitleKey);
				string description = LocalizationManager.GetTermTranslation(eventData.NotificationDescriptionKey);

				ScheduleNotification(index, (eventData.StartDateTimeUTC - DateTime.UtcNow).TotalSeconds, description, title);
				index++;
			}
		}
	}

  void LoadNotifications() {
	  if (HasSavedNotifications) {
		  // int.Parse throws on any entry that is not a number.
		  string[] activeKeys = PlayerPrefs.GetString(LOCAL_NOTIFICATION_PLAYER_PREF_ACTIVE_KEYS).Split(',');
		  _notificationKeys = new List<int>(activeKeys.Length);

		  foreach (string keyString in activeKeys) { _notificationKeys.Add(int.Parse(keyString)); }
	  }
	  else {
		  _notificationKeys = new List<int>();
	  }
  }

  /// <summary>
  /// Only keys with their own PlayerPrefs entry are cancelled. The comma-separated list under the
  /// active-keys entry is not rewritten here.
  /// </summary>
  void CancelNotification(int key) {
    if (PlayerPrefs.HasKey(LOCAL_NOTIFICATION_PLAYER_PREF_PREFIX + key)) {
      PlayerPrefs.DeleteKey(LOCAL_NOTIFICATION_PLAYER_PREF_PREFIX + key);

      _notificationKeys?.Remove(key);

      LocalNotificationUnity.CancelNotification();
    }
  }
  
  void CancelAllNotifications() {
    // Iterates over a copy because CancelNotification removes keys from _notificationKeys.
    List<int> keysToEvaluate = new List<int>(_notificationKeys);
    for (int i = 0; i < keysToEvaluate.Count; i++) { CancelNotification(keysToEvaluate[i]); }
  }

  void SaveLocalNotificationKeys() {
	  StringBuilder sb = new StringBuilder();

	  for (int i = 0; i < _notificationKeys.Count; i++) {
		  sb.AppendFormat("{0},", _notificationKeys[i]);
	  }

	  // Drops the trailing comma. With an empty list, Length - 1 is -1 and Remove throws, so at
	  // least one key must be present. ScheduleNotification calls this only after adding one.
	  sb.Remove(sb.Length - 1, 1);

	  PlayerPrefs.SetString(LOCAL_NOTIFICATION_PLAYER_PREF_ACTIVE_KEYS, sb.ToString());
  }
  
  private void NotificationLoadingFlow() {
	  LoadNotifications();
	  CancelAllNotifications();
  }

  #region Coroutines

  private IEnumerator<float> WaitForSettingsToLoad() {
	  while (!FSGSingleton<SettingsManager>.Instance.AllSettingsInitializedSuccessfully) {
		  yield return Timing.WaitForOneFrame;
	  }

	  InitNotifications();
  }
  #endregion



  private void InitNotifications() {
	  // The rank is cast to int and compared with the configured threshold; for example, a
	  // threshold of 3 admits rank 3 and above. Below it, no channel is created and saved
	  // notifications are not cancelled here.
	  if ((int)FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank >= FSGSingleton<SettingsManager>.Instance.GameDataInstance.GameDataValues["PushNotificationsFromPlayerRank"]) {
		  FSGDebug.LogWarningFormat("Init Notifications. Current Player Rank {0} {1}", 
			  FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank, 
			  (int)FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank >= FSGSingleton<SettingsManager>.Instance.GameDataInstance.GameDataValues["PushNotificationsFromPlayerRank"]);
		  
		  LocalNotificationUnity.CreateChannel(CHANNEL_ID_DEFAULT, "Default", "Default Channel");

		  NotificationLoadingFlow();
	  }
  }
  
  
}
