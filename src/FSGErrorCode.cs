/*
 * Application error codes, grouped by subsystem in hundreds, each with a human-readable
 * Description attribute. The enum holds two numbering series. The first runs 100–403 with FB_,
 * PF_, IRV_ and Versioning_ prefixes. The second restarts at 100 with Settings_, PlayFab_,
 * Facebook_, Game_, Connection_, IAPs_ and Social_ groups and runs up to 809. C# allows duplicate
 * enum values, so members of the two series that share a number compare equal and are
 * indistinguishable once cast from int.
 */
using System.ComponentModel;

/// <summary>
/// A switch cannot list two members with the same value as separate cases, and ToString on a shared
/// value may return either name.
/// </summary>
public enum FSGErrorCode
{
	/// <summary>
	/// First series starts here: its Facebook block spans 100–103 and its PlayFab block 200–207.
	/// </summary>
	[Description("Failed Facebook Login")]
	FB_FailedLogin = 100,

	[Description("Failed Getting Facebook Data")]
	FB_FailedGettingFBData = 101,

	[Description("Failed Getting Facebook Name Not Logged In")]
	FB_FailedGettingFacebookNameNotLoggedIn = 102,

	[Description("Failed Getting Facebook Profile Picture")]
	FB_ProfilePictureFailed = 103,


	[Description("Failed Playfab Login")]
	PF_LoginFailed = 200,

	[Description("Failed Getting Authentication Token")]
	PF_GetAuthTokenFailed = 201,

	[Description("Failed Getting Title Data: Key Missing")]
	PF_MissingTitleDataKey = 202,

	[Description("Failed Getting Title Data: Request Failed")]
	PF_GetTitleDataRequestFailed = 203,

	[Description("Invalid Facebook Token")]
	PF_FailedLinking = 204,

	/// <summary>
	/// 205 equals
	/// PlayFab_LinkWithFacebookFailed_FacebookAccountAlreadyLinkedToAPlayFabAccountConflict in the
	/// second series, which describes the same Facebook-already-linked case.
	/// </summary>
	[Description("FB account already claimed for a different PF account")]
	PF_FBAccountAlreadyClaimed = 205,

	[Description("PF account already linked with a different FB account")]
	PF_PFAccountAlreadyLinked = 206,

	[Description("Account banned")]
	PF_PFAccountBanned = 207,


	/// <summary>
	/// IRV_NoInternet, 300, shares its value with Versioning_RemoteSettingsMissing further down.
	/// </summary>
	[Description("No Internet")]
	IRV_NoInternet = 300,


	/// <summary>
	/// This Versioning block, 400–403, overlaps the second series' Facebook block; for example,
	/// Versioning_InvalidRemoteApplicationVersion and Facebook_LoginCancelled are both 401.
	/// </summary>
	[Description("Missing Cached Title Data")]
	Versioning_MissingCachedTitleData = 400,

	[Description("Invalid Remote Application Version")]
	Versioning_InvalidRemoteApplicationVersion = 401,

	[Description("Invalid Local Application Version")]
	Versioning_InvalidLocalApplicationVersion = 402,

	[Description("Wrong Application Version")]
	Versioning_WrongApplicationVersion = 403,


	/// <summary>
	/// The second series restarts numbering at 100, so Settings_InitializationFailed equals
	/// FB_FailedLogin; from here on each subsystem again takes its own hundred.
	/// </summary>
	[Description("Initialization failed")]
	Settings_InitializationFailed = 100,


	/// <summary>
	/// This PlayFab block, 200–220, reuses 200–207 from the first series, while 208–220 are unique.
	/// </summary>
	[Description("Login to PlayFab with Device ID failed")]
	PlayFab_DeviceLoginFailed = 200,

	[Description("Login to PlayFab with Social Service failed")]
	PlayFab_SocialLoginFailed = 201,

	[Description("Update Display Name failed")]
	PlayFab_UpdateDisplayNameFailed = 202,

	[Description("Update Farm Name failed")]
	PlayFab_UpdateFarmNameFailed = 203,

	[Description("Failed to link with Facebook - Invalid linking operation")]
	PlayFab_LinkWithFacebookFailed_InvalidLinkingOperation = 204,

	[Description("Failed to link with Facebook - Facebook account already linked to PlayFab account")]
	PlayFab_LinkWithFacebookFailed_FacebookAccountAlreadyLinkedToAPlayFabAccountConflict = 205,

	[Description("Failed to link with Facebook - Invalid Facebook token")]
	PlayFab_LinkWithFacebookFailed_InvalidFacebookToken = 206,

	[Description("A required title data key is missing")]
	PlayFab_MissingTitleDataKey = 207,

	[Description("Invalid catalog items data")]
	PlayFab_InvalidCatalogItemsData = 208,

	[Description("Invalid store data")]
	PlayFab_InvalidStoreData = 209,

	[Description("Not enough currency to purchase item")]
	PlayFab_NotEnoughCurrencyToPurchaseItem = 210,

	[Description("Failed to purchase item")]
	PlayFab_PurchaseItemFailed = 211,

	[Description("Item was not found in local inventory")]
	PlayFab_InventoryItemNotFound = 212,

	[Description("Error occured during CloudScript call")]
	PlayFab_ExecutingCloudScriptFailed = 213,

	[Description("Player has been banned")]
	PlayFab_PlayerBanned = 214,

	[Description("Get player inventory failed")]
	PlayFab_GetInventoryFailed = 215,

