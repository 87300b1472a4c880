/*
 * Gathers the game's fixed values in one static class, mostly string keys for the I2 localization
 * tables, plus limits, colors, shader property names and build-environment settings. A few static
 * helpers sit beside them: a gem price for skipping remaining time, read from live settings;
 * in-place Fisher–Yates shuffles of lists and strings; digit stripping and parsing; a
 * binary-serializer deep copy; and leaderboard-name and short-time formatting. Static fields
 * initialize in textual order, so a static readonly value that reads another must appear below it.
 * The two unseeded shuffles draw from one shared generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using System.Text.RegularExpressions;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using PlayFab.ClientModels;
using FSG.Util.Helpers;

public class GameConstants {
  // Playfab
  public const int LEADERBOARD_SIZE = 100;
  public const int MIN_PLAYER_NAME_LENGTH = 5;          // as per playfab
  public const int MAX_PLAYER_NAME_LENGTH = 20;         // as per playfab
   
  // Recipe keys
  public const string BRONZE_AXE_KEY = "BronzeAxe";
  public const string BRONZE_DAGGER_KEY = "BronzeDagger";

  // Crafting keys
  public const string FORGING_TITLE_KEY = "ForgingTitleKey";
  public const string HAMMER_TITLE_KEY = "HammerTitleKey";
  public const string QUENCH_TITLE_KEY = "QuenchTitleKey";
  public const string GRIND_TITLE_KEY = "GrindTitleKey";
  public const string FORGING_INSTRUCTION_KEY = "ForgingInstructionKey";
  public const string HAMMER_INSTRUCTION_KEY = "HammerInstructionKey";
  public const string QUENCH_INSTRUCTION_KEY = "QuenchInstructionKey";
  public const string GRIND_INSTRUCTION_KEY = "GrindingInstructionKey";
  public const string FORGING_CONVERSATION_KEY = "CraftingGameForging";
  public const string HAMMER_CONVERSATION_KEY = "CraftingGameHammering";
  public const string QUENCH_CONVERSATION_KEY = "CraftingGameQuenching";
  public const string GRIND_CONVERSATION_KEY = "CraftingGameGrinding";
  public const string CRAFTING_FAILED_FORGING_KEY = "CraftingFailedForgingKey";
  public const string CRAFTING_FAILED_HAMMERING_KEY = "CraftingFailedHammeringKey";
  public const string CRAFTING_FAILED_QUENCHING_KEY = "CraftingFailedQuenchingKey";
  public const string CRAFTING_FAILED_GRINDING_KEY = "CraftingFailedGrindingKey";
  public const string CRAFTING_FAILED_SMELT_WEAPON_KEY = "CraftingFailedSmeltWeaponKey";
  public const string CRAFTING_FAILED_CLEAR_STORAGE_KEY = "CraftingFailedClearStorageKey";

  // Crafting and Upgrade
  public const int MAX_BLADESMITHS = 8;
  public const int MAX_SMELTER_LEVELS = 8;
  /// <summary>
  /// Material quality is bounded to the inclusive range 1 to 20.
  /// </summary>
  public const int MIN_MATERIAL_QUALITY = 1;
  public const int MAX_MATERIAL_QUALITY = 20;

  /// <summary>
  /// Both tuning rows sum to 1.0 (0.875 + 0.125, and 0.778 + 0.111 + 0.111), so each entry reads as
  /// a share of a whole, with the first entry the largest. These arrays are shared instances, so
  /// writing to an element changes it for every reader.
  /// </summary>
  public static float[] SMELTING_TUNING_WITH_2_ITEMS = new float[] { 0.875f, 0.125f };
  public static float[] SMELTING_TUNING_WITH_3_ITEMS = new float[] { 0.778f, 0.111f, 0.111f };

  // Resources folder paths
  public const string WEAPONS_FOLDER = "Weapons";
  public const string BUILDINGS_FOLDER = "Buildings";

  /// <summary>
  /// White with zero alpha, the same color that TRANSPARENT_COLOR_STRING writes in hex, where the
  /// final byte pair is the alpha.
  /// </summary>
  public static Color TransparentColor = new Color(1f, 1f, 1f, 0f);

  // Colors
  public const string WHITE_COLOR = "#FFFFFFFF";
  public const string TRANSPARENT_COLOR_STRING = "#FFFFFF00";

  // Shader params
  public const string SHADER_COLOR1 = "_Color1";
  public const string SHADER_COLOR2 = "_Color2";
  public const string SHADER_COLOR3 = "_Color3";
  public const string SHADER_COLOR_TINT = "_Color";
  public const string COLOR_MASK_TAG = "_ColorMask";

  // Share Keys
  public const string SHARE_TITLE_KEY = "SHARE_TITLE_KEY";
  public const string SHARE_MESSAGE_IOS_KEY = "SHARE_MESSAGE_IOS_KEY";
  public const string SHARE_MESSAGE_ANDROID_KEY = "SHARE_MESSAGE_ANDROID_KEY";

  public const string LOCAL_KEY = "LOCAL";
  public const string GLOBAL_KEY = "GLOBAL";

  /// <summary>
  /// Reads LEADERBOARD_NAME although it is declared below; this works because a const is
  /// substituted at compile time, giving "Score_GLOBAL". Turning LEADERBOARD_NAME into a static
  /// readonly field would leave it null at this point and yield "_GLOBAL".
  /// </summary>
  public static string GLOBAL_LEADERBOARD_NAME = string.Format("{0}_{1}", LEADERBOARD_NAME, GLOBAL_KEY);
  private const string LEADERBOARD_NAME = "Score";

  // UI
  public const float TIME_TO_SHOW_EXTENDED_MENU = 6f;

  public const string PROJECT_CODE = "FIF";

  public static string FACEBOOK_PAGE_URL = "https://www.facebook.com/examplepublisher/";
  public static string TERMS_OF_USE_URL = "https://www.publisher.example/terms";
  public static string PRIVACY_POLICY_URL = "https://www.publisher.example/privacy";

  // Localisation Sheet URL
  public static readonly string LOCALISATION_SHEET_KEY_LIVE = "YOUR_LIVE_LOCALISATION_SHEET_KEY";
  public static readonly string LOCALISATION_SHEET_NAME_LIVE = "I2Loc LIVE Master Smith Localization";

  public static readonly string LOCALISATION_SHEET_KEY_DEV = "YOUR_DEV_LOCALISATION_SHEET_KEY";
  public static readonly string LOCALISATION_SHEET_NAME_DEV = "I2Loc [Dev] Forge Ville Localization";

  // Webservice Build Version
  private static readonly string VERSION_DEV_SUFFIX = "_D";
  private static readonly string VERSION_QA_SUFFIX = "_Q";
  private static readonly string VERSION_STAGING_SUFFIX = "_S";
  private static readonly string VERSION_LIVE_SUFFIX = "_L";

  /// <summary>
  /// Shared by ShuffleList and the one-argument ShuffleString; the overload that takes a Random
  /// leaves it untouched.
  /// </summary>
  private static readonly System.Random SHUFFLE_RANDOM = new System.Random();

  private static readonly string WEB_SERVICE_URL_LIVE = "http://203.0.113.10:7777/";
  private static readonly string WEB_SERVICE_URL_DEV = "http://203.0.113.10:7777/";
  /// <summary>
  /// A relative path appended directly after the base address, so the base must end with a slash
  /// for the two to join correctly.
  /// </summary>
  private static readonly string WEB_SERVICE_LOG_SUBMISSION_ENDPOINT = "FSPostService.svc/FSPost/requestlogssubmission";

  // Local notification
  public static readonly TimeSpan LOCALNOTIFICATION_COMEBACKTIMER_TIMESPAN = new TimeSpan(1, 0, 0, 0);

  // Crash Report / Log Spamming Constants
  public static readonly EnvironmentName ENVIRONMENT = EnvironmentName.LIVE;
  public static readonly bool BUILD_DEBUG_FULL = false;
  /// <summary>
  /// Copies VERSION_LIVE_SUFFIX during type initialization, which only works because that field is
  /// declared above; static readonly fields are set in textual order, and one placed below would
  /// still be null here.
  /// </summary>
  public static readonly string ENVIRONMENT_VERSION_SUFFIX = GameConstants.VERSION_LIVE_SUFFIX;
  /// <summary>
  /// Expression-bodied, so it is rebuilt on every read: the GAME_WEB_SERVICE_URL environment
  /// variable, when set, replaces the live base address, and the log-submission path is appended
  /// either way.
  /// </summary>
  public static string DEBUG_MANAGER_LOG_SUBMISSION_URL =>
    (Environment.GetEnvironmentVariable("GAME_WEB_SERVICE_URL") ?? GameConstants.WEB_SERVICE_URL_LIVE) + GameConstants.WEB_SERVICE_LOG_SUBMISSION_ENDPOINT;
  /// <summary>
  /// Built once during type initialization from Unity's application version and the environment
  /// suffix; for example, version 1.4.2 gives "v1.4.2_L".
  /// </summary>
  public static readonly string ENVIRONMENT_APPLICATION_VERSION =
    string.Format("v{0}{1}", UnityEngine.Application.version, GameConstants.ENVIRONMENT_VERSION_SUFFIX);

  // Device limits
  public const int DEVICE_NAME_MAX_CHAR_LENGTH = 25;
  public const string DEVICE_NAME_DEFAULT = "NoDeviceName";

  // Platform keys
  public const string SUCCESS_KEY = "Success";
  public const string PLATFORM_PC = "PC";
  public const string PLATFORM_ANDROID = "Android";
  public const string PLATFORM_IOS = "iOS";

  // Rate me dialog
  public const string RATE_ME_TITLE = "RATE_ME_TITLE";
  public const string RATE_ME_COMMENT = "RATE_ME_COMMENT";
  public const string RATE_ME_BUTTON = "RATE_ME_BUTTON";
  public const string POSTPONE_RATE_ME_BUTTON = "POSTPONE_RATE_ME_BUTTON";
  public const string REJECT_RATE_ME_BUTTON = "REJECT_RATE_ME_BUTTON";

  // Platform names
  public const string PLATFORM_SUFFIX = "Android";

  // Content type  
  public const string CONTENT_DEV_TYPE = "DEV";
  public const string CONTENT_LIVE_TYPE = "LIVE";

  // Time Formatting
  public const string TIME_FORMAT_MODE_DAY_HOUR_LOCALISATION_TERM = "TimeFormatModeDayHour";
  public const string TIME_FORMAT_MODE_DAY_LOCALISATION_TERM = "TimeFormatModeDay";
  public const string TIME_FORMAT_MODE_HOUR_MINUTE_LOCALISATION_TERM = "TimeFormatModeHourMinute";
  public const string TIME_FORMAT_MODE_HOUR_LOCALISATION_TERM = "TimeFormatModeHour";
  public const string TIME_FORMAT_MODE_MINUTE_SECOND_LOCALISATION_TERM = "TimeFormatModeMinuteSecond";
  public const string TIME_FORMAT_MODE_MINUTE_LOCALISATION_TERM = "TimeFormatModeMinute";
  public const string TIME_FORMAT_MODE_SECOND_LOCALISATION_TERM = "TimeFormatModeSecond";

  // Short Value Formatting
  public const string VALUE_FORMAT_MODE_THOUSAND_LOCALISATION_TERM = "ValueFormatModeThousand";
  public const string VALUE_FORMAT_MODE_MILLION_LOCALISATION_TERM = "ValueFormatModeMillion";

  // Unity Ads
  public const string UNITY_ADS_APPLE_APP_ID = "YOUR_UNITY_ADS_APPLE_GAME_ID";
  public const string UNITY_ADS_PLAYSTORE_APP_ID = "YOUR_UNITY_ADS_PLAYSTORE_GAME_ID";

  // UI keys
  public const string NO_KEY = "NoKey";
  public const string YES_KEY = "YesKey";
  public const string PASS_KEY = "PassKey";
  public const string FAIL_KEY = "FailKey";
  public const string DAMAGED_KEY = "DamagedKey";
  public const string TESTING_KEY = "TestingKey";
  public const string PENDING_KEY = "PendingKey";
  public const string NOT_TESTED_KEY = "NotTestedKey";
  public const string YES_WITH_DAMAGE_KEY = "YesWithDamageKey";
  public const string OK_KEY = "OKKey";
  public const string READY_KEY = "ReadyKey";
  public const string OWNED_KEY = "OwnedKey";
  public const string SPEED_UP_KEY = "SpeedUpKey";
  public const string COLLECT_KEY = "CollectKey";
  public const string CONFIRM_KEY = "ConfirmKey";
  public const string UNLOCK_KEY = "UnlockKey";
  public const string PURCHASE_KEY = "PurchaseKey";
  public const string UPGRADING_KEY = "UpgradeInProgressKey";
  public const string QUALITY_KEY = "QualityKey";
  public const string SELL_REWARD_KEY = "SellRewardKey";
  public const string UPGRADE_COMPLETE_KEY = "UpgradeCompleteKey";
  public const string SMELTER_UPGRADE_IN_PROGRESS_KEY = "SmelterUpgradeInProgressKey";

  // Notification content
  public const string SPEED_UP_FREE_KEY = "SpeedupFreeKey";
  public const string SPEED_UP_BUILDING_CONTENT_KEY = "SpeedupBuildingContentKey";
  public const string BUILDING_LEVEL_UP_UNLOCK_SLOT_CONTENT_KEY = "BuildingLevelupUnlockSlotContentKey";
  public const string BUILDING_LEVEL_UP_FASTER_SMELTING_CONTENT_KEY = "BuildingLevelupFasterSmeltingContentKey";
  public const string BUILDING_LEVEL_UP_FASTER_SMITHING_CONTENT_KEY = "BuildingLevelupFasterSmithingContentKey";
  public const string BUILDING_LEVEL_UP_NOT_HIGH_RANK_ENOUGH_CONTENT_KEY = "BuildingLevelupNotHighRankEnoughContentKey";
  public const string BUILDING_LEVEL_UP_COMPLETE_CONTENT_KEY = "BuildingLevelupCompleteContentKey";
  public const string SINCE_YOU_ALREADY_CRAFTED_WEAPON_KEY = "SinceYouAlreadyCraftedWeaponKey";
  public const string YOU_HAVE_NOT_CRAFTED_WEAPON_KEY = "YouHaveNotCraftedWeaponKey";
  public const string NEXT_WEAPON_KEY = "NextWeaponKey";

  // Info panel keys
  public const string BUILD_TIME_KEY = "BuildTimeKey";
  public const string REQUIRED_XP_KEY = "RequiredXPKey";
  public const string BLADESMITH_BUILDING_KEY = "BladesmithBuildingKey";
  public const string SMELTER_BUILDING_KEY = "SmelterBuildingKey";
  public const string NOT_AVAILABLE_KEY = "NotAvailableKey";

  // Buy dialog keys
  public const string NOT_ENOUGH_GEMS_KEY = "NotEnoughGemsKey";
  public const string NOT_ENOUGH_COINS_KEY = "NotEnoughCoinsKey";
  public const string NOT_HIGH_RANK_ENOUGH_TO_BUY = "NotHighRankEnoughToBuy";
  public const string WEAPON_UNLOCKED_AT_RANK_KEY = "WeaponUnlockedAtRankKey";
  public const string ARE_YOU_SURE_SELL_ORE_KEY = "AreYouSureSellOreKey";
  public const string ARE_YOU_SURE_SELL_INGOT_KEY = "AreYouSureSellIngotKey";
  public const string ARE_YOU_SURE_SELL_WEAPON_KEY = "AreYouSureSellWeaponKey";
  public const string WANT_TO_BUY_MORE_GEMS_KEY = "WantToBuyMoreGemsKey";
  public const string WANT_TO_BUY_MORE_COINS_KEY = "WantToBuyMoreCoinsKey";

  // Building keys
  public const string INVALID_BUILDING_UPGRADE_DATA_KEY = "InvalidBuildingUpgradeDataKey";

  // Resource keys
  public const string NoInventoryItemsKey = "NoInventoryItemsKey";
  public const string NO_INVENTORY_ITEMS_BUY_LOW_GRADE_ORE_KEY = "NoInventoryItemsBuyLowGradeOreKey";
  public const string NO_INVENTORY_ITEMS_BUY_MID_GRADE_ORE_KEY = "NoInventoryItemsBuyMidGradeOreKey";
  public const string NO_INVENTORY_ITEMS_BUY_HIGH_GRADE_ORE_KEY = "NoInventoryItemsBuyHighGradeOreKey";

  // Order board keys
  public const string ORDERBOARD_OWNED_STATUS_KEY = "OrderboardOwnedStatusKey";
  public const string ORDERBOARD_CRAFTING_STATUS_KEY = "OrderboardCraftingStatusKey";
  public const string ORDERBOARD_PURCHASING_STATUS_KEY = "OrderboardPurchasingStatusKey";
  public const string ORDERBOARD_SELLING_STATUS_KEY = "OrderboardSellingStatusKey";
  public const string ORDERBOARD_UNLOCKED_RECIPE_STATUS_KEY = "OrderboardUnlockedRecipeStatusKey";
  public const string ORDERBOARD_SMELTING_STATUS_KEY = "OrderboardSmeltingStatusKey";
  public const string ORDERBOARD_BUILDING_PURCHASED_STATUS_KEY = "OrderboardBuildingPurchasedStatusKey";
  public const string ORDERBOARD_WORKSHOP_UPGRADED_STATUS_KEY = "OrderboardWorkshopUpgradedStatusKey";
  public const string ORDERBOARD_SMELTER_UPGRADED_STATUS_KEY = "OrderboardSmelterUpgradedStatusKey";
  public const string ORDERBOARD_PLAYER_RANK_STATUS_KEY = "OrderboardPlayerRankStatusKey";

  // Crafting judge
  public const string CraftingGameJudgeFailedCrafting = "CraftingGameJudgeFailedCrafting";
  public const string CraftingGameJudgeFailedDurabilityTest = "CraftingGameJudgeFailedDurabilityTest";
  public const string CraftingGameJudgePassedDurabilityWithDamageFailedSharpness = "CraftingGameJudgePassedDurabilityWithDamageFailedSharpness";
  public const string CraftingGameJudgePassedDurabilityFailedSharpness = "CraftingGameJudgePassedDurabilityFailedSharpness";
  public const string CraftingGameJudgeWeaponWillCut = "CraftingGameJudgeWeaponWillCut";
  public const string CraftingGameJudgeWeaponWillKeal = "CraftingGameJudgeWeaponWillKeal";

  // Forging
  public const string SELECT_RECIPE_KEY = "SelectRecipeKey";
  public const string DRAG_INGOTS_TO_CRAFT_KEY = "DragIngotsToCraftKey";
  public const string NOT_ENOUGH_IRON_INGOTS_KEY = "NotEnoughIronIngotsKey";
  public const string NOT_ENOUGH_BRONZE_INGOTS_KEY = "NotEnoughBronzeIngotsKey";
  public const string NOT_ENOUGH_STEEL_INGOTS_KEY = "NotEnoughSteelIngotsKey";

  // Game Events
  public const string HOUR_KEY = "HourKey";
  public const string HOURS_KEY = "HoursKey";
  public const string EVENT_TIME_LEFT_KEY = "EventTimeLeftKey";
  public const string ADS_BADGE_KEY = "AdsBadgeKey";
  public const string HUD_COINS_EVENT_BANNER_KEY = "HUDCoinsEventBannerKey";
  public const string HUD_GEMS_EVENT_BANNER_KEY = "HUDGemsEventBannerKey";

  /// <summary>
  /// Width-over-height thresholds listed from widest to narrowest. 16:9 is about 1.78 and 4:3 about
  /// 1.33, and both are stored rounded down to one decimal, so a screen of exactly those shapes
  /// sits at or above its threshold.
  /// </summary>
  public const float IPHONE_X_ASPECT_RATIO = 2.1f;
  public const float EIGHTEEN_POINT_FIVE_BY_NINE_ASPECT_RATIO = 2.05f;
  public const float EIGHTEEN_BY_NINE_ASPECT_RATIO = 2f;
  public const float SIXTEEN_BY_NINE_ASPECT_RATIO = 1.7f;
  public const float FIVE_BY_THREE_ASPECT_RATIO = 1.6f;
  public const float FOUR_BY_THREE_ASPECT_RATIO = 1.3f;

  /// <summary>
  /// Converts remaining time into a gem price. It multiplies the seconds by the GemPerSecond
  /// setting and rounds with Convert.ToInt32, which goes to the nearest integer with ties to the
  /// even value. During a gem event the result is scaled by GemEventSpeedUpCostMultiplier and
  /// rounded again. Example: a rate of 0.01 and 250 seconds gives 2.5, which rounds to 2; with a
  /// multiplier of 0.5 the price becomes 1.
  /// </summary>
  public static int GetGemsForRemainingTimeSeconds(
      double seconds) {
    // Indexing this dictionary throws KeyNotFoundException if either setting is missing, and
    // Convert.ToInt32 throws OverflowException for a product outside the int range.
    Dictionary<string, float> gameDataValues = SettingsManager.Instance.GameDataInstance.GameDataValues;
    int gems = Convert.ToInt32(gameDataValues["GemPerSecond"] * seconds);

    // The multiplier is applied to the already rounded base price, so rounding happens twice.
    if (GameEventsManager.Instance.IsGemEventInProgress) {
      gems = Convert.ToInt32(gems * gameDataValues["GemEventSpeedUpCostMultiplier"]);
    }

    // With the upper bound equal to the value itself, the clamp only raises results below 1. Zero,
    // negative or tiny prices become 1 gem, and anything larger passes through unchanged.
    return Mathf.Clamp(gems, 1, gems);
  }

  /// <summary>
  /// Reverses UTF-16 code units one by one; a null argument throws NullReferenceException from
  /// ToCharArray.
  /// </summary>
  public static string Reverse(string s) {
    char[] charArray = s.ToCharArray();
    Array.Reverse(charArray);
    return new string(charArray);
  }

  /// <summary>
  /// Fisher–Yates shuffle in place: walking n down from the last index, each position swaps with a
  /// random index from 0 to n inclusive, which gives every ordering the same chance under uniform
  /// draws. Lists of zero or one element are left untouched and consume no random numbers.
  /// </summary>
  public static void ShuffleList<T>(IList<T> list) {
    // One generator serves every call, so two calls within the same clock tick do not share a seed.
    System.Random random = SHUFFLE_RANDOM;
    int n = list.Count;
    while (n > 1) {
      n--;
      // Next(n + 1) returns 0 to n, so k may equal n and the element can stay where it is;
      // excluding n would produce only cyclic permutations.
      int k = random.Next(n + 1);
      T value = list[k];
      list[k] = list[n];
      list[n] = value;
    }
  }

  /// <summary>
  /// Applies the same shuffle to a copy of the characters, so the input string is unchanged. For
  /// "abc", the first step swaps index 2 with a random index from 0 to 2, and the second swaps
  /// index 1 with index 0 or 1.
  /// </summary>
  public static string ShuffleString(string str) {
    char[] charList = str.ToCharArray();
    System.Random rand = SHUFFLE_RANDOM;
    int n = charList.Length;
    while (n > 1) {
      n--;
      int k = rand.Next(n + 1);
      char c = charList[k];
      charList[k] = charList[n];
      charList[n] = c;
    }
    return new string(charList);
  }

  /// <summary>
  /// Draws from the caller's generator instead of the shared one, so passing a Random created with
  /// a fixed seed reproduces the same order for the same input.
  /// </summary>
  public static string ShuffleString(string str, System.Random rng) {
    char[] charList = str.ToCharArray();
    int n = charList.Length;
    while (n > 1) {
      n--;
      int k = rng.Next(n + 1);
      char c = charList[k];
      charList[k] = charList[n];
      charList[n] = c;
    }
    return new string(charList);
  }

  /// <summary>
  /// Removes every digit and every hyphen, not digits alone, so "Sword-12" becomes "Sword". In
  /// .NET, \d also matches Unicode decimal digits from other scripts.
  /// </summary>
  public static string RemoveNumbersFromString(string s) {
    return Regex.Replace(s, @"[\d-]", string.Empty);
  }

  /// <summary>
  /// Parses only the first run of digits, so "Sword-12" gives 12 and never a negative value,
  /// because the hyphen is not captured. A string with no digits leaves an empty match and
  /// int.Parse throws FormatException; a run too long for an int throws OverflowException.
  /// </summary>
  public static int GetNumberForString(string s) {
    return int.Parse(Regex.Match(s, @"\d+").Value);
  }

  /// <summary>
  /// Round-trips the object graph through BinaryFormatter in memory, producing copies of every
  /// reachable object. Each type in the graph must be marked Serializable, or Serialize throws
  /// SerializationException.
  /// </summary>
  public static T DeepClone<T>(T obj) {
    using (MemoryStream ms = new MemoryStream()) {
      var formatter = new BinaryFormatter();
      formatter.Serialize(ms, obj);
      // Rewinds the stream to its start, since Serialize leaves the position at the end and
      // Deserialize would otherwise have nothing to read.
      ms.Position = 0;

      return (T)formatter.Deserialize(ms);
    }
  }

  /// <summary>
  /// Joins the leaderboard base name, the local key and the country code with underscores. A code
  /// formats as its enum member name, and a null code formats as empty text, giving "Score_LOCAL_".
  /// </summary>
  public static string GetLocalLeaderboardName(CountryCode? countryCode) {
    return string.Format("{0}_{1}_{2}", LEADERBOARD_NAME, LOCAL_KEY, countryCode);
  }

  /// <summary>
  /// Looks up all seven time-format terms in the current language on every call. It passes them to
  /// the shared formatting helper, ordered from the day-hour form down to the seconds form,
  /// together with the raw seconds.
  /// </summary>
  public static string ShortTimeFormat(double seconds) {
    return TimeHelpers.FormatSecondsToShortTimeFormat(
      LocalizationManager.GetTermTranslation(TIME_FORMAT_MODE_DAY_HOUR_LOCALISATION_TERM),
      LocalizationManager.GetTermTranslation(TIME_FORMAT_MODE_DAY_LOCALISATION_TERM),
      LocalizationManager.GetTermTranslation(TIME_FORMAT_MODE_HOUR_MINUTE_LOCALISATION_TERM),
      LocalizationManager.GetTermTranslation(TIME_FORMAT_MODE_HOUR_LOCALISATION_TERM),
      LocalizationManager.GetTermTranslation(TIME_FORMAT_MODE_MINUTE_SECOND_LOCALISATION_TERM),
      LocalizationManager.GetTermTranslation(TIME_FORMAT_MODE_MINUTE_LOCALISATION_TERM),
      LocalizationManager.GetTermTranslation(TIME_FORMAT_MODE_SECOND_LOCALISATION_TERM),
      seconds);
  }
}
