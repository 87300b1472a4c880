/*
 * Holds global float settings in GameDataValues, keyed by the string constants here and by
 * PlayerRank enum names. The constructor installs defaults. DeserializeFromCSVString then overlays
 * CSV rows after the header: it replaces matching labels and adds unknown ones with a warning.
 * CoinEventWeaponSaleMultiplier is a typed shortcut to one entry.
 */
using System.Collections.Generic;
using System.Globalization;
using FSG.Util.Helpers;


[System.Serializable]
public class GameData : BaseSettings<GameData>
{
    public const string GEM_PER_SECOND = "GemPerSecond";
    /// <summary>
    /// The four percentage keys pair with the four gem-return keys by their "-1" to "-4" suffix,
    /// and the CSV labels must include the hyphen. The default percentages 1, 4, 9 and 86 add up to
    /// 100.
    /// </summary>
    public const string ADVERTISEMENTS_PERCENTAGE_1 = "AdvertisementsPercentage-1";
    public const string ADVERTISEMENTS_PERCENTAGE_GEMS_RETURN_1 = "AdvertisementsPercentageGemsReturn-1";
    public const string ADVERTISEMENTS_PERCENTAGE_2 = "AdvertisementsPercentage-2";
    public const string ADVERTISEMENTS_PERCENTAGE_GEMS_RETURN_2 = "AdvertisementsPercentageGemsReturn-2";
    public const string ADVERTISEMENTS_PERCENTAGE_3 = "AdvertisementsPercentage-3";
    public const string ADVERTISEMENTS_PERCENTAGE_GEMS_RETURN_3 = "AdvertisementsPercentageGemsReturn-3";
    public const string ADVERTISEMENTS_PERCENTAGE_4 = "AdvertisementsPercentage-4";
    public const string ADVERTISEMENTS_PERCENTAGE_GEMS_RETURN_4 = "AdvertisementsPercentageGemsReturn-4";
    public const string WEAPON_SMELT_QUALITY_MODIFIER   = "WeaponSmeltQualityModifier";
    public const string POPUP_ORDERBOARD_UNTIL_PLAYER_RANK = "PopupOrderBoardUntilPlayerRank";
    public const string SHOW_ORDERBOARD_ARROW_UNTIL_PLAYER_RANK = "ShowOrderboardArrowUntilPlayerRank";
    public const string SHOW_ORDERBOARD_ARROW_DURATION_SECONDS = "ShowOrderboardArrowDurationSeconds";

    public const string SHOW_EVENTS_POPUP_FROM_PLAYER_RANK = "ShowEventsPopupFromPlayerRank";
    public const string SHOW_EARLY_NOTIFICATION_BEFORE_EVENT_START_HOURS = "ShowEarlyNotificationBeforeEventStartHours";
    public const string GEM_EVENT_SPEED_UP_COST_MULTIPLIER = "GemEventSpeedUpCostMultiplier";
    public const string GEM_EVENT_MORE_IAP_GEMS_MULTIPLIER = "GemEventMoreIAPGemsMultiplier";
    public const string GEM_EVENT_ADS_GEM_REWARD_MULTIPLIER = "GemEventAdsGemRewardMultiplier";
    public const string COIN_EVENT_WEAPON_SALE_MULTIPLIER= "CoinEventWeaponSaleMultiplier";
    public const string COIN_EVENT_MORE_IAP_COINS_MULTIPLIER = "CoinEventMoreIAPCoinsMultiplier";
    public const string ORE_EVENT_FASTER_ORE_PROCESSING_MULTIPLIER = "OreEventFasterOreProcessingMultiplier";
    public const string ORE_EVENT_INGOTS_SHOP_COST_SALE_MULTIPLIER = "OreEventIngotsShopCostSaleMultiplier";
    public const string PUSH_NOTIFICATIONS_FROM_PLAYER_RANK = "PushNotificationsFromPlayerRank";

    /// <summary>
    /// The single lookup table for every setting. Callers index it with the constants or with a
    /// PlayerRank name.
    /// </summary>
    public Dictionary<string, float> GameDataValues;

