/*
 * Holds the string keys used as analytics event and parameter names, grouped by game area: install
 * and startup, language, login, ads, currencies, weapon crafting, player rank, first-time tasks,
 * in-app purchases, tutorial steps and smelting. Only the string values are what gets recorded. A
 * C# name can differ from its value, as with FTUE_NEW_PLAYER, whose value begins with Tutorial.
 */
using UnityEngine.Analytics;
using FSG.Log;
using UnityEngine;
using FSG.Util.Helpers;

public class AnalyticsConstants {

    /// <summary>
    /// The install, startup-source and login keys are static fields rather than constants. They are
    /// therefore read at run time and cannot serve as switch labels or attribute arguments.
    /// </summary>
    public static string INSTALL_MODE = "InstallMode";
    public static string INSTALLER_NAME = "InstallerName";
    public const string STATUS = "Status";
    public const string APP_VERSION = "AppVersion";
    /// <summary>
    /// Startup is recorded under a separate name for each platform, so iOS and Android starts stay
    /// apart.
    /// </summary>
    public const string APP_STARTED_IOS = "AppStartediOS";
    public const string APP_STARTED_ANDROID = "AppStartedAndroid";
    public const string IOS_DEVICE_GENERATION = "IosDeviceGeneration";
    public const string DEFAULT_LANGUAGE_ONSTARTUP = "DefaultLanguageOnStartup";
    public const string ON_LANGUAGE_CHANGE = "OnLanguageChange";
    public const string CURRENT_LANGUAGE = "CurrentLanguage";
    public static string APP_STARTED_SOURCE = "AppStartedSource";

    /// <summary>
    /// These login keys use PascalCase member names. Renaming a member changes the call sites but
    /// not the recorded name, which comes only from the string value.
    /// </summary>
    public static string LoginSuccess = "LoginSuccess";
    public static string LoginPreference = "LoginPreference";
    public static string LoginFailed = "LoginFailed";
    public static string LoginFailErrorCode = "LoginFailErrorCode";

    public const string ADVERT_WATCHED = "AdWatched";
    public const string ADVERT_SOURCE = "AdSource";

    /// <summary>
    /// The personalised-ads key uses the same spelling in its name and its value.
    /// </summary>
    public const string SET_PERSONALISED_ADS = "SetPersonalisedAds";

    /// <summary>
    /// Each currency has its own balance, spent and earned keys, so gems and coins never share a
    /// name.
    /// </summary>
    public const string GEMS = "Gems";
    public const string COINS = "Coins";
    public const string SPENT_GEMS = "SpentGems";
    public const string SPENT_COINS = "SpentCoins";

    public const string EARNED_GEMS = "EarnedGems";
    public const string EARNED_COINS = "EarnedCoins";

    public const string WEAPON_ID = "WeaponId";
    public const string CRAFTED_WEAPON_START = "CraftedWeaponStart";
    public const string CRAFTED_WEAPON_FAILED = "CraftedWeaponFailed";
    public const string CRAFTED_WEAPON_SUCCESS = "CraftedWeaponSuccess";
    public const string UNLOCKED_WEAPON = "UnlockedWeapon";

    public const string PLAYER_RANK = "PlayerRank";
    public const string PLAYER_RANKED_UP = "PlayerRankedUp";

    /// <summary>
    /// Unlike the tutorial block below, these FTUE task values keep the same wording as their
    /// member names.
    /// </summary>
    public const string FTUE_TASK = "FTUETask";
    public const string TASK_INDEX = "TaskIndex";
    public const string SMELTER_TASK = "SmelterTask";
    public const string BUILDING_TASK = "BuildingTask";
    public const string BLADESMITH1_TASK = "Bladesmith1Task";
    public const string BLADESMITH2_TASK = "Bladesmith2Task";

    /// <summary>
    /// SKU has the same text as its name. The three purchase keys cover a purchase being started,
    /// cancelled or completed.
    /// </summary>
    public const string SKU = "SKU";
    public const string IAP_START_PURCHASE = "IAPStartPurchase";
    public const string IAP_CANCELLED_PURCHASE = "IAPCancelledPurchase";
    public const string IAP_COMPLETED_PURCHASE = "IAPCompletedPurchase";

    /// <summary>
    /// The HAS_SEEN members map to values with a Tutorial prefix and no HasSeen. Some values also
    /// drop words: HAS_SEEN_SMELTER_COLLECTED_TIN_TUTORIAL records as TutorialCollectedTin. Search
    /// by value when matching a recorded name to its constant.
    /// </summary>
    public const string FTUE_NEW_PLAYER = "TutorialNewPlayer";
    public const string HAS_SEEN_SMELT_TIN_TUTORIAL = "TutorialSmeltTin";
    public const string HAS_SEEN_FTUE_FIRST_DIALOG = "TutorialFTUEFirstDialog";
    public const string HAS_SEEN_WEAPON_UNLOCK_TUTORIAL = "TutorialWeaponUnlock";
    public const string HAS_SEEN_FTUE_FOR_CRAFTING_GAME = "TutorialFTUEForCraftingGame";
    public const string HAS_SEEN_BLADESMITH_COLLECT_TUTORIAL = "TutorialBladesmithCollect";
    public const string HAS_SEEN_BLADESMITH_START_CRAFTING_TUTORIAL = "TutorialBladesmithStartCrafting";
    public const string HAS_SEEN_SMELTER_COLLECTED_TIN_TUTORIAL = "TutorialCollectedTin";

    public const string HAS_SEEN_BUY_LOW_GRADE_ORE_TUTORIAL = "TutorialBuyLowGradeOre";
    public const string HAS_SEEN_SMELT_ORE_TUTORIAL = "TutorialSmeltOre";
    public const string HAS_SEEN_COLLECTED_SMELT_ORE_TUTORIAL = "TutorialCollectedSmeltOre";
    public const string HAS_SEEN_UPGRADE_SMELTER_TUTORIAL = "TutorialUpgradedSmelter";
    public const string HAS_SEEN_PURCHASED_BLADESMITH_2_TUTORIAL = "TutorialPurchasedBladesmith2";


    /// <summary>
    /// These tutorial-step values already carry the Tutorial prefix. The two Bladesmith clicks
    /// differ only by the _1 and _2 suffix.
    /// </summary>
    public const string TUTORIAL_CLICKED_BLADESMITH_1 = "TutorialClickedBladesmith_1";
    public const string TUTORIAL_SEEN_DIALOG_INDEX = "TutorialSeenDialogIndex";
    public const string TUTORIAL_CLICKED_BLADESMITH_2 = "TutorialClickedBladesmith_2";
    public const string TUTORIAL_CLICKED_TO_SELECT_RECIPE = "TutorialClickedToSelectRecipe";
    public const string TUTORIAL_SELECTED_RECIPE = "TutorialSelectedRecipe";
    public const string TUTORIAL_DRAGGED_INGREDIENTS = "TutorialDraggedIngredients";
    public const string TUTORIAL_CRAFTING_COMPLETED_FORGE = "TutorialCraftingCompletedForge";
    public const string TUTORIAL_CRAFTING_COMPLETED_HAMMER = "TutorialCraftingCompletedHammer";
    public const string TUTORIAL_CRAFTING_COMPLETED_QUENCH = "TutorialCraftingCompletedQuench";

    /// <summary>
    /// SMELT_RANDOM_ROLL records as SmelterRandomRoll, with Smelter in place of the SMELT in its
    /// name.
    /// </summary>
    public const string SMELT_RANDOM_ROLL = "SmelterRandomRoll";
    public const string SMELT_INGOT_QUALITY = "SmelterIngotQuality";
}