	[Description("PlayFab Error Granting Currency")]
	PlayFab_ErrorGrantingCurrency = 216,

	[Description("Purchase Validation Failed")]
	PlayFab_PurchaseValidationFailed = 217,

	[Description("Social Player Data Retrieval Failed")]
	PlayFab_SocialPlayerData_RetrievalFailed = 218,

	[Description("Social Player Data Account Does Not Exist")]
	PlayFab_SocialPlayerData_AccountDoesNotExist = 219,

	[Description("Failed to partially refresh own player data")]
	Playfab_PartialOwnPlayerDataRefreshFailed = 220,


	[Description("Could not obtain remote version settings")]
	Versioning_RemoteSettingsMissing = 300,


	/// <summary>
	/// This Facebook block runs 400–404: 400–403 coincide with the first series' Versioning codes,
	/// and only 404 is unique.
	/// </summary>
	[Description("Login to Facebook failed")]
	Facebook_LoginFailed = 400,

	[Description("Login to Facebook was cancelled by user")]
	Facebook_LoginCancelled = 401,

	[Description("Profile picture could not be obtained - profile pic url not available")]
	Facebook_ProfilePicCouldNotBeObtained_ProfilePicURLNotAvailable = 402,

	[Description("Profile picture could not be obtained - pic retrieval failed")]
	Facebook_ProfilePicCouldNotBeObtained_ProfilePicRetrievalFailed = 403,

	[Description("Profile picture could not be obtained - friend not found")]
	Facebook_ProfilePicCouldNotBeObtained_FriendNotFound = 404,


	/// <summary>
	/// The Game manager block runs 500–506, and 501–503 name the failing initialization stage
	/// (version, settings, IAPs) in that numeric order.
	/// </summary>
	[Description("Game Manager is not in the Ready State")]
	Game_ManagerNotInAReadyState = 500,

	[Description("Game Manager failed during version initialization")]
	Game_ErrorDuringInitialization_VersionInitialization = 501,

	[Description("Game Manager failed during settings initialization")]
	Game_ErrorDuringInitialization_SettingsInitialization = 502,

	[Description("Game Manager failed during IAPs initialization")]
	Game_ErrorDuringInitialization_IAPsInitialization = 503,

	[Description("Game Manager failed while performing auto-login")]
	Game_ErrorPerformingAutoLogin_General = 504,

	[Description("Game Manager failed because player has been banned")]
	Game_PlayerBanned = 505,

	[Description("Game Manager failed because player facebook login failed")]
	Game_FacebookLoginError = 506,


	[Description("Connection Manager is not connected")]
	Connection_NotConnected = 600,


	/// <summary>
	/// The IAPs block, 700–708, covers platform, lookup, connection, receipt, store, validation,
	/// cancellation and confirmation-timeout failures in that order.
	/// </summary>
	[Description("Cannot handle IAPs on this platform")]
	IAPs_InvalidPlatform = 700,

	[Description("IAP was not found or it is not available for purchase")]
	IAPs_NotFoundOrUnavailable = 701,

	[Description("Connection not found when initiating store purchase")]
	IAPs_ConnectionNotFoundWhenInitiatingStorePurchase = 702,

	[Description("Connection not found when validating purchase")]
	IAPs_ConnectionNotFoundWhenValidatingPurchase = 703,

	[Description("Receipt not found when validating purchase")]
	IAPs_ReceiptNotFoundWhenValidatingPurchase = 704,

	[Description("Store processing purchase failure")]
	IAPs_FailureWhileStoreProcessingPurchase = 705,

	[Description("Playfab purchase validation failure")]
	IAPs_PlayfabValidationFailure = 706,

	[Description("Purchase was cancelled by user")]
	IAPs_UserCancelled = 707,

	[Description("Player took too long to confirm, we are reloading")]
	IAPs_PlayerTookTooLongToConfirm = 708,


	/// <summary>
	/// The Social block runs 800–808 and continues into 809 below.
	/// </summary>
	[Description("Social Initialization failed - Facebook data missing")]
	Social_Init_MissingFacebookData = 800,

	[Description("Social Initialization failed - Linking has failed")]
	Social_Init_LinkingFailed = 801,

	[Description("Social Player Linking - Connection missing")]
	Social_PlayerLinking_ConnectionMissing = 802,

	[Description("Social Player Data Retrieval failed - Player missing")]
	Social_PlayerDataRetrievalFailed_PlayerMissing = 803,

	[Description("Social Player Data Retrieval failed - Connection missing")]
	Social_PlayerDataRetrievalFailed_ConnectionMissing = 804,

	[Description("Social Following Friend - Friend to remove not found!")]
	Social_Following_PlayerNotFound = 805,

	[Description("Social Following Friend - Already following player!")]
	Social_Following_AlreadyFollowingPlayer = 806,

	[Description("Social Exp Leaderboard Data Retrieval failed - Connection missing")]
	Social_ExpLeaderboardDataRetrievalFailed_ConnectionMissing = 807,

	[Description("Social Exp Leaderboard Data Retrieval failed - Error while obtaining data")]
	Social_ExpLeaderboardDataRetrievalFailed_ErrorWhileObtainingData = 808,

	/// <summary>
	/// 809 carries the PlayFab_ prefix but sits after the Social codes, and unlike every other
	/// member it has no Description attribute, so reading that attribute for it finds none.
	/// </summary>
	PlayFab_UpdateDisplayNameFailed_AlreadyInUse = 809
}
