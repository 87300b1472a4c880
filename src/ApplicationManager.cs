/*
 * Sets up app-wide runtime state at startup and keeps a few shared values for the rest of the
 * game. Awake writes a startup log block, enables multi-touch, keeps the screen awake, seeds a
 * shared random generator and sends two startup analytics events. The sound on and off toggles are
 * views over the audio manager's stored volumes. The device name is built from the device model
 * and unique ID. While enabled, the class listens to player data updates and sends a tutorial
 * event for players who have not yet seen the first onboarding dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FSG.Log;

public class ApplicationManager : FSGSingleton<ApplicationManager>
{
#region Public Properties
    public Weapon CurrentSelectedWeapon { get; set; }

    /// <summary>
    /// On means the stored SFX volume is exactly the maximum, 100, and any lower volume reads as
    /// off. Setting it jumps the volume to 100 or 0 through the audio manager, which also saves it.
    /// </summary>
    public bool IsSFXOn
    {
        get
        {
            return AudioManager.Instance.SFXVolume == AudioManager.MAX_VALUE;
        }
        set
        {
            AudioManager.Instance.SetSFXVolume(value ? AudioManager.MAX_VALUE : AudioManager.MIN_VALUE);
        }
    }

    /// <summary>
    /// Same rule as IsSFXOn, applied to the music volume.
    /// </summary>
    public bool IsMusicOn
    {
        get
        {
            return AudioManager.Instance.MusicVolume == AudioManager.MAX_VALUE;
        }
        set
        {
            AudioManager.Instance.SetMusicVolume(value ? AudioManager.MAX_VALUE : AudioManager.MIN_VALUE);
        }
    }

    /// <summary>
    /// Rebuilt on each read as model and unique ID joined by an underscore, then cut to the
    /// configured character limit; with a limit of 10, model "Pixel" and ID "abc123456" give
    /// "Pixel_abc1".
    /// </summary>
    public string DeviceName
    {
        get
        {
            var modelName = SystemInfo.deviceModel.Replace("deviceModel", string.Empty);
            var uniqueId = SystemInfo.deviceUniqueIdentifier.Replace("deviceUniqueIdentifier", string.Empty);

            var fullName = string.Format("{0}_{1}", modelName, uniqueId);
            var deviceName = fullName.Substring(0, Math.Min(GameConstants.DEVICE_NAME_MAX_CHAR_LENGTH, fullName.Length));

            // Fallback for an empty result, as when the length limit is zero.
            if (string.IsNullOrEmpty(deviceName))
            {
                deviceName = "NoDeviceName";
            }
            return deviceName;
        }
    }
#endregion

#region Random
    /// <summary>
    /// Shared generator, created in Awake and null until then.
    /// </summary>
    public System.Random RandomNum;
#endregion

#region MonoBehaviour Callbacks
    protected override void Awake()
    {
        InitLogs();

        base.Awake();

        Input.multiTouchEnabled = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // The seed is the current minute multiplied by the current second, taken from the local
        // clock at startup.
        RandomNum = new System.Random(DateTime.Now.Minute * DateTime.Now.Second);
        AnalyticsManager.Instance.SendCustomEvent("DefaultLanguageOnStartup", new Dictionary<string, object>
        {
            { "CurrentLanguage", Application.systemLanguage.ToString() }
        });
        AnalyticsManager.Instance.SendCustomEvent("AppStartedAndroid", new Dictionary<string, object>
        {
            { "AppVersion", Application.version }
        });
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so the handler is attached only while this
        // object is enabled.
        PlayerDataManager.Instance.OnDataUpdated += OnDataUpdated;
    }

    private void OnApplicationPause(bool pause)
    {
        string timeNow = System.DateTime.UtcNow.ToString();
        if( pause )
        {
            FSGDebug.LogFormat("Application Paused. {0}{0}====================" +
                                "{0}Name : {1}" +
                                "{0}UTC Now: {2}",
                                Environment.NewLine,
                                this.DeviceName,
                                timeNow);
        }
        else
        {
            FSGDebug.LogFormat("Application Resumed. {0}{0}====================" +
                                "{0}Name : {1}" +
                                "{0}UTC Now: {2}",
                                Environment.NewLine,
                                this.DeviceName,
                                timeNow);
        }
    }

    private void OnDisable()
    {
        PlayerDataManager playerDataManager = PlayerDataManager.Instance;
        // The null check lets disabling go through when no data manager instance is returned.
        if (playerDataManager != null)
        {
            playerDataManager.OnDataUpdated -= OnDataUpdated;
        }
    }
#endregion

    private void InitLogs()
    {
        string timeNow = System.DateTime.UtcNow.ToString();
        string platform = Application.platform.ToString();
        string language = Application.systemLanguage.ToString();
        string env = GameConstants.ENVIRONMENT.ToString();
        FSGDebug.LogFormat("{0}{0}********************{0}Name : {1}{0}UTC Now: {2}{0}Platform : {3}{0}Language : {4}{0}Version : {5}{0}Device Id : {6}{0}********************{0}{0}",
                            Environment.NewLine,
                            this.DeviceName,
                            timeNow,
                            platform,
                            language,
                            env,
                            SystemInfo.deviceUniqueIdentifier);
    }

    private void OnDataUpdated()
    {
        // Runs on every data update while the flag is false, so the event can be sent more than
        // once for the same player.
        if( !PlayerDataManager.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEFirstDialog )
        {
            AnalyticsManager.Instance.SendCustomEvent("TutorialNewPlayer", null);
        }
    }
}
