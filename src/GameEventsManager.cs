/*
 * Tracks which configured game event is running by keeping a locally advanced copy of server time.
 * Once enabled it waits for settings, then loops forever. Each round waits for PlayFab login,
 * requests server time, then runs 300 one-second ticks; each tick adds a second to the cached
 * time, re-evaluates the current event and raises OnCurrentEventCheck. The next server request
 * then corrects drift, roughly every five minutes. The in-progress properties read CurrentEvent
 * but report false while OrderboardManager says the player is in FTUE.
 */
using FSG.Log;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using System;

public class GameEventsManager : FSGSingleton<GameEventsManager> {
  private System.Nullable<CoroutineHandle> _checkCurrentEventCoroutine;
  private const float                      WAIT_TIME                 = 0.5f;
  /// <summary>
  /// Counts loop iterations, not seconds directly. Each iteration waits WAIT_TIME * 2 = 1 second
  /// and advances the cached time by one second, so 300 iterations come to about five minutes
  /// between server time requests.
  /// </summary>
  private const float                      TIME_BETWEEN_EVENT_CHECKS_IN_SECONDS = 300.0f;
  
  /// <summary>
  /// MinValue marks that no server time has arrived yet; CheckEventAvailability refuses to search
  /// while the time is at or below it.
  /// </summary>
  private DateTime _cachedServerTime = DateTime.MinValue;
  public  Action   OnCurrentEventCheck { get; set; }


  private void OnEnable() {
    Timing.RunCoroutine(InitGameEventsSystem());
  }

  private void OnDestroy() {
    TimingHelpers.CleanlyKillCoroutine(ref _checkCurrentEventCoroutine);
  }
  
  
  #region Properties

  public EventsData.EventData CurrentEvent   { get; private set; }
  public bool                 IsEventInProgress     => CurrentEvent         != null && !FSGSingleton<OrderboardManager>.Instance.IsInFTUE;
  public bool                 IsGemEventInProgress  => CurrentEvent         != null && !FSGSingleton<OrderboardManager>.Instance.IsInFTUE && CurrentEvent.EventType == EventsData.GameEventType.GemEvent;
  public bool                 IsCoinEventInProgress => CurrentEvent         != null && !FSGSingleton<OrderboardManager>.Instance.IsInFTUE && CurrentEvent.EventType == EventsData.GameEventType.CoinEvent;
  public bool                 IsOreEventInProgress  => CurrentEvent         != null && !FSGSingleton<OrderboardManager>.Instance.IsInFTUE && CurrentEvent.EventType == EventsData.GameEventType.OreEvent;
  public string               EventHUDInfoText      => $"{I2.Loc.LocalizationManager.GetTermTranslation(CurrentEvent.EventNameKey)}\n{EventTimeLeft}";

  public string EventTimeLeft {
    get {
      // Needs CurrentEvent to be set. Example: an end of 12:00:00 and a cached time of 11:58:30
      // give 90 seconds, which ShortTimeFormat turns into the text inserted into the localized
      // template.
      double timeLeftInSeconds = TimeSpan.FromTicks(CurrentEvent.EndDateTimeUTC.Ticks - _cachedServerTime.Ticks).TotalSeconds;
      return string.Format(I2.Loc.LocalizationManager.GetTermTranslation("EventTimeLeftKey"), GameConstants.ShortTimeFormat(timeLeftInSeconds));
    }
  }
  
  #endregion


  private IEnumerator<float> InitGameEventsSystem() {
    FSGDebug.Log("Init GameEvent system.");
    while (!FSGSingleton<SettingsManager>.Instance.AllSettingsInitializedSuccessfully) {
      yield return Timing.WaitForSeconds(WAIT_TIME);
    }
    FSGDebug.Log("Settings parsed. Starting GameEvent system.");
    _checkCurrentEventCoroutine = Timing.RunCoroutine(CheckCurrentEvent());
  }


  private IEnumerator<float> CheckCurrentEvent() {
    while (true) {
      while (!FSGSingleton<PlayFabManager>.Instance.IsPlayfabLoggedIn) {
        yield return Timing.WaitForSeconds(WAIT_TIME);
      }
      
      // The callback replaces the locally advanced time with the server's value and re-evaluates
      // the event as soon as the response arrives.
      FSGSingleton<PlayFabManager>.Instance.GetServerTime((serverTime) => {
        _cachedServerTime = serverTime;
        GetNextEvent();
      });
      int index = 0;
      while (index < TIME_BETWEEN_EVENT_CHECKS_IN_SECONDS) {
        _cachedServerTime = _cachedServerTime.AddSeconds(1);
        GetNextEvent();
        OnCurrentEventCheck?.Invoke();
        yield return Timing.WaitForSeconds(WAIT_TIME * 2);
        index++;
      }
    }
  }


  /// <summary>
  /// A running event is kept until the cached time reaches its end, even if another configured
  /// event also covers that time; only then is it cleared and a new one searched for.
  /// </summary>
  private void GetNextEvent() {
    if (CurrentEvent == null) {
      CheckEventAvailability();
    }
    else if (CurrentEvent != null && _cachedServerTime >= CurrentEvent.EndDateTimeUTC) {
      CurrentEvent = null;
      CheckEventAvailability();
    }
  }

  private void CheckEventAvailability() {
    if (_cachedServerTime <= DateTime.MinValue) {
      FSGDebug.LogWarning("Server time not available. Return.");
      return;
    }
    foreach (KeyValuePair<int, EventsData.EventData> pair in FSGSingleton<SettingsManager>.Instance.EventsDataInstance.Events) {
      // Start is inclusive and end exclusive, and the first match in the collection's enumeration
      // order wins.
      if (_cachedServerTime >= pair.Value.StartDateTimeUTC && _cachedServerTime < pair.Value.EndDateTimeUTC) { 
        CurrentEvent = pair.Value;
        break;
      }
    }
  }
}
