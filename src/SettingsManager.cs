/*
 * Loads the game's twenty-one settings tables at startup. Each table is first parsed from a
 * bundled TextAsset. When UseRemoteData is set, the table is then replaced by a copy downloaded
 * from a PlayFab content URL. InitSettings starts one loader coroutine per table plus
 * GetPlayfabUrlsRoutine, which waits for a PlayFab login, asks for one download URL per table and
 * stores each answer in a private URL field. Each loader polls its URL field, downloads with WWW,
 * checks the result through LogDownloadErrors and records its outcome in its own status property,
 * which AllSettingsInitializedSuccessfully combines for callers.
 */
using FSG;
using System;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using PlayFab.ClientModels;
using PlayFab;

/// <summary>
/// Derives from FSGSingleton&lt;SettingsManager&gt; and starts loading from its Awake override. The
/// table properties, status properties and URL fields below are per-instance state.
/// GetPlayfabUrlsRoutine writes the URL fields, and the loaders read them and write the table and
/// status properties.
/// </summary>
public class SettingsManager : FSGSingleton<SettingsManager>
{
	#region Local Data

	/// <summary>
	/// Bundled text for each table, and each asset has two roles. Its text is parsed as the local
	/// table before any download, so a table exists even without a network. Its name, prefixed by
	/// the app version and suffixed with .csv, forms the PlayFab content key for the remote copy,
	/// so renaming an asset changes which remote file is fetched. Every field must be assigned,
	/// because the loaders read .text and the URL routine reads .name without checking for null.
	/// </summary>
	[Header("Local files")]
	public TextAsset IAPTextAsset;
	public TextAsset FTUETextAsset;
	public TextAsset RankUpTextAsset;
	public TextAsset GameDataTextAsset;
	public TextAsset WeaponDataTextAsset;
	public TextAsset EventsDataTextAsset;
	public TextAsset OreShopDataTextAsset;
	public TextAsset DialoguesDataTextAsset;
	public TextAsset IngotShopDataTextAsset;
	public TextAsset SmeltTimeDataTextAsset;
	public TextAsset BuildingShopDataTextAsset;
	public TextAsset StorageLevelUpDataTextAsset;
	public TextAsset SmelterLevelUpDataTextAsset;
	public TextAsset OreSmeltingOddsDataTextAsset;
	public TextAsset CraftingMiniGameDataTextAsset;
	public TextAsset BladesmithLevelUpDataTextAsset;
	public TextAsset QualityVsCostMultiplierTextAsset;
	public TextAsset SmelterOrderboardDataTextAsset;
	public TextAsset BuildingOrderboardDataTextAsset;
    /// <summary>
    /// Both bladesmith order-board assets parse into the same BladesmithOrderboardData type but
    /// feed separate properties, status properties, URL fields and coroutines, so either can
    /// succeed or fail on its own.
    /// </summary>
    public TextAsset BladesmithOrderboard1DataTextAsset;
    public TextAsset BladesmithOrderboard2DataTextAsset;
	#endregion

	#region Coroutine Handles

	/// <summary>
	/// One MEC handle per loader, stored by InitDataFiles. A loader sets its own handle back to
	/// null only when it runs to its last line. The early exit on a null table returns before that
	/// line, so that handle stays set. OnDestroy passes every handle, null or not, to
	/// TimingHelpers.CleanlyKillCoroutine by ref.
	/// </summary>
	private Nullable<CoroutineHandle> _initIAPDataCoroutineHandle =null;
	private Nullable<CoroutineHandle> _initFTUEDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initGameDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initRankUpDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initWeaponDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initOreShopDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initDialogueDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initIngotShopDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initSmeltTimeDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initBuildingShopDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initQualityVsCostDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initStorageLevelUpDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initSmelterLevelUpDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initOreSmeltingOddsDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initCraftingMiniGameDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initBladesmithLevelupDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initSmelterOrderboardDataCoroutineHandle = null;
	private Nullable<CoroutineHandle> _initBuildingOrderboardDataCoroutineHandle = null;
    private Nullable<CoroutineHandle> _initBladesmithOrderboardData1CoroutineHandle = null;
    private Nullable<CoroutineHandle> _initBladesmithOrderboardData2CoroutineHandle = null;
    private Nullable<CoroutineHandle> _initEventsDataCoroutineHandle = null;
    /// <summary>
    /// Handle of GetPlayfabUrlsRoutine. The routine clears it as soon as all URL requests have been
    /// sent, which is before PlayFab has answered any of them.
    /// </summary>
    private Nullable<CoroutineHandle> _getPlayfabUrlsCoroutineHandle = null;
	#endregion

	#region App Config URLs

	private const string IAP_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=1259057502";

	private const string WEAPON_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID=0&gid=1014964114";

	private const string GAME_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=2059201833";

	private const string RANK_UP_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=2118637034";

	private const string ORE_SHOP_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=930028844";

	private const string DIALOGUE_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=1060200037";

	private const string INGOT_SHOP_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=315450923";

	private const string STORAGE_LEVEL_UP_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=846915536";

	private const string SMELT_TIME_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=921352533";

	private const string BUILDING_SHOP_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=105955301";

	private const string SMELTER_LEVEL_UP_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=1757202892";

	private const string ORE_SMELTING_ODDS_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=121178254";

	private const string CRAFTING_MINIGAME_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=483935000";

	private const string BLADESMITH_LEVEL_UP_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=71505409";

	private const string QUALITY_VS_COST_MULTIPLIER_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=201292715";

	private const string FTUE_DATA_SETTINGS_REMOTE_URL =
	        "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=163622787";

    private const string SMELTER_ORDERBOARD_DATA_SETTINGS_REMOTE_URL =
            "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=1445715086";

    private const string BUILDING_ORDERBOARD_DATA_SETTINGS_REMOTE_URL =
            "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=63033263";

    private const string BLADESMITH_1_ORDERBOARD_DATA_SETTINGS_REMOTE_URL =
            "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=222967285";

    private const string BLADESMITH_2_ORDERBOARD_DATA_SETTINGS_REMOTE_URL =
            "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=208923097";

    private const string EVENTS_DATA_SETTINGS_REMOTE_URL =
            "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=1169586466";

	#endregion
	/// <summary>
	/// Outcome of one table's load, with Uninitialized as the enum's default value. Success means
	/// the table parsed and, in remote mode, the download also passed LogDownloadErrors. Error
	/// means the download failed while the bundled table parsed, so the local copy stays in use. A
	/// loader whose table ends up null returns early and leaves its status at Uninitialized.
	/// </summary>
	private enum InitStatus
	{
		Uninitialized,
		Success,
		Error,
	}