    public GameData()
    {
        Dictionary<string, float> data = new Dictionary<string, float>
        {
            {ADVERTISEMENTS_PERCENTAGE_1, 1},
            {ADVERTISEMENTS_PERCENTAGE_GEMS_RETURN_1, 100},
            {ADVERTISEMENTS_PERCENTAGE_2, 4},
            {ADVERTISEMENTS_PERCENTAGE_GEMS_RETURN_2, 25},
            {ADVERTISEMENTS_PERCENTAGE_3, 9},
            {ADVERTISEMENTS_PERCENTAGE_GEMS_RETURN_3, 10},
            {ADVERTISEMENTS_PERCENTAGE_4, 86},
            {ADVERTISEMENTS_PERCENTAGE_GEMS_RETURN_4, 5},
            {PlayerRank.Apprentice1.ToString(), 500},
            {PlayerRank.Apprentice2.ToString(), 2000},
            {PlayerRank.Apprentice3.ToString(),10000},
            {PlayerRank.Novice1.ToString(),50000},
            {PlayerRank.Novice2.ToString(),100000},
            {PlayerRank.Novice3.ToString(),250000},
            {PlayerRank.Journeyman1.ToString(),500000},
            {PlayerRank.Journeyman2.ToString(),1000000},
            {PlayerRank.Journeyman3.ToString(),3000000},
            {PlayerRank.Master1.ToString(),10000000},
            {PlayerRank.Master2.ToString(),25000000},
            {PlayerRank.Master3.ToString(),50000000},
            {PlayerRank.Grandmaster.ToString(),100000000},
            {GEM_PER_SECOND, 0.002777775f},
            {POPUP_ORDERBOARD_UNTIL_PLAYER_RANK, 5},
            {SHOW_ORDERBOARD_ARROW_UNTIL_PLAYER_RANK, 5},
            {SHOW_ORDERBOARD_ARROW_DURATION_SECONDS, 10},
            {WEAPON_SMELT_QUALITY_MODIFIER, 0.8f},
            {SHOW_EVENTS_POPUP_FROM_PLAYER_RANK, 7},
            {SHOW_EARLY_NOTIFICATION_BEFORE_EVENT_START_HOURS, 2},
            {GEM_EVENT_SPEED_UP_COST_MULTIPLIER, 0.5f},
            {GEM_EVENT_MORE_IAP_GEMS_MULTIPLIER, 2},
            {GEM_EVENT_ADS_GEM_REWARD_MULTIPLIER, 2},
            {COIN_EVENT_WEAPON_SALE_MULTIPLIER, 2},
            {COIN_EVENT_MORE_IAP_COINS_MULTIPLIER, 2},
            {ORE_EVENT_FASTER_ORE_PROCESSING_MULTIPLIER, 2},
            {ORE_EVENT_INGOTS_SHOP_COST_SALE_MULTIPLIER, 2},
            {PUSH_NOTIFICATIONS_FROM_PLAYER_RANK, 3},
        };

        GameDataValues = data;
    }

    /// <summary>
    /// Reads the entry on every access, so it reflects CSV overrides. It throws
    /// KeyNotFoundException only if the key has been removed from GameDataValues or the dictionary
    /// has been replaced.
    /// </summary>
    public float CoinEventWeaponSaleMultiplier
    {
        get
        {   
            return GameDataValues[COIN_EVENT_WEAPON_SALE_MULTIPLIER];
        }
    }

    protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal)
    {
        var lines = settingsCSV.SplitCSVString(isLocal);

        // Starts at 1 to skip the header. The index i is logged on failure so the message
        // identifies the row.
        for (int i = 1; i < lines.Length; i++)
        {
            var l = lines[i];
            if (string.IsNullOrEmpty(l))
            {
                continue;
            }

            var csvLine = l.Split(',');
            var csvLabel = csvLine[0];

            // Requires a second column that parses as a float under invariant culture. For
            // example, "ShowOrderboardArrowDurationSeconds,15" replaces the default 10 with 15.
            if (csvLine.Length > 1 && float.TryParse(csvLine[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float val))
            {
                if (GameDataValues.ContainsKey(csvLabel))
                {
                    GameDataValues[csvLabel] = val;
                }
                else
                {
                    // Unknown labels are kept rather than dropped. A misspelt label therefore adds
                    // a new entry and leaves the intended default untouched.
                    GameDataValues.Add(csvLabel, val);
                    FSG.Log.FSGDebug.LogWarningFormat("Data element {0} - {1} is not in default dictionary - adding now.", csvLabel, val);
                }
            }
            else
            {
                // The row is skipped, and any default for its label stays in place.
                FSG.Log.FSGDebug.LogErrorFormat("Failed parsing line {0}. Data:{1}.", i, l);
            }
        }
    }
}
