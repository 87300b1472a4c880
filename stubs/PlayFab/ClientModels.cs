// Stand-in for the PlayFab SDK's PlayFab.ClientModels: the request and result models of the client calls the game
// makes, with the fields it writes and reads.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    #region Login

    public class LoginWithAndroidDeviceIDRequest
    {
        public string AndroidDeviceId;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
        public string TitleId;
    }

    public class LoginWithIOSDeviceIDRequest
    {
        public bool? CreateAccount;
        public string DeviceId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
        public string TitleId;
    }

    /// <summary>
    /// What a login asks to get back in LoginResult.InfoResultPayload.
    /// </summary>
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetPlayerProfile;
        public bool GetPlayerStatistics;
        public bool GetTitleData;
        public bool GetUserData;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    /// <summary>
    /// Which parts of the player profile are returned.
    /// </summary>
    public class PlayerProfileViewConstraints
    {
        public bool ShowDisplayName;
        public bool ShowLocations;
    }

    /// <summary>
    /// Unlike the SDK's LoginResult, this carries no SessionTicket.
    /// </summary>
    public class LoginResult
    {
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
        public bool NewlyCreated;
        public string PlayFabId;
    }

    /// <summary>
    /// The parts a login asked for; a part not asked for is null.
    /// </summary>
    public class GetPlayerCombinedInfoResultPayload
    {
        public PlayerProfileModel PlayerProfile;
        public Dictionary<string, string> TitleData;
        public Dictionary<string, UserDataRecord> UserData;
    }

    public class PlayerProfileModel
    {
        public string DisplayName;
        public List<LocationModel> Locations;
    }

    public class LocationModel
    {
        public CountryCode? CountryCode;
    }

    public class UserDataRecord
    {
        public string Value;
    }

    #endregion

    #region Player data and statistics

    /// <summary>
    /// The SDK's request also has KeysToRemove and Permission. Without them, this request can only
    /// write keys, never remove them, and sets no permission.
    /// </summary>
    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
        public uint DataVersion;
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult
    {
        public string DisplayName;
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    #endregion

    #region Leaderboards

    /// <summary>
    /// The SDK's request also takes StartPosition. This one has none, so a board is always read
    /// from its top.
    /// </summary>
    public class GetLeaderboardRequest
    {
        public int? MaxResultsCount;
        public string StatisticName;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetLeaderboardAroundPlayerRequest
    {
        public int? MaxResultsCount;
        public string StatisticName;
    }

    public class GetLeaderboardAroundPlayerResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    /// <summary>
    /// One row of a leaderboard; Position is zero-based.
    /// </summary>
    public class PlayerLeaderboardEntry
    {
        public string DisplayName;
        public string PlayFabId;
        public int Position;
        public int StatValue;
    }

    #endregion

    #region Time, content and events

    public class GetTimeRequest
    {
    }

    public class GetTimeResult
    {
        public DateTime Time;
    }

    public class GetContentDownloadUrlRequest
    {
        public string Key;
    }

    public class GetContentDownloadUrlResult
    {
        public string URL;
    }

    public class WriteClientPlayerEventRequest
    {
        public Dictionary<string, object> Body;
        public string EventName;
        public DateTime? Timestamp;
    }

    public class WriteEventResponse
    {
    }

    #endregion

    /// <summary>
    /// An item in a player's inventory.
    /// </summary>
    public class ItemInstance
    {
        public string ItemClass;
    }

    /// <summary>
    /// ISO 3166-1 alpha-2 country codes, as a player's location reports them.
    /// </summary>
    public enum CountryCode
    {
        AD, AE, AF, AG, AI, AL, AM, AO, AQ, AR, AS, AT, AU, AW, AX, AZ,
        BA, BB, BD, BE, BF, BG, BH, BI, BJ, BL, BM, BN, BO, BQ, BR, BS, BT, BV, BW, BY, BZ,
        CA, CC, CD, CF, CG, CH, CI, CK, CL, CM, CN, CO, CR, CU, CV, CW, CX, CY, CZ,
        DE, DJ, DK, DM, DO, DZ,
        EC, EE, EG, EH, ER, ES, ET,
        FI, FJ, FK, FM, FO, FR,
        GA, GB, GD, GE, GF, GG, GH, GI, GL, GM, GN, GP, GQ, GR, GS, GT, GU, GW, GY,
        HK, HM, HN, HR, HT, HU,
        ID, IE, IL, IM, IN, IO, IQ, IR, IS, IT,
        JE, JM, JO, JP,
        KE, KG, KH, KI, KM, KN, KP, KR, KW, KY, KZ,
        LA, LB, LC, LI, LK, LR, LS, LT, LU, LV, LY,
        MA, MC, MD, ME, MF, MG, MH, MK, ML, MM, MN, MO, MP, MQ, MR, MS, MT, MU, MV, MW, MX, MY, MZ,
        NA, NC, NE, NF, NG, NI, NL, NO, NP, NR, NU, NZ,
        OM,
        PA, PE, PF, PG, PH, PK, PL, PM, PN, PR, PS, PT, PW, PY,
        QA,
        RE, RO, RS, RU, RW,
        SA, SB, SC, SD, SE, SG, SH, SI, SJ, SK, SL, SM, SN, SO, SR, SS, ST, SV, SX, SY, SZ,
        TC, TD, TF, TG, TH, TJ, TK, TL, TM, TN, TO, TR, TT, TV, TW, TZ,
        UA, UG, UM, US, UY, UZ,
        VA, VC, VE, VG, VI, VN, VU,
        WF, WS,
        YE, YT,
        ZA, ZM, ZW
    }
}