	/// <summary>
	/// Each loader reads this flag after its local parse. When it is false, loaders skip the URL
	/// wait and the download and report on the local table alone, with Success if it parsed.
	/// GetPlayfabUrlsRoutine does not read the flag, so it still logs in, requests URLs and fills
	/// the URL fields.
	/// </summary>
	public bool UseRemoteData = true;

	#region Properties

	/// <summary>
	/// Parsed tables for the rest of the game. Each is set from the bundled asset first and may
	/// later be replaced by the downloaded table, so a caller that caches a reference early can
	/// keep the local copy after the remote one lands. The null checks in the loaders allow for a
	/// parse that yields null, which leaves the property null.
	/// </summary>
	public IAPData IAPDataInstance { get; private set; }
	public FTUEData FTUEDataInstance { get; private set; }
	public GameData GameDataInstance { get; private set; }
	public RankUpData RankUpDataInstance { get; private set; }
	public WeaponData WeaponDataInstance { get; private set; }
	public EventsData EventsDataInstance { get; private set; }
	public DialogueData DialogueDataInstance { get; private set; }
	public OreShopData OreShopDataInstance { get; private set; }
	public IngotShopData IngotShopDataInstance { get; private set; }
	public SmeltTimeData SmeltTimeDataInstance { get; private set; }
	public BuildingShopData BuildingShopDataInstance { get; private set; }
	public QualityVsCostData QualityVsCostDataInstance { get; private set; }
	public StorageLevelUpData StorageLevelUpDataInstance { get; private set; }
	public SmelterLevelUpData SmelterLevelUpDataInstance { get; private set; }
	public OreSmeltingOddsData OreSmeltingOddsDataInstance { get; private set; }
	public CraftingMiniGameData CraftingMiniGameDataInstance { get; private set; }
	public BladesmithLevelUpData BladesmithLevelUpDataInstance { get; private set; }
	public SmelterOrderboardData SmelterOrderboardDataInstance { get; private set; }
	public BuildingsOrderboardData BuildingsOrderboardDataInstance { get; private set; }
    public BladesmithOrderboardData BladesmithOrderboardDataInstance1 { get; private set; }
    public BladesmithOrderboardData BladesmithOrderboardDataInstance2 { get; private set; }

    /// <summary>
    /// One outcome per loader, each written only by the matching loader coroutine and never reset.
    /// All of them start at Uninitialized.
    /// </summary>
    private InitStatus FTUEDataStatus { get; set; }
	private InitStatus OreShopDataStatus { get; set; }
	private InitStatus IngotShopDataStatus { get; set; }
	private InitStatus IAPDataSettingsStatus { get; set; }
	private InitStatus GameDataSettingsStatus { get; set; }
	private InitStatus BuildingShopDataStatus { get; set; }
	private InitStatus QualityVsCostDataStatus { get; set; }
	private InitStatus RankUpDataSettingsStatus { get; set; }
	private InitStatus WeaponDataSettingsStatus { get; set; }
	private InitStatus StorageLevelUpDataStatus { get; set; }
	private InitStatus SmelterLevelUpDataStatus { get; set; }
	private InitStatus OreSmeltingOddsDataStatus { get; set; }
	private InitStatus DialogueDataSettingsStatus { get; set; }
	private InitStatus CraftingMiniGameDataStatus { get; set; }
	private InitStatus SmeltTimeDataSettingsStatus { get; set; }
	private InitStatus BladesmithLevelUpDataStatus { get; set; }
	private InitStatus SmelterOrderboardDataStatus { get; set; }
	private InitStatus BuildingOrderboardDataStatus { get; set; }
    private InitStatus Bladesmith1OrderboardDataStatus { get; set; }
    private InitStatus Bladesmith2OrderboardDataStatus { get; set; }
    private InitStatus GameEventsDataStatus { get; set; }
    /// <summary>
    /// True only while all twenty-one statuses are still Uninitialized. The first loader to record
    /// Success or Error turns it false, even while the other tables are still downloading.
    /// </summary>
    private bool IsInitializing
	{
		get
		{
			return FTUEDataStatus == InitStatus.Uninitialized &&
			        OreShopDataStatus == InitStatus.Uninitialized &&
			        IngotShopDataStatus == InitStatus.Uninitialized &&
			        IAPDataSettingsStatus == InitStatus.Uninitialized &&
			        BuildingShopDataStatus == InitStatus.Uninitialized &&
			        GameDataSettingsStatus == InitStatus.Uninitialized &&
			        QualityVsCostDataStatus == InitStatus.Uninitialized &&
			        RankUpDataSettingsStatus == InitStatus.Uninitialized &&
			        WeaponDataSettingsStatus == InitStatus.Uninitialized &&
			        StorageLevelUpDataStatus == InitStatus.Uninitialized &&
			        SmelterLevelUpDataStatus == InitStatus.Uninitialized &&
			        OreSmeltingOddsDataStatus == InitStatus.Uninitialized &&
			        DialogueDataSettingsStatus == InitStatus.Uninitialized &&
			        CraftingMiniGameDataStatus == InitStatus.Uninitialized &&
			        SmeltTimeDataSettingsStatus == InitStatus.Uninitialized &&
			        BladesmithLevelUpDataStatus == InitStatus.Uninitialized &&
			        SmelterOrderboardDataStatus == InitStatus.Uninitialized &&
			        BuildingOrderboardDataStatus == InitStatus.Uninitialized &&
			        Bladesmith1OrderboardDataStatus == InitStatus.Uninitialized &&
			        Bladesmith2OrderboardDataStatus == InitStatus.Uninitialized &&
			        GameEventsDataStatus == InitStatus.Uninitialized;
		}
	}

	/// <summary>
	/// True only when all twenty-one tables have reached Success. A single Error, where a local
	/// fallback is in use, or any table still pending or left at Uninitialized keeps it false. A
	/// false value therefore does not tell a slow download apart from a failed one.
	/// </summary>
	public bool AllSettingsInitializedSuccessfully
	{
		get
		{
			return FTUEDataStatus == InitStatus.Success &&
			        OreShopDataStatus == InitStatus.Success &&
			        IngotShopDataStatus == InitStatus.Success &&
			        IAPDataSettingsStatus == InitStatus.Success &&
			        BuildingShopDataStatus == InitStatus.Success &&
			        GameDataSettingsStatus == InitStatus.Success &&
			        QualityVsCostDataStatus == InitStatus.Success &&
			        RankUpDataSettingsStatus == InitStatus.Success &&
			        WeaponDataSettingsStatus == InitStatus.Success &&
			        StorageLevelUpDataStatus == InitStatus.Success &&
			        SmelterLevelUpDataStatus == InitStatus.Success &&
			        OreSmeltingOddsDataStatus == InitStatus.Success &&
			        DialogueDataSettingsStatus == InitStatus.Success &&
			        CraftingMiniGameDataStatus == InitStatus.Success &&
			        SmeltTimeDataSettingsStatus == InitStatus.Success &&
			        BladesmithLevelUpDataStatus == InitStatus.Success &&
			        SmelterOrderboardDataStatus == InitStatus.Success &&
			        BuildingOrderboardDataStatus == InitStatus.Success &&
			        Bladesmith1OrderboardDataStatus == InitStatus.Success &&
			        Bladesmith2OrderboardDataStatus == InitStatus.Success &&
			        GameEventsDataStatus == InitStatus.Success;
		}
	}
	#endregion

