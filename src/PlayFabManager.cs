/*
 * Runs the game's PlayFab client session. At startup one MEC coroutine keeps trying an Android
 * device-ID login, and a second coroutine keeps flushing queued player-data uploads. A successful
 * login fills the cached title data, display name and country code, and writes user data into
 * PlayerDataManager. Leaderboard calls post a score to the global statistic, fetch the player's
 * own ranking, and fetch a local or global board; each result is stored on a property and then a
 * stored string callback is invoked. Uploads collect key/value pairs on one reused
 * UpdateUserDataRequest, and a flag rejects new writes while a request is in flight.
 */
using System;
using System.Collections.Generic;
using FSG.Log;
using FSG.Util.Helpers;
using MEC;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Purchasing;

public class PlayFabManager : FSGSingleton<PlayFabManager>
{
    #region Field Declarations

    /// <summary>
    /// Callback for the latest SetPlayerDisplayName call. It is kept in a field, so a second rename
    /// sent before the first reply replaces it, and both replies then go to the newer callback.
    /// </summary>
    private Action<string> _actionOnNameChange;
    /// <summary>
    /// Callback for the latest GetLeaderboard call. It is invoked with "LOCAL" or "GLOBAL" once the
    /// matching entries are stored, and a later call replaces it in the same way as the rename
    /// callback.
    /// </summary>
    private Action<string> _onGetLeaderboardData;
    /// <summary>
    /// Set by CallUpdateUserData when a request is sent, and cleared by both the success and the
    /// failure handler. While it is set, UploadData refuses new data and returns false.
    /// </summary>
    private bool _isUploadingData;
    /// <summary>
    /// Seconds counted by UploadDataPeriodically. It is reset to zero only when CallUpdateUserData
    /// actually sends a request.
    /// </summary>
    private float _elapsedTimeSinceLastUpload;
    /// <summary>
    /// Because the threshold is 1, any accepted UploadData call holds at least one entry and so
    /// tries to send at once.
    /// </summary>
    private const int UPLOAD_DATA_LIMIT_COUNT = 1;
    /// <summary>
    /// With the 5-second tick in UploadDataPeriodically, a resend is tried on the third tick after
    /// the last send (5 + 5 + 5 = 15).
    /// </summary>
    private const int TIME_BETWEEN_UPLOAD_CHECKS = 15;


    /// <summary>
    /// One request object is reused for every upload. Its Data dictionary works as the pending
    /// queue: entries pile up until a send succeeds and OnSuccessUpdateData clears them. After a
    /// failure the entries stay queued, so the periodic coroutine sends them again.
    /// </summary>
    private UpdateUserDataRequest _updateUserDataRequest = new UpdateUserDataRequest();

    #endregion

    #region Members

    public enum TitleDataKey
    {
        ApplicationVersion,
    }


    public string PlayFabId { get; private set; }

    public Dictionary<string, string> CachedTitleData { get; private set; }

    public PlayerLeaderboardEntry CurrentPlayerLeaderboardEntry { get; private set; }

    public List<PlayerLeaderboardEntry> LocalLeaderboardEntries { get; private set; }

    public List<PlayerLeaderboardEntry> GlobalLeaderboardEntries { get; private set; }

    /// <summary>
    /// Builds the title-data key names from the enum. ApplicationVersion is swapped for its
    /// platform-suffixed form, so with the single enum member the list is
    /// ["ApplicationVersion_Android"].
    /// </summary>
    private List<string> TitleDataKeys
    {
        get
        {
            List<string> keyList = new List<string>();
            foreach (TitleDataKey key in Enum.GetValues(typeof(TitleDataKey)))
            {
                if (key == TitleDataKey.ApplicationVersion)
                {
                    keyList.Add(ApplicationVersionSuffixed);
                    continue;
                }

                keyList.Add(key.ToString());
            }

            return keyList;
        }
    }

    /// <summary>
    /// Formats the enum name with a fixed "Android" suffix, which gives
    /// "ApplicationVersion_Android". CheckApplicationVersion looks up the remote version under this
    /// key.
    /// </summary>
    private string ApplicationVersionSuffixed
    {
        get
        {
            string platform = "Android";
            string computedKey = string.Format("{0}_{1}", TitleDataKey.ApplicationVersion, platform);
            return computedKey;
        }
    }

    public string PlayerDisplayName { get; private set; }

    public CountryCode? PlayerCountryCode { get; private set; }

    #endregion

    #region Unity methods

    /// <summary>
    /// Creates an empty title-data cache so that reads before login see an empty dictionary. It
    /// then starts the upload loop, which runs for the life of the object.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        CachedTitleData = new Dictionary<string, string>();

