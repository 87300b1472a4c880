// Stand-in for the PlayFab title service behind the client SDK: an in-process server keeping the title's player
// accounts (device logins, display names, user data, statistics), its content files and player events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab.StandIn
{
    /// <summary>
    /// The title server the client API talks to. Accounts are kept in a JSON file in Application.persistentDataPath,
    /// read whenever that folder changes (a changed folder is another server: the session and the recorded events
    /// are dropped). The title has no title data. Content files are the settings tables shipped with the game: the
    /// key "&lt;Application.version&gt;/&lt;Name&gt;.csv" is served from Data/Settings, unless the title's operator
    /// uploaded that key (SetContent), kept in a folder beside the JSON file. A
    /// statistic named "&lt;X&gt;_GLOBAL" is also written to "&lt;X&gt;_LOCAL_&lt;country code&gt;" for a player
    /// whose country is known, as the title's per-country leaderboards expect.
    /// The public members let a test act as the title's other players and as its operator.
    /// </summary>
    public static class TitleServer
    {
        private const string FILE_NAME = "PlayFabTitleServer.json";
        private const string CONTENT_FOLDER = "PlayFabTitleContent";
        private const string GLOBAL_SUFFIX = "_GLOBAL";
        private const string LOCAL_INFIX = "_LOCAL_";
        private const int DEFAULT_RESULTS_COUNT = 10;
        private const int MAX_RESULTS_COUNT = 100;
        private const int MIN_DISPLAY_NAME_LENGTH = 3;
        private const int MAX_DISPLAY_NAME_LENGTH = 25;

        private static string _loadedPath;
        private static List<Account> _accounts;
        private static string _sessionPlayFabId;

        /// <summary>
        /// The events players wrote (WritePlayerEvent), in order.
        /// </summary>
        public static readonly List<WriteClientPlayerEventRequest> PlayerEvents = new List<WriteClientPlayerEventRequest>();

        private class Account
        {
            public string PlayFabId;
            public string DeviceId;
            public string DisplayName;
            public CountryCode? CountryCode;
            public uint DataVersion;
            public Dictionary<string, string> UserData = new Dictionary<string, string>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        #region Test-facing members

        /// <summary>
        /// Creates the account of a player logging in with this device id (another player, or this device's player
        /// before the game starts) and returns its PlayFabId.
        /// </summary>
        public static string CreateAccount(string deviceId, string displayName, CountryCode? countryCode)
        {
            if (Accounts.Any(a => a.DeviceId == deviceId))
            {
                throw new InvalidOperationException(string.Format("An account already logs in with device {0}.", deviceId));
            }

            Account account = NewAccount(deviceId);
            account.DisplayName = displayName;
            account.CountryCode = countryCode;
            Save();
            return account.PlayFabId;
        }

        public static void UpdateStatistic(string playFabId, string statisticName, int value)
        {
            SetStatistic(Find(playFabId), statisticName, value);
            Save();
        }

        public static void SetUserData(string playFabId, string key, string value)
        {
            Account account = Find(playFabId);
            account.UserData[key] = value;
            account.DataVersion++;
            Save();
        }

        /// <summary>
        /// The value of a key of the player's user data, or null when the key is not set.
        /// </summary>
        public static string GetUserData(string playFabId, string key)
        {
            string value;
            return Find(playFabId).UserData.TryGetValue(key, out value) ? value : null;
        }

        public static string GetDisplayName(string playFabId)
        {
            return Find(playFabId).DisplayName;
        }

        /// <summary>
        /// Uploads a content file: the key is then served with this text instead of the shipped table.
        /// </summary>
        public static void SetContent(string key, string text)
        {
            string path = UploadedContentPath(key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        #endregion

        #region Session

        internal static bool IsLoggedIn
        {
            get
            {
                // Reading the accounts first drops the session of another folder's server.
                return Accounts != null && _sessionPlayFabId != null;
            }
        }

        internal static void StartSession(string playFabId)
        {
            _sessionPlayFabId = playFabId;
        }

        internal static void EndSession()
        {
            _sessionPlayFabId = null;
        }

        #endregion

        #region Requests

        internal static PlayFabError LoginWithDevice(string deviceId, bool? createAccount, GetPlayerCombinedInfoRequestParams info, out LoginResult result)
        {
            result = null;
            Account account = Accounts.FirstOrDefault(a => a.DeviceId == deviceId);
            bool newlyCreated = false;
            if (account == null)
            {
                if (createAccount != true)
                {
                    return Error(PlayFabErrorCode.AccountNotFound, "User not found");
                }

                account = NewAccount(deviceId);
                newlyCreated = true;
                Save();
            }

            result = new LoginResult
            {
                PlayFabId = account.PlayFabId,
                NewlyCreated = newlyCreated,
                InfoResultPayload = info == null ? null : CombinedInfo(account, info)
            };
            return null;
        }

        internal static PlayFabError UpdateUserTitleDisplayName(string displayName, out UpdateUserTitleDisplayNameResult result)
        {
            result = null;
            Account account;
            PlayFabError error = SessionAccount(out account);
            if (error != null)
            {
                return error;
            }

            if (displayName == null || displayName.Length < MIN_DISPLAY_NAME_LENGTH || displayName.Length > MAX_DISPLAY_NAME_LENGTH)
            {
                error = Error(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                error.ErrorDetails = new Dictionary<string, List<string>>
                {
                    {"DisplayName", new List<string> {string.Format("The display name must be {0} to {1} characters long.", MIN_DISPLAY_NAME_LENGTH, MAX_DISPLAY_NAME_LENGTH)}}
                };
                return error;
            }

            if (_accounts.Any(a => a != account && string.Equals(a.DisplayName, displayName, StringComparison.OrdinalIgnoreCase)))
            {
                return Error(PlayFabErrorCode.NameNotAvailable, "Name not available");
            }

            account.DisplayName = displayName;
            Save();
            result = new UpdateUserTitleDisplayNameResult {DisplayName = displayName};
            return null;
        }

        internal static PlayFabError UpdateUserData(Dictionary<string, string> data, out UpdateUserDataResult result)
        {
            result = null;
            Account account;
            PlayFabError error = SessionAccount(out account);
            if (error != null)
            {
                return error;
            }

            foreach (KeyValuePair<string, string> pair in data)
            {
                account.UserData[pair.Key] = pair.Value;
            }

            account.DataVersion++;
            Save();
            result = new UpdateUserDataResult {DataVersion = account.DataVersion};
            return null;
        }

        internal static PlayFabError UpdatePlayerStatistics(List<StatisticUpdate> statistics, out UpdatePlayerStatisticsResult result)
        {
            result = null;
            Account account;
            PlayFabError error = SessionAccount(out account);
            if (error != null)
            {
                return error;
            }

            foreach (StatisticUpdate statistic in statistics)
            {
                SetStatistic(account, statistic.StatisticName, statistic.Value);
            }

            Save();
            result = new UpdatePlayerStatisticsResult();
            return null;
        }

        internal static PlayFabError GetLeaderboard(string statisticName, int? maxResultsCount, out GetLeaderboardResult result)
        {
            result = null;
            Account account;
            PlayFabError error = SessionAccount(out account);
            if (error != null)
            {
                return error;
            }

            result = new GetLeaderboardResult {Leaderboard = Ranking(statisticName).Take(ResultsCount(maxResultsCount)).ToList()};
            return null;
        }

        /// <summary>
        /// The rows around the player, the player in the middle where the board allows. A player without the
        /// statistic stands last with 0.
        /// </summary>
        internal static PlayFabError GetLeaderboardAroundPlayer(string statisticName, int? maxResultsCount, out GetLeaderboardAroundPlayerResult result)
        {
            result = null;
            Account account;
            PlayFabError error = SessionAccount(out account);
            if (error != null)
            {
                return error;
            }

            List<PlayerLeaderboardEntry> ranking = Ranking(statisticName);
            int index = ranking.FindIndex(e => e.PlayFabId == account.PlayFabId);
            if (index < 0)
            {
                ranking.Add(Entry(account, ranking.Count, 0));
                index = ranking.Count - 1;
            }

            int count = ResultsCount(maxResultsCount);
            int start = Math.Max(0, Math.Min(index - count / 2, ranking.Count - count));
            result = new GetLeaderboardAroundPlayerResult {Leaderboard = ranking.Skip(start).Take(count).ToList()};
            return null;
        }

        internal static PlayFabError GetTime(out GetTimeResult result)
        {
            result = null;
            Account account;
            PlayFabError error = SessionAccount(out account);
            if (error != null)
            {
                return error;
            }

            result = new GetTimeResult {Time = DateTime.UtcNow};
            return null;
        }

        internal static PlayFabError GetContentDownloadUrl(string key, out GetContentDownloadUrlResult result)
        {
            result = null;
            Account account;
            PlayFabError error = SessionAccount(out account);
            if (error != null)
            {
                return error;
            }

            string versionFolder = Application.version + "/";
            string path = key != null && key.StartsWith(versionFolder, StringComparison.Ordinal)
                ? Path.Combine(AppContext.BaseDirectory, "Data", "Settings", key.Substring(versionFolder.Length))
                : null;
            if (key != null && File.Exists(UploadedContentPath(key)))
            {
                path = UploadedContentPath(key);
            }
            if (path == null || !File.Exists(path))
            {
                return Error(PlayFabErrorCode.FileNotFound, string.Format("Content not found: {0}", key));
            }

            result = new GetContentDownloadUrlResult {URL = new Uri(path).AbsoluteUri};
            return null;
        }

        internal static PlayFabError WritePlayerEvent(WriteClientPlayerEventRequest request, out WriteEventResponse result)
        {
            result = null;
            Account account;
            PlayFabError error = SessionAccount(out account);
            if (error != null)
            {
                return error;
            }

            PlayerEvents.Add(request);
            result = new WriteEventResponse();
            return null;
        }

        #endregion

        #region Helpers

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
        }

        private static string UploadedContentPath(string key)
        {
            return Path.Combine(Application.persistentDataPath, CONTENT_FOLDER, key);
        }

        private static List<Account> Accounts
        {
            get
            {
                string path = FilePath;
                if (path != _loadedPath)
                {
                    _loadedPath = path;
                    _sessionPlayFabId = null;
                    PlayerEvents.Clear();
                    _accounts = File.Exists(path) ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(path)) : new List<Account>();
                }

                return _accounts;
            }
        }

        private static void Save()
        {
            File.WriteAllText(_loadedPath, JsonConvert.SerializeObject(_accounts, Formatting.Indented));
        }

        private static Account NewAccount(string deviceId)
        {
            string playFabId;
            do
            {
                playFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
            }
            while (_accounts.Any(a => a.PlayFabId == playFabId));

            Account account = new Account {PlayFabId = playFabId, DeviceId = deviceId};
            _accounts.Add(account);
            return account;
        }

        private static Account Find(string playFabId)
        {
            Account account = Accounts.FirstOrDefault(a => a.PlayFabId == playFabId);
            if (account == null)
            {
                throw new ArgumentException(string.Format("No account {0}.", playFabId), "playFabId");
            }

            return account;
        }

        private static PlayFabError SessionAccount(out Account account)
        {
            List<Account> accounts = Accounts;
            account = _sessionPlayFabId == null ? null : accounts.FirstOrDefault(a => a.PlayFabId == _sessionPlayFabId);
            if (account == null)
            {
                PlayFabError error = Error(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                error.HttpCode = 401;
                error.HttpStatus = "Unauthorized";
                return error;
            }

            return null;
        }

        private static PlayFabError Error(PlayFabErrorCode code, string message)
        {
            return new PlayFabError {HttpCode = 400, HttpStatus = "BadRequest", Error = code, ErrorMessage = message};
        }

        private static GetPlayerCombinedInfoResultPayload CombinedInfo(Account account, GetPlayerCombinedInfoRequestParams info)
        {
            GetPlayerCombinedInfoResultPayload payload = new GetPlayerCombinedInfoResultPayload();
            if (info.GetUserData)
            {
                payload.UserData = account.UserData.ToDictionary(p => p.Key, p => new UserDataRecord {Value = p.Value});
            }

            if (info.GetTitleData)
            {
                // Title data always comes back as an empty dictionary here, unlike the PlayFab
                // service, which returns the title's stored key-value data.
                payload.TitleData = new Dictionary<string, string>();
            }

            if (info.GetPlayerProfile)
            {
                PlayerProfileViewConstraints constraints = info.ProfileConstraints ?? new PlayerProfileViewConstraints();
                payload.PlayerProfile = new PlayerProfileModel
                {
                    DisplayName = constraints.ShowDisplayName ? account.DisplayName : null,
                    Locations = !constraints.ShowLocations
                        ? null
                        : account.CountryCode.HasValue
                            ? new List<LocationModel> {new LocationModel {CountryCode = account.CountryCode}}
                            : new List<LocationModel>()
                };
            }

            return payload;
        }

        private static void SetStatistic(Account account, string statisticName, int value)
        {
            account.Statistics[statisticName] = value;
            if (statisticName.EndsWith(GLOBAL_SUFFIX, StringComparison.Ordinal) && account.CountryCode.HasValue)
            {
                string localName = statisticName.Substring(0, statisticName.Length - GLOBAL_SUFFIX.Length) + LOCAL_INFIX + account.CountryCode.Value;
                account.Statistics[localName] = value;
            }
        }

        /// <summary>
        /// The players holding the statistic, highest value first (equal values in the order the accounts were
        /// created), with zero-based positions.
        /// </summary>
        private static List<PlayerLeaderboardEntry> Ranking(string statisticName)
        {
            return _accounts
                .Where(a => statisticName != null && a.Statistics.ContainsKey(statisticName))
                .OrderByDescending(a => a.Statistics[statisticName])
                .Select((a, i) => Entry(a, i, a.Statistics[statisticName]))
                .ToList();
        }

        private static PlayerLeaderboardEntry Entry(Account account, int position, int value)
        {
            return new PlayerLeaderboardEntry {PlayFabId = account.PlayFabId, DisplayName = account.DisplayName, Position = position, StatValue = value};
        }

        private static int ResultsCount(int? maxResultsCount)
        {
            return Math.Min(maxResultsCount ?? DEFAULT_RESULTS_COUNT, MAX_RESULTS_COUNT);
        }

        #endregion
    }
}