	/// <summary>
	/// Runs after the base Awake so loading starts as soon as the component wakes. The two actions
	/// passed in only write a log line.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		InitializeSettings(() =>  {FSG.Log.FSGDebug.Log("Init success"); },
		                   () =>  {FSG.Log.FSGDebug.Log("Init error"); });
	}

	/// <summary>
	/// Stops whatever is still running when the component is destroyed. This covers loaders stuck
	/// polling for a URL that never arrived and the URL routine waiting for login. The calls are
	/// independent, so their order does not matter.
	/// </summary>
	private void OnDestroy()
	{
		TimingHelpers.CleanlyKillCoroutine(ref _initFTUEDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initIAPDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initGameDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initRankUpDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initWeaponDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initOreShopDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initDialogueDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initIngotShopDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initSmeltTimeDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initBuildingShopDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initQualityVsCostDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initStorageLevelUpDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initSmelterLevelUpDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initOreSmeltingOddsDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initCraftingMiniGameDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initBladesmithLevelupDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initSmelterOrderboardDataCoroutineHandle);
		TimingHelpers.CleanlyKillCoroutine(ref _initBuildingOrderboardDataCoroutineHandle);
        TimingHelpers.CleanlyKillCoroutine(ref _initBladesmithOrderboardData1CoroutineHandle);
        TimingHelpers.CleanlyKillCoroutine(ref _initBladesmithOrderboardData2CoroutineHandle);
        TimingHelpers.CleanlyKillCoroutine(ref _initEventsDataCoroutineHandle);
        TimingHelpers.CleanlyKillCoroutine(ref _getPlayfabUrlsCoroutineHandle);
    }

	/// <summary>
	/// Public entry point that forwards both actions to InitSettings. Calling it again starts a
	/// second full set of coroutines and overwrites every stored handle with the new ones.
	/// </summary>
	public void InitializeSettings(Action onInitializedSuccess, Action onInitializedError)
	{
        InitSettings(onInitializedSuccess, onInitializedError);
    }

    /// <summary>
    /// Loaders are started before the URL routine. That order is safe because, in remote mode, each
    /// loader polls its URL field instead of expecting it to be set already.
    /// </summary>
    private void InitSettings(Action onInitializedSuccess, Action onInitializedError)
    {
        InitDataFiles(onInitializedSuccess, onInitializedError);
        _getPlayfabUrlsCoroutineHandle = Timing.RunCoroutine(GetPlayfabUrlsRoutine());
    }

    /// <summary>
    /// Polls every 0.25 s until PlayFab reports a logged-in client, then sends one
    /// GetContentDownloadUrl request per table without waiting for any reply. Each success callback
    /// writes one URL field, which is what releases the matching loader's polling loop. An error
    /// callback only logs the asset name, leaving that field empty.
    /// </summary>
    private IEnumerator<float> GetPlayfabUrlsRoutine()
    {
        // There is no timeout. If login never happens, this routine and every remote-mode loader
        // keep waiting until OnDestroy stops them.
        while (!PlayFabClientAPI.IsClientLoggedIn())
        {
            yield return Timing.WaitForSeconds(0.25f);
        }

        // Same pattern for every table below: build the key from the asset's name with
        // GetContentURLRequest, store onSuccess.URL in the table's own field, and log the asset
        // name on failure. Callbacks can arrive in any order.
        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(IAPTextAsset.name), (onSuccess) =>
        {
            _iapLiveURL = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", IAPTextAsset.name);
        });

        // The FTUE URL feeds InitializeFTUEData_Coroutine through _ftueDataLiveUrl.
        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(FTUETextAsset.name), (onSuccess) =>
        {
            _ftueDataLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", FTUETextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(RankUpTextAsset.name), (onSuccess) =>
        {
            _rankUpLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", RankUpTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(GameDataTextAsset.name), (onSuccess) =>
        {
            _gameDataLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", GameDataTextAsset.name);
        });

        // The weapon table's URL goes to _weaponSettingsLiveUrl, the field polled by
        // InitializeWeaponData_Coroutine.
        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(WeaponDataTextAsset.name), (onSuccess) =>
        {
            _weaponSettingsLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", WeaponDataTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(OreShopDataTextAsset.name), (onSuccess) =>
        {
            _oreShopDataLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", OreShopDataTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(DialoguesDataTextAsset.name), (onSuccess) =>
        {
            _dialogueLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", DialoguesDataTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(IngotShopDataTextAsset.name), (onSuccess) =>
        {
            _ingotShopDataLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", IngotShopDataTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(SmeltTimeDataTextAsset.name), (onSuccess) =>
        {
            _smeltTimeDataLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", SmeltTimeDataTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(BuildingShopDataTextAsset.name), (onSuccess) =>
        {
            _buildingShopDataLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", BuildingShopDataTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(StorageLevelUpDataTextAsset.name), (onSuccess) =>
        {
            _storageLevelUpLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", StorageLevelUpDataTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(SmelterLevelUpDataTextAsset.name), (onSuccess) =>
        {
            _smelterLevelUpDataLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", SmelterLevelUpDataTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(OreSmeltingOddsDataTextAsset.name), (onSuccess) =>
        {
            _oreSmeltingOddsLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", OreSmeltingOddsDataTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(CraftingMiniGameDataTextAsset.name), (onSuccess) =>
        {
            _craftingMinigameDataLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", CraftingMiniGameDataTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(BladesmithLevelUpDataTextAsset.name), (onSuccess) =>
        {
            _bladesmithLevelupDataLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", BladesmithLevelUpDataTextAsset.name);
        });

        // The quality-versus-cost key is built from QualityVsCostMultiplierTextAsset's name, and
        // the result goes to _qualityVsCostLiveUrl.
        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(QualityVsCostMultiplierTextAsset.name), (onSuccess) =>
        {
            _qualityVsCostLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", QualityVsCostMultiplierTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(SmelterOrderboardDataTextAsset.name), (onSuccess) =>
        {
            _smelterOrderboardLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", SmelterOrderboardDataTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(BuildingOrderboardDataTextAsset.name), (onSuccess) =>
        {
            _buildingOrderboardLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", BuildingOrderboardDataTextAsset.name);
        });

        // Each bladesmith order-board asset gets its own request and its own field, so one of the
        // two URLs can fail while the other succeeds.
        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(BladesmithOrderboard1DataTextAsset.name), (onSuccess) =>
        {
            _bladesmithOrderboard1LiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", BladesmithOrderboard1DataTextAsset.name);
        });

        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(BladesmithOrderboard2DataTextAsset.name), (onSuccess) =>
        {
            _bladesmithOrderboard2LiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", BladesmithOrderboard2DataTextAsset.name);
        });

        // The events table's URL is requested last, but because callbacks are asynchronous it need
        // not be the last to arrive.
        PlayFabClientAPI.GetContentDownloadUrl(GetContentURLRequest(EventsDataTextAsset.name), (onSuccess) =>
        {
            _eventsLiveUrl = onSuccess.URL;
        }, (onError) =>
        {
            FSG.Log.FSGDebug.LogErrorFormat("Failed getting url for {0}", EventsDataTextAsset.name);
        });

        // Cleared right after the last request is sent. Success callbacks may still fill URL
        // fields after this point.
        _getPlayfabUrlsCoroutineHandle = null;
    }

    /// <summary>
    /// Starts all twenty-one loaders at once. They run independently, so tables finish in any order
    /// and no loader waits on another.
    /// </summary>
    private void InitDataFiles(Action onInitializedSuccess, Action onInitializedError)
	{
		_initIAPDataCoroutineHandle = Timing.RunCoroutine(InitializeIAPData_Coroutine());

		_initFTUEDataCoroutineHandle = Timing.RunCoroutine(InitializeFTUEData_Coroutine());

		_initGameDataCoroutineHandle = Timing.RunCoroutine(InitializeGameData_Coroutine());

		_initRankUpDataCoroutineHandle = Timing.RunCoroutine(InitializeRankUpData_Coroutine());

		_initWeaponDataCoroutineHandle = Timing.RunCoroutine(InitializeWeaponData_Coroutine());

		_initOreShopDataCoroutineHandle = Timing.RunCoroutine(InitializeOreShopData_Coroutine());

		_initDialogueDataCoroutineHandle = Timing.RunCoroutine(InitializeDialogueData_Coroutine());

		_initIngotShopDataCoroutineHandle = Timing.RunCoroutine(InitializeIngotShopData_Coroutine());

		_initSmeltTimeDataCoroutineHandle = Timing.RunCoroutine(InitializeSmeltTimeData_Coroutine());

		_initBuildingShopDataCoroutineHandle = Timing.RunCoroutine(InitializeBuildingShopData_Coroutine());

		_initSmelterLevelUpDataCoroutineHandle = Timing.RunCoroutine(InitializeSmelterLevelUpData_Coroutine());

		_initStorageLevelUpDataCoroutineHandle = Timing.RunCoroutine(InitializeStorageLevelUpData_Coroutine());

		_initOreSmeltingOddsDataCoroutineHandle = Timing.RunCoroutine(InitializeOreSmeltingOddsData_Coroutine());

		// The crafting mini-game loader is named InitializeCraftingMinigameData_Coroutine, with a
		// lower-case g.
		_initCraftingMiniGameDataCoroutineHandle = Timing.RunCoroutine(InitializeCraftingMinigameData_Coroutine());

		// The quality-versus-cost loader is named InitializeQualityCostMultipliersData_Coroutine.
		_initQualityVsCostDataCoroutineHandle = Timing.RunCoroutine(InitializeQualityCostMultipliersData_Coroutine());

		_initBladesmithLevelupDataCoroutineHandle = Timing.RunCoroutine(InitializeBladesmithLevelUpData_Coroutine());

		_initSmelterOrderboardDataCoroutineHandle = Timing.RunCoroutine(InitializeSmelterOrderboardData_Coroutine());

		_initBuildingOrderboardDataCoroutineHandle = Timing.RunCoroutine(InitializeBuildingOrderboardData_Coroutine());

        _initBladesmithOrderboardData1CoroutineHandle = Timing.RunCoroutine(InitializeBladesmith1OrderboardData_Coroutine());

        _initBladesmithOrderboardData2CoroutineHandle = Timing.RunCoroutine(InitializeBladesmith2OrderboardData_Coroutine());

        _initEventsDataCoroutineHandle = Timing.RunCoroutine(InitializeEventsData_Coroutine());
    }

	/// <summary>
	/// Every loader below follows the same steps. It parses the bundled asset, then in remote mode
	/// waits for its URL, downloads the table and replaces the local copy only if LogDownloadErrors
	/// returned an empty string. The outcome then depends on two values. A null table exits early
	/// with the status still Uninitialized. An empty log records Success. A non-empty log records
	/// Error while the local table stays in place.
	/// </summary>
	private IEnumerator<float> InitializeWeaponData_Coroutine()
	{
		// Stays empty in local-only mode, so a parsed bundled table counts as Success there.
		var log = string.Empty;
		// The local parse runs before any wait, so the property holds the bundled table while the
		// URL and download are pending.
		WeaponDataInstance = BaseSettings<WeaponData>.InitializeViaLocalFile(WeaponDataTextAsset.text);

		if(UseRemoteData)
		{
			// Polls every 0.25 s. The field is filled by a success callback in
			// GetPlayfabUrlsRoutine, and a failed URL request keeps this loop going until the
			// coroutine is killed.
			while(string.IsNullOrEmpty(_weaponSettingsLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_weaponSettingsLiveUrl);
			// Timing.WaitUntilDone suspends the loader until the WWW request completes, whether it
			// succeeded or failed.
			yield return Timing.WaitUntilDone(www);
			// An empty result means the download has no transport error and non-empty content.
			log = LogDownloadErrors(www, WeaponDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				// Overwrites the local table with the remote one. If the remote parse yields null,
				// the property becomes null and the check below takes the early exit.
				WeaponDataInstance = BaseSettings<WeaponData>.InitializeViaRemoteFile(www);
			}
		}

		// Reached with null only when a parse produced no table. yield break skips both the status
		// write and the handle clear below.
		if(WeaponDataInstance == null)
		{
			log = "Error parsing WEAPONS settings";
			yield break;
		}

		// For example, a download error leaves the log holding the error text, so the status
		// becomes Error with the bundled table kept, while a good download leaves the log empty
		// and gives Success.
		if (string.IsNullOrEmpty(log))
		{
			WeaponDataSettingsStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized WEAPONS remotely", name);
		}
		else
		{
			WeaponDataSettingsStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("WEAPONS: {0}", log);
		}

		// Marks this loader as finished, so its handle no longer points at a running coroutine.
		_initWeaponDataCoroutineHandle = null;
	}

	/// <summary>
	/// Crafting mini-game table: parses CraftingMiniGameDataTextAsset, polls
	/// _craftingMinigameDataLiveUrl and writes CraftingMiniGameDataStatus. It otherwise follows the
	/// weapon loader's steps.
	/// </summary>
	private IEnumerator<float> InitializeCraftingMinigameData_Coroutine()
	{
		var log = string.Empty;
		CraftingMiniGameDataInstance = BaseSettings<CraftingMiniGameData>.InitializeViaLocalFile(CraftingMiniGameDataTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_craftingMinigameDataLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_craftingMinigameDataLiveUrl);
			yield return Timing.WaitUntilDone(www);
			// The asset name passed here appears in any download error message, which makes it
			// clear which sheet failed.
			log = LogDownloadErrors(www, CraftingMiniGameDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				CraftingMiniGameDataInstance = BaseSettings<CraftingMiniGameData>.InitializeViaRemoteFile(www);
			}
		}

		if(CraftingMiniGameDataInstance == null)
		{
			log = "Error parsing CRAFTING MINI GAME settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			CraftingMiniGameDataStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized CRAFTING MINI GAME remotely", name);
		}
		else
		{
			CraftingMiniGameDataStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("CRAFTING MINI GAME: {0}", log);
		}

		_initCraftingMiniGameDataCoroutineHandle = null;
	}

	/// <summary>
	/// Game data table: bundled GameDataTextAsset, remote URL from _gameDataLiveUrl, outcome in
	/// GameDataSettingsStatus.
	/// </summary>
	private IEnumerator<float> InitializeGameData_Coroutine()
	{
		var log = string.Empty;
		GameDataInstance = BaseSettings<GameData>.InitializeViaLocalFile(GameDataTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_gameDataLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_gameDataLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, GameDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				GameDataInstance = BaseSettings<GameData>.InitializeViaRemoteFile(www);
			}
		}

		// A null GameDataInstance after either parse ends the loader here, leaving
		// GameDataSettingsStatus at Uninitialized.
		if(GameDataInstance == null)
		{
			log = "Error parsing GAME settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			GameDataSettingsStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized GAME remotely", name);
		}
		else
		{
			GameDataSettingsStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("GAME: {0}", log);
		}

		_initGameDataCoroutineHandle = null;
	}

	/// <summary>
	/// Rank-up table: parses RankUpTextAsset first, then optionally the download from
	/// _rankUpLiveUrl, and records RankUpDataSettingsStatus.
	/// </summary>
	private IEnumerator<float> InitializeRankUpData_Coroutine()
	{
		var log = string.Empty;
		RankUpDataInstance = BaseSettings<RankUpData>.InitializeViaLocalFile(RankUpTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_rankUpLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_rankUpLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, RankUpTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				RankUpDataInstance = BaseSettings<RankUpData>.InitializeViaRemoteFile(www);
			}
		}

		if(RankUpDataInstance == null)
		{
			log = "Error parsing RANK UP settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			RankUpDataSettingsStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized RANK UP remotely", name);
		}
		else
		{
			// Error here still leaves RankUpDataInstance holding the bundled table, because the
			// remote replacement only happens when the log is empty.
			RankUpDataSettingsStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("RANK UP: {0}", log);
		}

		_initRankUpDataCoroutineHandle = null;
	}

	/// <summary>
	/// Smelter level-up table: SmelterLevelUpDataTextAsset locally, _smelterLevelUpDataLiveUrl
	/// remotely, and SmelterLevelUpDataStatus for the outcome.
	/// </summary>
	private IEnumerator<float> InitializeSmelterLevelUpData_Coroutine()
	{
		var log = string.Empty;
		SmelterLevelUpDataInstance = BaseSettings<SmelterLevelUpData>.InitializeViaLocalFile(SmelterLevelUpDataTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_smelterLevelUpDataLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_smelterLevelUpDataLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, SmelterLevelUpDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				SmelterLevelUpDataInstance = BaseSettings<SmelterLevelUpData>.InitializeViaRemoteFile(www);
			}
		}

		if(SmelterLevelUpDataInstance == null)
		{
			log = "Error parsing SMELTER settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			SmelterLevelUpDataStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized SMELTER remotely", name);
		}
		else
		{
			SmelterLevelUpDataStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("SMELTER: {0}", log);
		}

		_initSmelterLevelUpDataCoroutineHandle = null;
	}

	/// <summary>
	/// Bladesmith level-up table: BladesmithLevelUpDataTextAsset locally,
	/// _bladesmithLevelupDataLiveUrl remotely, and BladesmithLevelUpDataStatus for the outcome.
	/// </summary>
	private IEnumerator<float> InitializeBladesmithLevelUpData_Coroutine()
	{
		var log = string.Empty;
		BladesmithLevelUpDataInstance = BaseSettings<BladesmithLevelUpData>.InitializeViaLocalFile(BladesmithLevelUpDataTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_bladesmithLevelupDataLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_bladesmithLevelupDataLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, BladesmithLevelUpDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				BladesmithLevelUpDataInstance = BaseSettings<BladesmithLevelUpData>.InitializeViaRemoteFile(www);
			}
		}

		if(BladesmithLevelUpDataInstance == null)
		{
			log = "Error parsing BLADESMITH settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			BladesmithLevelUpDataStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized BLADESMITH remotely", name);
		}
		else
		{
			BladesmithLevelUpDataStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("BLADESMITH: {0}", log);
		}

		_initBladesmithLevelupDataCoroutineHandle = null;
	}

	/// <summary>
	/// Storage level-up table: StorageLevelUpDataTextAsset locally, _storageLevelUpLiveUrl
	/// remotely, and StorageLevelUpDataStatus for the outcome.
	/// </summary>
	private IEnumerator<float> InitializeStorageLevelUpData_Coroutine()
	{
		var log = string.Empty;
		StorageLevelUpDataInstance = BaseSettings<StorageLevelUpData>.InitializeViaLocalFile(StorageLevelUpDataTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_storageLevelUpLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_storageLevelUpLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, StorageLevelUpDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				StorageLevelUpDataInstance = BaseSettings<StorageLevelUpData>.InitializeViaRemoteFile(www);
			}
		}

		if(StorageLevelUpDataInstance == null)
		{
			log = "Error parsing STORAGE settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			StorageLevelUpDataStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized STORAGE remotely", name);
		}
		else
		{
			StorageLevelUpDataStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("STORAGE: {0}", log);
		}

		_initStorageLevelUpDataCoroutineHandle = null;
	}

	/// <summary>
	/// Quality-versus-cost table, read from QualityVsCostMultiplierTextAsset and
	/// _qualityVsCostLiveUrl into QualityVsCostDataInstance, with QualityVsCostDataStatus as its
	/// outcome.
	/// </summary>
	private IEnumerator<float> InitializeQualityCostMultipliersData_Coroutine()
	{
		var log = string.Empty;
		QualityVsCostDataInstance = BaseSettings<QualityVsCostData>.InitializeViaLocalFile(QualityVsCostMultiplierTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_qualityVsCostLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_qualityVsCostLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, QualityVsCostMultiplierTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				QualityVsCostDataInstance = BaseSettings<QualityVsCostData>.InitializeViaRemoteFile(www);
			}
		}

		if(QualityVsCostDataInstance == null)
		{
			log = "Error parsing QUALITY VS COST settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			QualityVsCostDataStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized QUALITY VS COST remotely", name);
		}
		else
		{
			QualityVsCostDataStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("QUALITY VS COST: {0}", log);
		}

		_initQualityVsCostDataCoroutineHandle = null;
	}

	/// <summary>
	/// Smelt-time table: SmeltTimeDataTextAsset locally, _smeltTimeDataLiveUrl remotely, and
	/// SmeltTimeDataSettingsStatus for the outcome.
	/// </summary>
	private IEnumerator<float> InitializeSmeltTimeData_Coroutine()
	{
		var log = string.Empty;
		SmeltTimeDataInstance = BaseSettings<SmeltTimeData>.InitializeViaLocalFile(SmeltTimeDataTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_smeltTimeDataLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_smeltTimeDataLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, SmeltTimeDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				SmeltTimeDataInstance = BaseSettings<SmeltTimeData>.InitializeViaRemoteFile(www);
			}
		}

		if(SmeltTimeDataInstance == null)
		{
			log = "Error parsing SMSMELT TIMEELTER settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			SmeltTimeDataSettingsStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized SMELT TIME remotely", name);
		}
		else
		{
			SmeltTimeDataSettingsStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("SMELT TIME: {0}", log);
		}

		_initSmeltTimeDataCoroutineHandle = null;
	}

	/// <summary>
	/// Ore smelting odds table: OreSmeltingOddsDataTextAsset locally, _oreSmeltingOddsLiveUrl
	/// remotely, and OreSmeltingOddsDataStatus for the outcome.
	/// </summary>
	private IEnumerator<float> InitializeOreSmeltingOddsData_Coroutine()
	{
		var log = string.Empty;
		OreSmeltingOddsDataInstance = BaseSettings<OreSmeltingOddsData>.InitializeViaLocalFile(OreSmeltingOddsDataTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_oreSmeltingOddsLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_oreSmeltingOddsLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, OreSmeltingOddsDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				OreSmeltingOddsDataInstance = BaseSettings<OreSmeltingOddsData>.InitializeViaRemoteFile(www);
			}
		}

		if(OreSmeltingOddsDataInstance == null)
		{
			log = "Error parsing SMORE SMELTING ODDS settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			OreSmeltingOddsDataStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized ORE SMELTING ODDS remotely", name);
		}
		else
		{
			OreSmeltingOddsDataStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("ORE SMELTING ODDS: {0}", log);
		}

		_initOreSmeltingOddsDataCoroutineHandle = null;
	}

	/// <summary>
	/// Ore shop table: OreShopDataTextAsset locally, _oreShopDataLiveUrl remotely, and
	/// OreShopDataStatus for the outcome.
	/// </summary>
	private IEnumerator<float> InitializeOreShopData_Coroutine()
	{
		var log = string.Empty;
		OreShopDataInstance = BaseSettings<OreShopData>.InitializeViaLocalFile(OreShopDataTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_oreShopDataLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_oreShopDataLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, OreShopDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				OreShopDataInstance = BaseSettings<OreShopData>.InitializeViaRemoteFile(www);
			}
		}

		if(OreShopDataInstance == null)
		{
			log = "Error parsing ORE SHOP settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			OreShopDataStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized ORE SHOP remotely", name);
		}
		else
		{
			OreShopDataStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("ORE SHOP: {0}", log);
		}

		_initOreShopDataCoroutineHandle = null;
	}

	/// <summary>
	/// Ingot shop table: IngotShopDataTextAsset locally, _ingotShopDataLiveUrl remotely, and
	/// IngotShopDataStatus for the outcome.
	/// </summary>
	private IEnumerator<float> InitializeIngotShopData_Coroutine()
	{
		var log = string.Empty;
		IngotShopDataInstance = BaseSettings<IngotShopData>.InitializeViaLocalFile(IngotShopDataTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_ingotShopDataLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_ingotShopDataLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, IngotShopDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				IngotShopDataInstance = BaseSettings<IngotShopData>.InitializeViaRemoteFile(www);
			}
		}

		if(IngotShopDataInstance == null)
		{
			log = "Error parsing INGOT SHOP settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			IngotShopDataStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized INGOT SHOP remotely", name);
		}
		else
		{
			IngotShopDataStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("INGOT SHOP: {0}", log);
		}

		_initIngotShopDataCoroutineHandle = null;
	}

	/// <summary>
	/// Building shop table: BuildingShopDataTextAsset locally, _buildingShopDataLiveUrl remotely,
	/// and BuildingShopDataStatus for the outcome.
	/// </summary>
	private IEnumerator<float> InitializeBuildingShopData_Coroutine()
	{
		var log = string.Empty;
		BuildingShopDataInstance = BaseSettings<BuildingShopData>.InitializeViaLocalFile(BuildingShopDataTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_buildingShopDataLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_buildingShopDataLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, BuildingShopDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				BuildingShopDataInstance = BaseSettings<BuildingShopData>.InitializeViaRemoteFile(www);
			}
		}

		if(BuildingShopDataInstance == null)
		{
			log = "Error parsing BUILDING SHOP settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			BuildingShopDataStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized BUILDING SHOP remotely", name);
		}
		else
		{
			BuildingShopDataStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("BUILDING SHOP: {0}", log);
		}

		_initBuildingShopDataCoroutineHandle = null;
	}

	/// <summary>
	/// IAP table: IAPTextAsset locally, _iapLiveURL remotely, and IAPDataSettingsStatus for the
	/// outcome.
	/// </summary>
	private IEnumerator<float> InitializeIAPData_Coroutine()
	{
		var log = string.Empty;
		IAPDataInstance = BaseSettings<IAPData>.InitializeViaLocalFile(IAPTextAsset.text);

		if(UseRemoteData)
		{
			// In remote mode, the IAP table is not final until PlayFab login and this URL both
			// arrive. Until then IAPDataInstance holds the bundled table.
			while(string.IsNullOrEmpty(_iapLiveURL))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_iapLiveURL);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, IAPTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				IAPDataInstance = BaseSettings<IAPData>.InitializeViaRemoteFile(www);
			}
		}

		if(IAPDataInstance == null)
		{
			log = "Error parsing IAP settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			IAPDataSettingsStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized IAPs remotely", name);
		}
		else
		{
			IAPDataSettingsStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("IAPs: {0}", log);
		}

		_initIAPDataCoroutineHandle = null;
	}

	/// <summary>
	/// FTUE table: FTUETextAsset locally, _ftueDataLiveUrl remotely, and FTUEDataStatus for the
	/// outcome.
	/// </summary>
	private IEnumerator<float> InitializeFTUEData_Coroutine()
	{
		var log = string.Empty;
		FTUEDataInstance = BaseSettings<FTUEData>.InitializeViaLocalFile(FTUETextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_ftueDataLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_ftueDataLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, FTUETextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				FTUEDataInstance = BaseSettings<FTUEData>.InitializeViaRemoteFile(www);
			}
		}

		if(FTUEDataInstance == null)
		{
			log = "Error parsing FTUE settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			FTUEDataStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized FTUE remotely", name);
		}
		else
		{
			FTUEDataStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("FTUE: {0}", log);
		}

		_initFTUEDataCoroutineHandle = null;
	}

	/// <summary>
	/// Smelter order-board table: SmelterOrderboardDataTextAsset locally, _smelterOrderboardLiveUrl
	/// remotely, and SmelterOrderboardDataStatus for the outcome.
	/// </summary>
	private IEnumerator<float> InitializeSmelterOrderboardData_Coroutine()
	{
		var log = string.Empty;
		SmelterOrderboardDataInstance = BaseSettings<SmelterOrderboardData>.InitializeViaLocalFile(SmelterOrderboardDataTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_smelterOrderboardLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_smelterOrderboardLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, SmelterOrderboardDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				SmelterOrderboardDataInstance = BaseSettings<SmelterOrderboardData>.InitializeViaRemoteFile(www);
			}
		}

		if(SmelterOrderboardDataInstance == null)
		{
			log = "Error parsing SMELTER ORDERBOARD settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			SmelterOrderboardDataStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized SMELTER ORDERBOARD remotely", name);
		}
		else
		{
			SmelterOrderboardDataStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("SMELTER ORDERBOARD: {0}", log);
		}

		_initSmelterOrderboardDataCoroutineHandle = null;
	}

	/// <summary>
	/// Building order-board table: BuildingOrderboardDataTextAsset locally,
	/// _buildingOrderboardLiveUrl remotely, with the parsed table in
	/// BuildingsOrderboardDataInstance and the outcome in BuildingOrderboardDataStatus.
	/// </summary>
	private IEnumerator<float> InitializeBuildingOrderboardData_Coroutine()
	{
		var log = string.Empty;
		BuildingsOrderboardDataInstance = BaseSettings<BuildingsOrderboardData>.InitializeViaLocalFile(BuildingOrderboardDataTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_buildingOrderboardLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_buildingOrderboardLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, BuildingOrderboardDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				BuildingsOrderboardDataInstance = BaseSettings<BuildingsOrderboardData>.InitializeViaRemoteFile(www);
			}
		}

		if(BuildingsOrderboardDataInstance == null)
		{
			log = "Error parsing BUILDING ORDERBOARD settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			BuildingOrderboardDataStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized BUILDING ORDERBOARD remotely", name);
		}
		else
		{
			BuildingOrderboardDataStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("BUILDING ORDERBOARD: {0}", log);
		}

		_initBuildingOrderboardDataCoroutineHandle = null;
	}

    /// <summary>
    /// First bladesmith order-board table, stored in BladesmithOrderboardDataInstance1 from
    /// BladesmithOrderboard1DataTextAsset and _bladesmithOrderboard1LiveUrl, with the outcome in
    /// Bladesmith1OrderboardDataStatus.
    /// </summary>
    private IEnumerator<float> InitializeBladesmith1OrderboardData_Coroutine()
    {
        var log = string.Empty;
        BladesmithOrderboardDataInstance1 = BaseSettings<BladesmithOrderboardData>.InitializeViaLocalFile(BladesmithOrderboard1DataTextAsset.text);

        if (UseRemoteData)
        {
            while (string.IsNullOrEmpty(_bladesmithOrderboard1LiveUrl))
            {
                yield return Timing.WaitForSeconds(0.25f);
            }
            var www = new WWW(_bladesmithOrderboard1LiveUrl);
            yield return Timing.WaitUntilDone(www);
            log = LogDownloadErrors(www, BladesmithOrderboard1DataTextAsset.name);

            if (string.IsNullOrEmpty(log))
            {
                BladesmithOrderboardDataInstance1 = BaseSettings<BladesmithOrderboardData>.InitializeViaRemoteFile(www);
            }
        }

        if (BladesmithOrderboardDataInstance1 == null)
        {
            log = "Error parsing BLADESMITH ORDERBOARD settings";
            yield break;
        }

        if (string.IsNullOrEmpty(log))
        {
            Bladesmith1OrderboardDataStatus = InitStatus.Success;
            FSG.Log.FSGDebug.LogFormat("{0} initialized BLADESMITH ORDERBOARD remotely", name);
        }
        else
        {
            Bladesmith1OrderboardDataStatus = InitStatus.Error;
            FSG.Log.FSGDebug.LogErrorFormat("BLADESMITH ORDERBOARD: {0}", log);
        }

        _initBladesmithOrderboardData1CoroutineHandle = null;
    }

    /// <summary>
    /// Second bladesmith order-board table. It uses the same data type as the first but reads
    /// BladesmithOrderboard2DataTextAsset and _bladesmithOrderboard2LiveUrl and writes only the
    /// second instance and Bladesmith2OrderboardDataStatus.
    /// </summary>
    private IEnumerator<float> InitializeBladesmith2OrderboardData_Coroutine()
    {
        var log = string.Empty;
        BladesmithOrderboardDataInstance2 = BaseSettings<BladesmithOrderboardData>.InitializeViaLocalFile(BladesmithOrderboard2DataTextAsset.text);

        if (UseRemoteData)
        {
            while (string.IsNullOrEmpty(_bladesmithOrderboard2LiveUrl))
            {
                yield return Timing.WaitForSeconds(0.25f);
            }
            var www = new WWW(_bladesmithOrderboard2LiveUrl);
            yield return Timing.WaitUntilDone(www);
            log = LogDownloadErrors(www, BladesmithOrderboard2DataTextAsset.name);

            if (string.IsNullOrEmpty(log))
            {
                BladesmithOrderboardDataInstance2 = BaseSettings<BladesmithOrderboardData>.InitializeViaRemoteFile(www);
            }
        }

        if (BladesmithOrderboardDataInstance2 == null)
        {
            log = "Error parsing BLADESMITH 2 ORDERBOARD settings";
            yield break;
        }

        if (string.IsNullOrEmpty(log))
        {
            Bladesmith2OrderboardDataStatus = InitStatus.Success;
            FSG.Log.FSGDebug.LogFormat("{0} initialized BLADESMITH 2 ORDERBOARD remotely", name);
        }
        else
        {
            Bladesmith2OrderboardDataStatus = InitStatus.Error;
            // This error line carries the same prefix as the first bladesmith order-board loader.
            // The download error text inside the log names the asset, which tells the two apart.
            FSG.Log.FSGDebug.LogErrorFormat("BLADESMITH ORDERBOARD: {0}", log);
        }

        _initBladesmithOrderboardData2CoroutineHandle = null;
    }

    /// <summary>
    /// Dialogue table: DialoguesDataTextAsset locally, _dialogueLiveUrl remotely, and
    /// DialogueDataSettingsStatus for the outcome.
    /// </summary>
    private IEnumerator<float> InitializeDialogueData_Coroutine()
	{
		var log = string.Empty;
		DialogueDataInstance = BaseSettings<DialogueData>.InitializeViaLocalFile(DialoguesDataTextAsset.text);

		if(UseRemoteData)
		{
			while(string.IsNullOrEmpty(_dialogueLiveUrl))
			{
				yield return Timing.WaitForSeconds(0.25f);
			}
			var www = new WWW(_dialogueLiveUrl);
			yield return Timing.WaitUntilDone(www);
			log = LogDownloadErrors(www, DialoguesDataTextAsset.name);

			if(string.IsNullOrEmpty(log))
			{
				DialogueDataInstance = BaseSettings<DialogueData>.InitializeViaRemoteFile(www);
			}
		}

		if(DialogueDataInstance == null)
		{
			log = "Error parsing DIALOGUE settings";
			yield break;
		}

		if (string.IsNullOrEmpty(log))
		{
			DialogueDataSettingsStatus = InitStatus.Success;
			FSG.Log.FSGDebug.LogFormat("{0} initialized DIALOGUE remotely", name);
		}
		else
		{
			DialogueDataSettingsStatus = InitStatus.Error;
			FSG.Log.FSGDebug.LogErrorFormat("DIALOGUE: {0}", log);
		}

		_initDialogueDataCoroutineHandle = null;
	}

    /// <summary>
    /// Events table: EventsDataTextAsset locally, _eventsLiveUrl remotely, with the outcome in
    /// GameEventsDataStatus.
    /// </summary>
    private IEnumerator<float> InitializeEventsData_Coroutine()
    {
        var log = string.Empty;
        EventsDataInstance = BaseSettings<EventsData>.InitializeViaLocalFile(EventsDataTextAsset.text);

        if (UseRemoteData)
        {
            while (string.IsNullOrEmpty(_eventsLiveUrl))
            {
                yield return Timing.WaitForSeconds(0.25f);
            }
            var www = new WWW(_eventsLiveUrl);
            yield return Timing.WaitUntilDone(www);
            log = LogDownloadErrors(www, EventsDataTextAsset.name);

            if (string.IsNullOrEmpty(log))
            {
                EventsDataInstance = BaseSettings<EventsData>.InitializeViaRemoteFile(www);
            }
        }

        if (EventsDataInstance == null)
        {
            log = "Error parsing Events settings";
            yield break;
        }

        if (string.IsNullOrEmpty(log))
        {
            GameEventsDataStatus = InitStatus.Success;
            FSG.Log.FSGDebug.LogFormat("{0} initialized Events remotely", name);
        }
        else
        {
            GameEventsDataStatus = InitStatus.Error;
            FSG.Log.FSGDebug.LogErrorFormat("Events: {0}", log);
        }

        _initEventsDataCoroutineHandle = null;
    }

    private string LogDownloadErrors(WWW www, string sheetName)
	{
		var downloadError = string.Empty;

		if(!String.IsNullOrEmpty(www.error))
		{
			// The message includes both the sheet name and the error text, and the loader logs it
			// under its own prefix.
			downloadError = string.Format("There was a problem receiving remote {0} settings [{1}]", sheetName, www.error);
		}
		else if(String.IsNullOrEmpty(www.text) || www.bytes == null || www.bytes.Length == 0)
		{
			downloadError = string.Format("Empty remote {0} settings", sheetName);
		}

		return downloadError;
	}

    /// <summary>
    /// Builds the PlayFab content key as app version, a slash, the sheet name and .csv. For
    /// example, if the app version is V and the asset is named Weapons, the key is V/Weapons.csv.
    /// The remote files must therefore be stored under a folder named exactly after the running
    /// build's version.
    /// </summary>
    private GetContentDownloadUrlRequest GetContentURLRequest(string sheetName)
    {
        var key = string.Format("{0}/{1}{2}", Application.version, sheetName, CSV_EXTENSION_SUFFIX);

        return new GetContentDownloadUrlRequest
        {
            Key = key
        };
    }


    #region Playfab

    /// <summary>
    /// Appended by GetContentURLRequest to every content key. The bundled asset names themselves
    /// carry no extension.
    /// </summary>
    private const string CSV_EXTENSION_SUFFIX = ".csv";
    /// <summary>
    /// One download URL per table, written only by GetPlayfabUrlsRoutine's success callbacks and
    /// read by the loaders' polling loops. Each stays null until PlayFab answers, and a null or
    /// empty value keeps the matching loader waiting.
    /// </summary>
    private string _iapLiveURL;
    private string _weaponSettingsLiveUrl;
    private string _gameDataLiveUrl;
    private string _rankUpLiveUrl;
    private string _oreShopDataLiveUrl;
    private string _dialogueLiveUrl;
    private string _ingotShopDataLiveUrl;
    private string _storageLevelUpLiveUrl;
    private string _smeltTimeDataLiveUrl;
    private string _buildingShopDataLiveUrl;
    private string _smelterLevelUpDataLiveUrl;
    private string _oreSmeltingOddsLiveUrl;
    private string _craftingMinigameDataLiveUrl;
    private string _bladesmithLevelupDataLiveUrl;
    private string _qualityVsCostLiveUrl;
    private string _ftueDataLiveUrl;
    private string _smelterOrderboardLiveUrl;
    private string _buildingOrderboardLiveUrl;
    private string _bladesmithOrderboard1LiveUrl;
    private string _bladesmithOrderboard2LiveUrl;
    private string _eventsLiveUrl;

    #endregion
}