        Timing.RunCoroutine(UploadDataPeriodically());
    }

    /// <summary>
    /// Login starts here in Start rather than in Awake, after base.Awake has run and the upload
    /// coroutine is already running.
    /// </summary>
    private void Start()
    {
        Timing.RunCoroutine(LoginWithDeviceID());
    }

    #endregion

    #region Functional Methods

    /// <summary>
    /// Asks for user data, title data, profile (with locations and display name) and statistics in
    /// the login reply, so that OnSuccessPlayFabLogin gets everything in one payload.
    /// </summary>
    private IEnumerator<float> LoginWithDeviceID()
    {
        PlayerProfileViewConstraints playerProfileViewConstraints = new PlayerProfileViewConstraints()
        {
            ShowLocations = true,
            ShowDisplayName = true
        };

        GetPlayerCombinedInfoRequestParams playerCombinedInfoRequest = new GetPlayerCombinedInfoRequestParams()
        {
            GetUserData = true,
            GetTitleData = true,
            GetPlayerProfile = true,
            GetPlayerStatistics = true,
            ProfileConstraints = playerProfileViewConstraints
        };


        // Checks the login state before each attempt, so the coroutine ends once the client is
        // logged in. After a failed login it simply tries again on the next pass.
        while (!PlayFabClientAPI.IsClientLoggedIn())
        {
            LoginOnAndroid(playerCombinedInfoRequest);
            yield return Timing.WaitForSeconds(10); // Hack to wait 10 seconds between logins if required.
        }
    }

    private void LoginOnIOS(GetPlayerCombinedInfoRequestParams infoParams)
    {
        // CreateAccount lets the first login from an unknown device ID create a new account
        // instead of failing.
        var request = new LoginWithIOSDeviceIDRequest
        {
            CreateAccount = true,
            TitleId = PlayFabSettings.TitleId,
            DeviceId = SystemInfo.deviceUniqueIdentifier,
            InfoRequestParameters = infoParams
        };
        PlayFabClientAPI.LoginWithIOSDeviceID(request, OnSuccessPlayFabLogin, OnFailedPlayfabLogin);
        FSGDebug.Log("Connecting to PF using LoginWithIOSDeviceIDRequest...");
    }

    private void LoginOnAndroid(GetPlayerCombinedInfoRequestParams infoParams)
    {
        // The device's unique identifier from Unity is the login credential. With CreateAccount
        // set, a device seen for the first time gets a new account.
        var request = new LoginWithAndroidDeviceIDRequest()
        {
            CreateAccount = true,
            TitleId = PlayFabSettings.TitleId,
            AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
            InfoRequestParameters = infoParams
        };
        PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnSuccessPlayFabLogin, OnFailedPlayfabLogin);
        FSGDebug.Log("Connecting to PF using LoginWithAndroidDeviceIDRequest...");
    }

    /// <summary>
    /// Stores identity and title data, then reads the profile. A name is generated when none is
    /// set. If user data came back, the serialized copies are refreshed first, and then any keys
    /// listed in UpdatePlayerLocalDataCSV are applied to the live data.
    /// </summary>
    private void OnSuccessPlayFabLogin(LoginResult result)
    {
        PlayFabId = result.PlayFabId;

        // Replaces the empty dictionary made in Awake with the payload's title data. If the
        // payload has none, this becomes null, which CheckApplicationVersion handles.
        CachedTitleData = result.InfoResultPayload.TitleData;
        PlayerProfileModel playerProfile = result.InfoResultPayload.PlayerProfile;

        // display name
        if (playerProfile != null)
        {
            PlayerDisplayName = playerProfile.DisplayName;
            // Only the first location counts. No locations or an empty list leaves the country as
            // null, and GetLeaderboard then falls back to the global statistic.
            PlayerCountryCode =
                (playerProfile.Locations == null || playerProfile.Locations.Count <= 0)
                    ? (CountryCode?) null
                    : playerProfile.Locations[0].CountryCode;
        }

        FSGDebug.LogFormat("{0} logged in. New account: {1} {2} - at {3}.", PlayerDisplayName, result.NewlyCreated,
            PlayFabId, PlayerCountryCode);

        // Set a display name if setup
        if (string.IsNullOrEmpty(PlayerDisplayName))
        {
            // A new or unnamed account gets a name such as "Apprentice_48213". It is sent without
            // a callback, and PlayerDisplayName is set only when the server confirms the change.
            string displayName = GenerateRandomName();
            SetPlayerDisplayName(displayName, null); // Set a display name to ourself.
            FSGDebug.LogFormat("Setting display name to: {0}", displayName);
        }

        Dictionary<string, UserDataRecord> userData = result.InfoResultPayload.UserData;
        if (userData != null)
        {
            // This runs before OverwriteExistingPlayerData. The serialized strings are stored
            // first, and after that only the keys named in the CSV record are deserialized into
            // the live PlayerDataInstance.
            UpdateLocalSerializedData(userData);
            OverwriteExistingPlayerData(userData);
        }

        AnalyticsManager.Instance.SendCustomEvent(AnalyticsConstants.LoginSuccess);
    }

    /// <summary>
    /// A banned account logs as an error and any other failure as a warning. The failure code is
    /// sent to analytics in both cases. LoginWithDeviceID tries again after its wait.
    /// </summary>
    private void OnFailedPlayfabLogin(PlayFabError error)
    {
        if (error.Error == PlayFabErrorCode.AccountBanned)
        {
            FSGDebug.LogErrorFormat("Player is banned");
        }
        else
        {
            FSGDebug.LogWarningFormat("Failed logging in. Error {0}. Message: {1}. HttpCode: {2}. HttpStatus: {3}.",
                error.Error, error.ErrorMessage, error.HttpCode, error.HttpStatus);
        }

        if (error.ErrorDetails != null)
        {
            foreach (var kvp in error.ErrorDetails)
                FSGDebug.LogErrorFormat("OnFailedPlayfabLogin in {0}", kvp);
        }

        AnalyticsManager.Instance.SendCustomEvent(AnalyticsConstants.LoginFailed, new Dictionary<string, object>
        {
            [AnalyticsConstants.LoginFailErrorCode] = error.Error.ToString()
        });
    }

    /// <summary>
    /// UnityEngine.Random.Range with int arguments excludes the maximum, so the suffix runs from
    /// 10000 to 99998.
    /// </summary>
    private string GenerateRandomName()
    {
        string prefix = "Apprentice";
        int suffix = UnityEngine.Random.Range(10000, 99999);
        return string.Format("{0}_{1}", prefix, suffix);
    }

    #endregion

    #region OnlineFeature Methods (Leaderboards, friends etc.)

    /// <summary>
    /// Does nothing when the client is not logged in, and the callback is not invoked in that case.
    /// On a reply the callback gets "Success" or the server's error message, so callers compare
    /// against the literal "Success".
    /// </summary>
    public void SetPlayerDisplayName(string playerName, Action<string> actionOnNameChange)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            return;
        }

        _actionOnNameChange = actionOnNameChange;
        UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest()
        {
            DisplayName = playerName
        };

        PlayFabClientAPI.UpdateUserTitleDisplayName(request,
            result =>
            {
                FSGDebug.LogFormat("Success changing name to {0}", result.DisplayName);
                // The local name changes only after the server accepts it, so a rejected name
                // leaves the previous value in place.
                PlayerDisplayName = result.DisplayName;
                if (_actionOnNameChange != null)
                {
                    _actionOnNameChange.Invoke("Success");
                }
            }, error =>
            {
                FSGDebug.LogErrorFormat("Failed changing name. Error: {0}", error.ErrorMessage);
                if (_actionOnNameChange != null)
                {
                    _actionOnNameChange.Invoke(error.ErrorMessage);
                }
            });
    }

    /// <summary>
    /// Sends the score only to the global statistic, and does nothing when the client is logged
    /// out. On success OnSuccessLeaderboardUpdate asks for the player's ranking again.
    /// </summary>
    public void SetLeaderboardValue(int score)
    {
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            List<StatisticUpdate> updatedStats = new List<StatisticUpdate>();
            StatisticUpdate globalStatisticUpdate = new StatisticUpdate()
            {
                StatisticName = GameConstants.GLOBAL_LEADERBOARD_NAME,
                Value = score
            };

            updatedStats.Add(globalStatisticUpdate);

            UpdatePlayerStatisticsRequest req = new UpdatePlayerStatisticsRequest()
            {
                Statistics = updatedStats
            };

            PlayFabClientAPI.UpdatePlayerStatistics(req, OnSuccessLeaderboardUpdate, OnFailedLeaderboardUpdate);
        }
    }

    /// <summary>
    /// Starts two requests at once: the player's own ranking through GetPlayerRanking, and the top
    /// LEADERBOARD_SIZE entries of the chosen board. They reply independently, in either order.
    /// </summary>
    public void GetLeaderboard(bool getLocalLeaderboard, Action<string> OnGetLeaderboardData)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            return;
        }

        GetPlayerRanking();

        _onGetLeaderboardData = OnGetLeaderboardData;
        string leaderboardName = GameConstants.GLOBAL_LEADERBOARD_NAME;
        if (getLocalLeaderboard)
        {
            // A local board needs a country code. With none, the request targets the global
            // statistic, but the reply still goes to the local handler, so LocalLeaderboardEntries
            // holds global data and the callback gets "LOCAL".
            if (PlayerCountryCode.HasValue)
            {
                leaderboardName = GameConstants.GetLocalLeaderboardName(PlayerCountryCode);
            }
        }

        GetLeaderboardRequest request = new GetLeaderboardRequest()
        {
            StatisticName = leaderboardName,
            MaxResultsCount = GameConstants.LEADERBOARD_SIZE
        };
        UnityEngine.Debug.LogFormat("Getting leaderboard {0}", leaderboardName);

        if (getLocalLeaderboard)
        {
            PlayFabClientAPI.GetLeaderboard(request, OnGetLocalLeaderboardSuccess, OnGetLeaderboardFail);
        }
        else
        {
            PlayFabClientAPI.GetLeaderboard(request, OnGetGlobalLeaderboardSuccess, OnGetLeaderboardFail);
        }
    }

    public bool IsPlayfabLoggedIn
    {
        get { return PlayFabClientAPI.IsClientLoggedIn(); }
    }

    /// <summary>
    /// The callback is called on both paths. On failure it gets the device's DateTime.UtcNow, so
    /// the caller gets a time either way and cannot tell which source supplied it. A null callback
    /// is rejected before any request is made.
    /// </summary>
    public void GetServerTime(Action<System.DateTime> getServerTimeCallback)
    {
        if (getServerTimeCallback == null)
        {
            FSGDebug.LogErrorFormat("Invalid action. Callback has to be set.");
            return;
        }

        GetTimeRequest request = new GetTimeRequest();
        PlayFabClientAPI.GetTime(request, result =>
            {
                getServerTimeCallback(result.Time);
                FSGDebug.LogFormat("Time request successful. Server Time: {0}", result.Time);
            },
            (pfError) =>
            {
                getServerTimeCallback(DateTime.UtcNow);
                FSGDebug.LogErrorFormat("Error requesting server time. Error: {0} UTC time: {1}", pfError.ErrorMessage,
                    DateTime.UtcNow);
            });
    }

    #endregion

    #region OnlineFeature helper methods

    /// <summary>
    /// Asks for the single entry around the player on the global statistic, so the reply holds just
    /// that player's own row.
    /// </summary>
    private void GetPlayerRanking()
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            return;
        }

        GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest()
        {
            MaxResultsCount = 1,
            StatisticName = GameConstants.GLOBAL_LEADERBOARD_NAME
        };
        PlayFabClientAPI.GetLeaderboardAroundPlayer(request, OnGetPlayerStatisticsSuccess, OnGetPlayerStatisticsFail);
    }

    /// <summary>
    /// Matches the row by PlayFabId. If no row matches, CurrentPlayerLeaderboardEntry keeps its
    /// previous value.
    /// </summary>
    private void OnGetPlayerStatisticsSuccess(GetLeaderboardAroundPlayerResult result)
    {
        foreach (var item in result.Leaderboard)
        {
            if (item.PlayFabId == PlayFabId)
            {
                CurrentPlayerLeaderboardEntry = item;
                // Positions of 100 and above make the leaderboard UI show its over-100 rank
                // display.
                if (item.Position > 99)
                {
                    UIManager.Instance.LeaderboardsUIInstance.ShowPlayerOver100RankStat();
                }

                break;
            }
        }
    }

    private void OnGetPlayerStatisticsFail(PlayFabError error)
    {
        UnityEngine.Debug.LogErrorFormat("On Player stat fail. {0}", error.ErrorMessage);
    }

    /// <summary>
    /// Re-reads the ranking after every score write, so CurrentPlayerLeaderboardEntry reflects the
    /// new value.
    /// </summary>
    private void OnSuccessLeaderboardUpdate(UpdatePlayerStatisticsResult statUpdate)
    {
        UnityEngine.Debug.LogFormat("Success updating leaderboard - getting new ranking.");
        GetPlayerRanking();
    }

    private void OnFailedLeaderboardUpdate(PlayFabError pfError)
    {
        UnityEngine.Debug.LogErrorFormat("Failed updating leaderboard. {0}", pfError.ErrorMessage);
    }

    private void OnGetLocalLeaderboardSuccess(GetLeaderboardResult leaderboardResult)
    {
        // The list created here is replaced on the next line by the reply's list, so the property
        // ends up holding the reply's list.
        LocalLeaderboardEntries = new List<PlayerLeaderboardEntry>();
        LocalLeaderboardEntries = leaderboardResult.Leaderboard;

        if (_onGetLeaderboardData != null)
        {
            _onGetLeaderboardData("LOCAL");
        }
    }

    private void OnGetGlobalLeaderboardSuccess(GetLeaderboardResult leaderboardResult)
    {
        // As in the local handler, the property ends up holding the reply's list, and the new list
        // created here is replaced.
        GlobalLeaderboardEntries = new List<PlayerLeaderboardEntry>();
        GlobalLeaderboardEntries = leaderboardResult.Leaderboard;

        if (_onGetLeaderboardData != null)
        {
            _onGetLeaderboardData("GLOBAL");
        }
    }

    private void OnGetLeaderboardFail(PlayFabError pfError)
    {
        UnityEngine.Debug.LogErrorFormat("Failed loading leaderboard data {0}", pfError.ErrorMessage);
    }

    #endregion

    #region Data Methods

    /// <summary>
    /// Compares Application.version with the title-data value under "ApplicationVersion_Android". A
    /// null cache fails with MissingCachedTitleData. The indexer lookup requires that key to be in
    /// the cache. Parse failures are checked remote first, then local, and each has its own error
    /// code.
    /// </summary>
    private void CheckApplicationVersion(Action onGetDataSuccessCallback, Action<FSGErrorCode> onGetDataFailCallback)
    {
        if (CachedTitleData == null)
        {
            FSGDebug.LogError("Required title data was not cached");
            if (onGetDataFailCallback != null)
            {
                onGetDataFailCallback(FSGErrorCode.Versioning_MissingCachedTitleData);
            }

            return;
        }

        string localVersion = Application.version;
        string remoteVersion = CachedTitleData[ApplicationVersionSuffixed];
        FSGDebug.LogFormat("Key: {0}, Local:{1}, Remote:{2}", ApplicationVersionSuffixed, localVersion, remoteVersion);

        int[] remoteVersionNumbers;
        bool remoteVersionParsedSuccessfully = VersioningHelpers.GetVersionNumbers(remoteVersion, out remoteVersionNumbers);

        int[] localVersionNumbers;
        bool localVersionParsedSuccessfully = VersioningHelpers.GetVersionNumbers(localVersion, out localVersionNumbers);

        if (!remoteVersionParsedSuccessfully)
        {
            FSGDebug.LogErrorFormat("Error obtaining application version. Key '{0}' is invalidly formatted '{1}'",
                ApplicationVersionSuffixed, remoteVersion);
            if (onGetDataFailCallback != null)
            {
                onGetDataFailCallback(FSGErrorCode.Versioning_InvalidRemoteApplicationVersion);
            }

            return;
        }

        if (!localVersionParsedSuccessfully)
        {
            FSGDebug.LogErrorFormat("Error parsing saved application version. Key '{0}' is invalidly formatted '{1}'",
                ApplicationVersionSuffixed, localVersion);
            if (onGetDataFailCallback != null)
            {
                onGetDataFailCallback(FSGErrorCode.Versioning_InvalidLocalApplicationVersion);
            }


            return;
        }

        // When VersioningHelpers.IsANewerVersionNumber returns true for the remote numbers against
        // the local ones, the fail callback gets WrongApplicationVersion. In every other case the
        // version counts as up to date and the success callback runs.
        if (VersioningHelpers.IsANewerVersionNumber(remoteVersionNumbers, localVersionNumbers))
        {
            FSGDebug.LogErrorFormat("Invalid key {0}:{1}", ApplicationVersionSuffixed, remoteVersion);
            if (onGetDataFailCallback != null)
            {
                onGetDataFailCallback(FSGErrorCode.Versioning_WrongApplicationVersion);
            }
        }
        else
        {
            FSGDebug.LogFormat("Application version is up-to-date");
            if (onGetDataSuccessCallback != null)
            {
                onGetDataSuccessCallback();
            }
        }
    }

    /// <summary>
    /// Upload Playfab data.
    /// </summary>
    public bool UploadData(PlayerDataManager.PlayerDataKey key, string serializedData)
    {
        // Returns false, without queuing, while a send is in flight. The caller has to retry,
        // because this data is not kept.
        if (_isUploadingData)
        {
            return false;
        }

        // Data is null only before the first upload. The dictionary created here holds an empty
        // UpdatePlayerLocalDataCSV entry, so the first request also clears that server key. Later
        // uploads reuse the cleared dictionary and do not add it again.
        if (_updateUserDataRequest.Data == null)
        {
            _updateUserDataRequest.Data = new Dictionary<string, string>
            {
                {PlayerDataManager.PlayerDataKey.UpdatePlayerLocalDataCSV.ToString(), string.Empty}
            };
        }

        // A key that is queued again overwrites its pending value, so only the newest string for
        // each key is sent.
        if (_updateUserDataRequest.Data.ContainsKey(key.ToString()))
        {
            _updateUserDataRequest.Data[key.ToString()] = serializedData;
        }
        else
        {
            _updateUserDataRequest.Data.Add(key.ToString(), serializedData);
        }

        // Any count of 1 or more passes, so each accepted call reaches CallUpdateUserData. True is
        // returned even when the client is logged out and nothing is sent; the data waits in the
        // queue for the periodic loop.
        if (_updateUserDataRequest.Data.Count >= UPLOAD_DATA_LIMIT_COUNT)
        {
            CallUpdateUserData();
        }

        return true;
    }

    /// <summary>
    /// Sends only when there is something queued and the client is logged in. The in-flight flag
    /// and the timer reset happen only when a request actually goes out.
    /// </summary>
    private void CallUpdateUserData()
    {
        if (_updateUserDataRequest.Data != null && _updateUserDataRequest.Data.Count > 0 &&
            PlayFabClientAPI.IsClientLoggedIn())
        {
            _isUploadingData = true;
            _elapsedTimeSinceLastUpload = 0;
            PlayFabClientAPI.UpdateUserData(_updateUserDataRequest, OnSuccessUpdateData, OnFailedUpdatingData);
        }
    }

    /// <summary>
    /// Clears the flag but keeps the queued entries, so the next periodic check sends them again.
    /// </summary>
    private void OnFailedUpdatingData(PlayFabError pfError)
    {
        _isUploadingData = false;
        FSGDebug.LogFormat("OnFailedUpdatingData {0}", pfError.ErrorMessage);
    }

    private void OnSuccessUpdateData(UpdateUserDataResult updateUserDataResult)
    {
        _isUploadingData = false;
        // Clearing only after the server confirms means entries queued before the send and
        // confirmed by it are removed. The flag keeps new entries out during the send.
        _updateUserDataRequest.Data.Clear();
        FSGDebug.LogFormat("OnSuccessUpdateData {0}", updateUserDataResult.DataVersion);
    }

    /// <summary>
    /// Ticks every 5 seconds for the object's lifetime. Once 15 seconds have passed without a send,
    /// it tries on every tick, because the timer resets only when a request goes out. For example,
    /// after ticks at 5, 10 and 15 with an empty queue, it checks again at 20, 25 and so on.
    /// </summary>
    private IEnumerator<float> UploadDataPeriodically()
    {
        while (true)
        {
            yield return Timing.WaitForSeconds(5);
            _elapsedTimeSinceLastUpload += 5;
            if (_elapsedTimeSinceLastUpload >= TIME_BETWEEN_UPLOAD_CHECKS)
            {
                CallUpdateUserData();
            }
        }
    }

    /// <summary>
    /// We have reset/updated all data locally. We need to ignore the normal flow of upload. Instead fetch the raw data and overwrite the serialized data for each PlayerDataKey.
    /// </summary>
    private void UpdateLocalSerializedData(Dictionary<string, UserDataRecord> userData)
    {
        // Each key is copied only if present. A key missing from the server reply leaves the
        // matching PlayerDataManager string unchanged.
        if (userData.ContainsKey(PlayerDataManager.PlayerDataKey.Game.ToString()))
        {
            PlayerDataManager.Instance.SerializedGameData = userData[PlayerDataManager.PlayerDataKey.Game.ToString()]
                .Value;
        }

        if (userData.ContainsKey(PlayerDataManager.PlayerDataKey.Buildings.ToString()))
        {
            PlayerDataManager.Instance.SerializedBuildingData =
                userData[PlayerDataManager.PlayerDataKey.Buildings.ToString()].Value;
        }

        if (userData.ContainsKey(PlayerDataManager.PlayerDataKey.InventoryData.ToString()))
        {
            PlayerDataManager.Instance.SerializedInventoryData =
                userData[PlayerDataManager.PlayerDataKey.InventoryData.ToString()].Value;
        }

        if (userData.ContainsKey(PlayerDataManager.PlayerDataKey.BladesmithData.ToString()))
        {
            PlayerDataManager.Instance.SerializedBladesmithData =
                userData[PlayerDataManager.PlayerDataKey.BladesmithData.ToString()].Value;
        }

        if (userData.ContainsKey(PlayerDataManager.PlayerDataKey.UnlockedWeapons.ToString()))
        {
            PlayerDataManager.Instance.SerializedUnlockedWeaponsData =
                userData[PlayerDataManager.PlayerDataKey.UnlockedWeapons.ToString()].Value;
        }

        if (userData.ContainsKey(PlayerDataManager.PlayerDataKey.Smelter1SlotsData.ToString()))
        {
            PlayerDataManager.Instance.SerializedSmelter1SlotsData =
                userData[PlayerDataManager.PlayerDataKey.Smelter1SlotsData.ToString()].Value;
        }

        if (userData.ContainsKey(PlayerDataManager.PlayerDataKey.Smelter2SlotsData.ToString()))
        {
            PlayerDataManager.Instance.SerializedSmelter2SlotsData =
                userData[PlayerDataManager.PlayerDataKey.Smelter2SlotsData.ToString()].Value;
        }

        if (userData.ContainsKey(PlayerDataManager.PlayerDataKey.OrderboardData.ToString()))
        {
            PlayerDataManager.Instance.SerializedOrderboardData =
                userData[PlayerDataManager.PlayerDataKey.OrderboardData.ToString()].Value;
        }
    }

    /// <summary>
    /// Reads a comma-separated list of key names from the UpdatePlayerLocalDataCSV record. For each
    /// name it deserializes that key's JSON into the live PlayerDataInstance. Finally it queues an
    /// empty value for the list, so the same overwrite does not run again on the next login.
    /// </summary>
    private void OverwriteExistingPlayerData(Dictionary<string, UserDataRecord> userData)
    {
        if (userData.ContainsKey(PlayerDataManager.PlayerDataKey.UpdatePlayerLocalDataCSV.ToString()))
        {
            UserDataRecord dataRecord = userData[PlayerDataManager.PlayerDataKey.UpdatePlayerLocalDataCSV.ToString()];
            if (!string.IsNullOrEmpty(dataRecord.Value))
            {
                FSGDebug.LogWarningFormat("Received keys for {0}", dataRecord.Value);
                // The split does no trimming, and Enum.IsDefined with a string matches exact,
                // case-sensitive names. "Game,Buildings" applies both keys, while "Game,
                // Buildings" rejects " Buildings" as invalid.
                string[] keyData = dataRecord.Value.Split(',');
                foreach (string datakey in keyData)
                {
                    if (Enum.IsDefined(typeof(PlayerDataManager.PlayerDataKey), datakey))
                    {
                        PlayerDataManager.PlayerDataKey key =
                            (PlayerDataManager.PlayerDataKey) Enum.Parse(typeof(PlayerDataManager.PlayerDataKey),
                                datakey);
                        switch (key)
                        {
                            case PlayerDataManager.PlayerDataKey.Game:
                                if (userData.ContainsKey(key.ToString()))
                                {
                                    string value = userData[key.ToString()].Value;
                                    PlayerDataManager.Instance.PlayerDataInstance.GameDatas =
                                        PlayFab.Json.PlayFabSimpleJson.DeserializeObject<PlayerData.GameData>(value);
                                    FSGDebug.LogFormat("Successfully updated data for {0}", key);
                                }
                                else
                                {
                                    FSGDebug.LogErrorFormat("No data for key: {0} exists", key);
                                }

                                break;
                            case PlayerDataManager.PlayerDataKey.Buildings:
                                if (userData.ContainsKey(key.ToString()))
                                {
                                    string value = userData[key.ToString()].Value;
                                    PlayerDataManager.Instance.PlayerDataInstance.BuildingDataItems = PlayFab.Json
                                        .PlayFabSimpleJson.DeserializeObject<List<PlayerData.BuildingData>>(value);
                                    // Buildings is the only key that also refreshes the world
                                    // grid, so that the placed buildings match the replaced data.
                                    GridManager.Instance.RefreshWorldData();
                                    FSGDebug.LogFormat("Successfully updated data for {0}", key);
                                }
                                else
                                {
                                    FSGDebug.LogErrorFormat("No data for key: {0} exists", key);
                                }

                                break;
                            case PlayerDataManager.PlayerDataKey.InventoryData:
                                if (userData.ContainsKey(key.ToString()))
                                {
                                    string value = userData[key.ToString()].Value;
                                    PlayerDataManager.Instance.PlayerDataInstance.InventoryDataItems = PlayFab.Json
                                        .PlayFabSimpleJson.DeserializeObject<List<PlayerData.InventoryData>>(value);
                                    FSGDebug.LogFormat("Successfully updated data for {0}", key);
                                }
                                else
                                {
                                    FSGDebug.LogErrorFormat("No data for key: {0} exists", key);
                                }

                                break;
                            case PlayerDataManager.PlayerDataKey.BladesmithData:
                                if (userData.ContainsKey(key.ToString()))
                                {
                                    string value = userData[key.ToString()].Value;
                                    PlayerDataManager.Instance.PlayerDataInstance.BladesmithContentPlayerData =
                                        PlayFab.Json.PlayFabSimpleJson
                                            .DeserializeObject<PlayerData.BladesmithContentData>(value);
                                    FSGDebug.LogFormat("Successfully updated data for {0}", key);
                                }
                                else
                                {
                                    FSGDebug.LogErrorFormat("No data for key: {0} exists", key);
                                }

                                break;
                            case PlayerDataManager.PlayerDataKey.UnlockedWeapons:
                                if (userData.ContainsKey(key.ToString()))
                                {
                                    string value = userData[key.ToString()].Value;
                                    PlayerDataManager.Instance.PlayerDataInstance.DiscoveredWeapons =
                                        PlayFab.Json.PlayFabSimpleJson
                                            .DeserializeObject<Dictionary<string, PlayerData.UnlockedAndCrafterWeapons
                                            >>(value);
                                    FSGDebug.LogFormat("Successfully updated data for {0}", key);
                                }
                                else
                                {
                                    FSGDebug.LogErrorFormat("No data for key: {0} exists", key);
                                }

                                break;
                            case PlayerDataManager.PlayerDataKey.Smelter1SlotsData:
                                if (userData.ContainsKey(key.ToString()))
                                {
                                    string value = userData[key.ToString()].Value;
                                    PlayerDataManager.Instance.PlayerDataInstance.Smelter1SlotsPlayerData =
                                        PlayFab.Json.PlayFabSimpleJson
                                            .DeserializeObject<List<PlayerData.SmelterSlotData>>(value);
                                    FSGDebug.LogFormat("Successfully updated data for {0}", key);
                                }
                                else
                                {
                                    FSGDebug.LogErrorFormat("No data for key: {0} exists", key);
                                }

                                break;
                            case PlayerDataManager.PlayerDataKey.Smelter2SlotsData:
                                if (userData.ContainsKey(key.ToString()))
                                {
                                    string value = userData[key.ToString()].Value;
                                    PlayerDataManager.Instance.PlayerDataInstance.Smelter2SlotsPlayerData =
                                        PlayFab.Json.PlayFabSimpleJson
                                            .DeserializeObject<List<PlayerData.SmelterSlotData>>(value);
                                    FSGDebug.LogFormat("Successfully updated data for {0}", key);
                                }
                                else
                                {
                                    FSGDebug.LogErrorFormat("No data for key: {0} exists", key);
                                }

                                break;
                            case PlayerDataManager.PlayerDataKey.OrderboardData:
                                if (userData.ContainsKey(key.ToString()))
                                {
                                    string value = userData[key.ToString()].Value;
                                    PlayerDataManager.Instance.PlayerDataInstance.OrderboardStatusPlayerData =
                                        PlayFab.Json.PlayFabSimpleJson
                                            .DeserializeObject<PlayerData.OrderboardStatusData>(value);
                                    FSGDebug.LogFormat("Successfully updated data for {0}", key);
                                }
                                else
                                {
                                    FSGDebug.LogErrorFormat("No data for key: {0} exists", key);
                                }

                                break;
                            // Reached by valid enum names with no case here, such as
                            // UpdatePlayerLocalDataCSV itself; these are only logged.
                            default:
                                FSGDebug.LogErrorFormat("Key {0} in UpdatePlayerLocalDataCSV is not supported yet", key);
                                break;
                        }
                    }
                    else
                    {
                        FSGDebug.LogErrorFormat("Key {0} in UpdatePlayerLocalDataCSV is invalid.", datakey);
                        continue;
                    }
                }

                // Runs once for any non-empty list, even if every name in it was invalid. If an
                // upload is in flight, UploadData returns false and the list stays on the server,
                // so the overwrite is applied again at the next login.
                UploadData(PlayerDataManager.PlayerDataKey.UpdatePlayerLocalDataCSV, string.Empty);
            }
        }
    }

    #endregion


    #region Analytics

    /// <summary>
    /// Writes a PlayFab player event without handling its result or error, then sends the same
    /// start to the analytics manager. The body carries the Application.platform value and the Sku
    /// object as given.
    /// </summary>
    internal void SendPlayfabStartPurchaseEvent(Sku sku)
    {
        var eventContent = new Dictionary<string, object>
        {
            {"Platform", Application.platform},
            {"SKU", sku}
        };

        var request = new WriteClientPlayerEventRequest
        {
            Body = eventContent,
            Timestamp = DateTime.UtcNow,
            EventName = "player_started_purchase"
        };

        PlayFabClientAPI.WritePlayerEvent(request, null, null, null, null);

        AnalyticsManager.Instance.SendCustomEvent("IAPStartPurchase", new Dictionary<string, object>
        {
            ["SKU"] = sku
        });
    }


    /// <summary>
    /// Records the localized price string and ISO currency code from the store product's metadata
    /// in a PlayFab event, without handling its result or error. Analytics gets the product
    /// definition id as the SKU.
    /// </summary>
    internal void SendPlayfabCompletedPurchaseEvent(PurchaseEventArgs purchaseEvent)
    {
        var eventContent = new Dictionary<string, object>
        {
            {"TransactionTotal", purchaseEvent.purchasedProduct.metadata.localizedPriceString},
            {"TransactionCurrency", purchaseEvent.purchasedProduct.metadata.isoCurrencyCode}
        };

        var request = new WriteClientPlayerEventRequest
        {
            Body = eventContent,
            Timestamp = DateTime.UtcNow,
            EventName = "player_realmoney_purchase"
        };

        PlayFabClientAPI.WritePlayerEvent(request, null, null, null, null);

        AnalyticsManager.Instance.SendCustomEvent("IAPCompletedPurchase", new Dictionary<string, object>
        {
            ["SKU"] = purchaseEvent.purchasedProduct.definition.id
        });
    }

    #endregion

}
