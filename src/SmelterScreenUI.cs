using System;
using System.Collections.Generic;
using System.Linq;
using FSG.Util.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen of Smelter1 or Smelter2, whichever is selected in the grid: its slots, the
/// drag-to-smelt section, the speed-up and collect popup, and the smelter upgrade.
/// </summary>
public class SmelterScreenUI : ScreenUI
{
    #region Public Variables

    [Header("Common")]
    public Button CloseButton;
    public TextMeshProUGUI ScreenTitleText;
    public Button DragItemToSmeltBgCloseButton;
    public DragToSmelt DragToSmeltInstance;

    [Header("Smelter Slots")]
    public SmelterElementUI SmelterElementUIPrefab;
    public GameObject SmelterSlotsParentGo;
    public Button UpgradeSmelterButton;

    [Header("Smelter Upgrade Popup")]
    public GameObject SmelterUpgradePopupBg;
    public Button ClosePopupButton;
    public Button ConfirmUpgradeButton;
    public TextMeshProUGUI UpgradeCostText;
    public TextMeshProUGUI TimeToUpgradeText;
    public TextMeshProUGUI UpgradeContentText;
    public TextMeshProUGUI PurchaseButtonText;

    [Header("Smelter Upgrade In Progress")]
    public GameObject SmelterUpgradeInProgressParentGo;
    public Button SpeedupSmelterUpgradeButton;
    public TextMeshProUGUI SpeedupBuildingTimerText;
    public TextMeshProUGUI SpeedupBuildingUpgradeText;
    public TextMeshProUGUI SpeedupSmelterUpgradeTitleText;
    public TextMeshProUGUI SpeedupSmelterUpgradeContentText;

    [Header("Speedup Smelting Popup")]
    public GameObject SpeedupSmeltingPopupGo;
    public Button SpeedupSmeltingButton;
    public Button CollectIngotsButton;
    public TextMeshProUGUI SpeedupSmeltingText;
    public TextMeshProUGUI SmeltingItemNameText;
    public TextMeshProUGUI RemainingSmeltingTimeText;

    #endregion

    #region Private Variables

    private Building _currentSmelter;
    private PlayerData.BuildingData _currentSmelterData;

    /// <summary>
    /// One element per slot the smelter can have at its highest level. The list only grows.
    /// </summary>
    private readonly List<SmelterElementUI> _smelterElements = new List<SmelterElementUI>();

    /// <summary>
    /// The smelt shown in the speed-up popup, or null when it is closed
    /// </summary>
    private PlayerData.SmelterSlotData _speedupSmelterSlotData;

    /// <summary>
    /// Two-tap confirm state of the upgrade purchase and of the upgrade speed-up
    /// </summary>
    private bool _isShowingExtendedMenu;
    private float _elapsedTimeShowingExtendedMenu;

    /// <summary>
    /// Two-tap confirm state of the smelting speed-up
    /// </summary>
    private bool _isShowingSpeedupSmeltingConfirm;
    private float _elapsedTimeShowingSpeedupSmeltingConfirm;

    #endregion

    #region Properties

    /// <summary>
    /// The slots of the smelter this screen shows
    /// </summary>
    public List<SmelterElementUI> SmelterElements
    {
        get
        {
            return _smelterElements;
        }
    }

    /// <summary>
    /// The smelts of the current smelter; a slot without an entry is empty.
    /// </summary>
    private List<PlayerData.SmelterSlotData> _currentSmelterSlotsData
    {
        get
        {
            var _playerData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance;
            return _currentSmelter == Building.Smelter2 ? _playerData.Smelter2SlotsPlayerData : _playerData.Smelter1SlotsPlayerData;
        }
    }

    /// <summary>
    /// The levels of the current smelter, by level
    /// </summary>
    private Dictionary<int, SmelterLevelUpData.SmelterLevelData> _smelterLevels
    {
        get
        {
            return FSGSingleton<SettingsManager>.Instance.SmelterLevelUpDataInstance.SmelterLevelUpDatas[_currentSmelter];
        }
    }

    /// <summary>
    /// The data of the next level, or of the current level when there is none, as for the
    /// bladesmith.
    /// </summary>
    private SmelterLevelUpData.SmelterLevelData _nextSmelterUpgrade
    {
        get
        {
            return _smelterLevels.ContainsKey(_currentSmelterData.BuildingLevel + 1)
                ? _smelterLevels[_currentSmelterData.BuildingLevel + 1]
                : _smelterLevels[_currentSmelterData.BuildingLevel];
        }
    }

    #endregion

    #region WorkFlow Methods

    private void OnEnable()
    {
        CloseButton.onClick.AddListener(OnCloseButtonClicked);
        ClosePopupButton.onClick.AddListener(OnUpgradeClosePopupClicked);
        UpgradeSmelterButton.onClick.AddListener(OnUpgradeSmelterButtonClicked);
        CollectIngotsButton.onClick.AddListener(OnCollectIngotsButtonClicked);
        ConfirmUpgradeButton.onClick.AddListener(OnConfirmUpgradeButtonClicked);
        SpeedupSmeltingButton.onClick.AddListener(OnSpeedupSmeltingButtonClicked);
        DragItemToSmeltBgCloseButton.onClick.AddListener(OnDragItemToSmeltBgCloseButtonClicked);
        SpeedupSmelterUpgradeButton.onClick.AddListener(OnSpeedupSmelterUpgradeButtonClicked);
    }

    void Update()
    {
        if (!IsShown)
        {
            return;
        }

        if (_speedupSmelterSlotData != null)
        {
            var _remaining = GetRemainingSmeltingSeconds(_speedupSmelterSlotData);
            var _isCompleted = _speedupSmelterSlotData.IsReadyToBeCollected;
            CollectIngotsButton.gameObject.SetActive(_isCompleted);
            SpeedupSmeltingButton.gameObject.SetActive(!_isCompleted);

            // The first speed-up tap shows the gem price; it reverts after 6 seconds without a
            // second tap.
            if (_isShowingSpeedupSmeltingConfirm)
            {
                ExpireConfirm(ref _isShowingSpeedupSmeltingConfirm, ref _elapsedTimeShowingSpeedupSmeltingConfirm);
                SpeedupSmeltingText.text = FSGSingleton<OrderboardManager>.Instance.IsInFTUE ? I2.Loc.LocalizationManager.GetTermTranslation("SpeedupFreeKey") : $"{I2.Loc.LocalizationManager.GetTermTranslation("ConfirmKey")} x{GameConstants.GetGemsForRemainingTimeSeconds(_remaining)}?";
            }
            else
            {
                SpeedupSmeltingText.text = I2.Loc.LocalizationManager.GetTermTranslation("SpeedUpKey");
            }

            RemainingSmeltingTimeText.text = _isCompleted ? I2.Loc.LocalizationManager.GetTermTranslation("CollectKey") : $"{GameConstants.ShortTimeFormat(_remaining)}";
        }

        if (_currentSmelterData.BuildingLevellingStatus == LevellingStatus.Idle && _isShowingExtendedMenu)
        {
            ExpireConfirm(ref _isShowingExtendedMenu, ref _elapsedTimeShowingExtendedMenu);
            PurchaseButtonText.text = I2.Loc.LocalizationManager.GetTermTranslation(_isShowingExtendedMenu ? "ConfirmKey" : "PurchaseKey");
        }
        else if (_currentSmelterData.BuildingLevellingStatus == LevellingStatus.Upgrading)
        {
            double _remaining = GetRemainingUpgradeSeconds();
            var _isCompleted = _remaining <= 0;
            if (!_isCompleted && _isShowingExtendedMenu)
            {
                ExpireConfirm(ref _isShowingExtendedMenu, ref _elapsedTimeShowingExtendedMenu);
                SpeedupBuildingUpgradeText.text = I2.Loc.LocalizationManager.GetTermTranslation("ConfirmKey");
            }
            else
            {
                SpeedupBuildingUpgradeText.text = _isCompleted ? I2.Loc.LocalizationManager.GetTermTranslation("ReadyKey") : FSGSingleton<OrderboardManager>.Instance.IsInFTUE ? I2.Loc.LocalizationManager.GetTermTranslation("SpeedupFreeKey") : string.Format("x{0}", GameConstants.GetGemsForRemainingTimeSeconds(_remaining));
            }

            SpeedupBuildingTimerText.text = _isCompleted ? string.Empty : $"{GameConstants.ShortTimeFormat(_remaining)}";
            // As for the bladesmith, the level is only raised when the player claims the
            // completed upgrade.
            _currentSmelterData.BuildingLevellingStatus = _isCompleted ? LevellingStatus.Completed : LevellingStatus.Upgrading;
        }
        else if (_currentSmelterData.BuildingLevellingStatus == LevellingStatus.Completed)
        {
            SpeedupBuildingTimerText.text = string.Empty;
            SpeedupBuildingUpgradeText.text = I2.Loc.LocalizationManager.GetTermTranslation("ReadyKey");
        }

        // The level shown on completion is BuildingLevel + 1, because the level is raised on claim.
        SpeedupSmelterUpgradeTitleText.text = I2.Loc.LocalizationManager.GetTermTranslation(_currentSmelterData.BuildingLevellingStatus == LevellingStatus.Completed ? GameConstants.UPGRADE_COMPLETE_KEY : GameConstants.SMELTER_UPGRADE_IN_PROGRESS_KEY);
        SpeedupSmelterUpgradeContentText.text = _currentSmelterData.BuildingLevellingStatus == LevellingStatus.Completed ? string.Format(I2.Loc.LocalizationManager.GetTermTranslation(GameConstants.BUILDING_LEVEL_UP_COMPLETE_CONTENT_KEY), I2.Loc.LocalizationManager.GetTermTranslation(GameConstants.SMELTER_BUILDING_KEY), _currentSmelterData.BuildingLevel + 1) : string.Format(I2.Loc.LocalizationManager.GetTermTranslation(GameConstants.SPEED_UP_BUILDING_CONTENT_KEY), I2.Loc.LocalizationManager.GetTermTranslation(GameConstants.SMELTER_BUILDING_KEY));
    }

    private void OnDisable()
    {
        CloseButton.onClick.RemoveListener(OnCloseButtonClicked);
        ClosePopupButton.onClick.RemoveListener(OnUpgradeClosePopupClicked);
        UpgradeSmelterButton.onClick.RemoveListener(OnUpgradeSmelterButtonClicked);
        CollectIngotsButton.onClick.RemoveListener(OnCollectIngotsButtonClicked);
        ConfirmUpgradeButton.onClick.RemoveListener(OnConfirmUpgradeButtonClicked);
        SpeedupSmeltingButton.onClick.RemoveListener(OnSpeedupSmeltingButtonClicked);
        DragItemToSmeltBgCloseButton.onClick.RemoveListener(OnDragItemToSmeltBgCloseButtonClicked);
        SpeedupSmelterUpgradeButton.onClick.RemoveListener(OnSpeedupSmelterUpgradeButtonClicked);
    }

    #endregion

    #region Public Callback(s)

    /// <summary>
    /// Every opening starts with the popups and the drag-to-smelt section closed. Multi-touch is
    /// off while the screen is shown, so only one item can be dragged at a time.
    /// </summary>
    public override void Show(bool state)
    {
        base.Show(state);
        Input.multiTouchEnabled = !state;
        ShowUpgradePopup(false);
        ShowSpeedupSmelting(false, null);
        ShowDragToSmeltSection(false, null);

        if (state)
        {
            RefreshSmelter();
            FSGSingleton<AudioManager>.Instance.StopAmbienceAudio();
            FSGSingleton<AudioManager>.Instance.PlayMusic(AudioManager.SMELTER_MUSIC_PLAYLIST_NAME);
        }
        else
        {
            FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(false, Vector2.zero);
        }
    }

    /// <summary>
    /// Shows the slots of the selected smelter: those beyond the level's tile count are locked.
    /// </summary>
    public void RefreshSmelter()
    {
        // Falls back to Smelter1 when the selection is not an owned smelter.
        var _selectedBuilding = FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding;
        _currentSmelter = (_selectedBuilding == Building.Smelter1 || _selectedBuilding == Building.Smelter2)
                          && FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(_selectedBuilding) != null
                        ? _selectedBuilding
                        : Building.Smelter1;

        FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding = _currentSmelter;
        _currentSmelterData = FSGSingleton<GridManager>.Instance.CurrentlySelectedBuildingData;

        var _tileCount = _smelterLevels[_currentSmelterData.BuildingLevel].TileCount;
        var _slotCount = _smelterLevels.Values.Max(x => x.TileCount);

        while (_smelterElements.Count < _slotCount)
        {
            SmelterElementUI _smelterElement = Instantiate(SmelterElementUIPrefab, SmelterSlotsParentGo.transform);
            _smelterElement.SmelterSlotId = _smelterElements.Count;
            _smelterElements.Add(_smelterElement);
        }

        for (int i = 0; i < _smelterElements.Count; i++)
        {
            _smelterElements[i].gameObject.SetActive(i < _slotCount);
            _smelterElements[i].Init(_currentSmelterSlotsData, i >= _tileCount);
        }

        ScreenTitleText.text = $"{I2.Loc.LocalizationManager.GetTermTranslation(EnumHelpers.Description(_currentSmelter))} Lvl: {_currentSmelterData.BuildingLevel}";

        // At the highest level the next-level data is the current one, so the button hides.
        UpgradeSmelterButton.gameObject.SetActive(_nextSmelterUpgrade.BuildingLevel > _currentSmelterData.BuildingLevel);
        UpgradeSmelterButton.interactable = _currentSmelterData.BuildingLevellingStatus == LevellingStatus.Idle;
        SmelterUpgradeInProgressParentGo.SetActive(_currentSmelterData.BuildingLevellingStatus != LevellingStatus.Idle);

        // Tutorial chain: smelt tin into bronze, collect it, (buy low grade ore in the shop,) smelt
        // the ore, collect it, upgrade the smelter. Each step needs the previous flag.
        var _playerData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
        Transform _tutorialTarget = null;
        if (_playerData.HasSeenWeaponUnlockTutorial && !_playerData.HasSeenSmeltTinTutorial
            || _playerData.HasSeenBuyLowGradeOreTutorial && !_playerData.HasSeenSmeltOreTutorial)
        {
            _tutorialTarget = _smelterElements.Where(x => x.gameObject.activeSelf && x.IsTileAvailable).Select(x => x.transform).FirstOrDefault();
        }
        else if (_playerData.HasSeenSmeltTinTutorial && !_playerData.HasSeenCollectedTinTutorial)
        {
            _tutorialTarget = _smelterElements.Where(x => x.IsBronze).Select(x => x.transform).FirstOrDefault();
        }
        else if (_playerData.HasSeenSmeltOreTutorial && !_playerData.HasSeenCollectedSmeltOreTutorial)
        {
            _tutorialTarget = _smelterElements.Where(x => x.IsLowGradeOre).Select(x => x.transform).FirstOrDefault();
        }
        else if (_playerData.HasSeenCollectedSmeltOreTutorial && !_playerData.HasUpgradedSmelterTutorial)
        {
            _tutorialTarget = _currentSmelterData.BuildingLevellingStatus == LevellingStatus.Idle
                ? (_tileCount < _slotCount ? _smelterElements[_tileCount].transform : UpgradeSmelterButton.transform)
                : SpeedupSmelterUpgradeButton.transform;
        }

        if (_tutorialTarget != null)
        {
            FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(0, 60), _tutorialTarget);
        }
        else
        {
            FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(false, Vector2.zero);
        }
    }

    /// <summary>
    /// Opens the drag-to-smelt section for an empty slot, or closes it (slot may then be null).
    /// </summary>
    public void ShowDragToSmeltSection(bool state, SmelterElementUI smelterElementUI)
    {
        DragItemToSmeltBgCloseButton.gameObject.SetActive(state);
        DragToSmeltInstance.Show(state, state ? smelterElementUI.SmelterSlotId : -1);
    }

    /// <summary>
    /// Opens the popup of a busy slot: speed-up while it smelts, collect once it is ready.
    /// </summary>
    public void ShowSpeedupSmelting(bool state, PlayerData.SmelterSlotData smelterSlotData)
    {
        _speedupSmelterSlotData = state ? smelterSlotData : null;
        _isShowingSpeedupSmeltingConfirm = false;
        _elapsedTimeShowingSpeedupSmeltingConfirm = 0;
        SpeedupSmeltingPopupGo.SetActive(state);
        DragItemToSmeltBgCloseButton.gameObject.SetActive(state);

        if (state)
        {
            // Named after what went in, as on the slot; an ore's ingots show on collect.
            if (smelterSlotData.OriginOre != OreType.None)
            {
                SmeltingItemNameText.text = I2.Loc.LocalizationManager.GetTermTranslation(EnumHelpers.Description(smelterSlotData.OriginOre));
            }
            else if (smelterSlotData.OriginWeapon != null && smelterSlotData.OriginWeapon.CurrentWeaponType != WeaponType.None)
            {
                SmeltingItemNameText.text = I2.Loc.LocalizationManager.GetTermTranslation(smelterSlotData.OriginWeapon.WeaponId);
            }
            else
            {
                SmeltingItemNameText.text = I2.Loc.LocalizationManager.GetTermTranslation(EnumHelpers.Description(smelterSlotData.DominantIngot));
            }

            if (IsCollectTutorialFor(smelterSlotData))
            {
                FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(150, 25), smelterSlotData.IsReadyToBeCollected ? CollectIngotsButton.transform : SpeedupSmeltingButton.transform, Vector3.zero);
            }
        }
    }

    /// <summary>
    /// Opens the upgrade popup with the next level's cost, time and gain. While an upgrade runs or
    /// waits to be claimed the in-progress panel is used instead, so the popup stays closed.
    /// </summary>
    public void ShowUpgradePopup(bool state)
    {
        if (state && _currentSmelterData.BuildingLevellingStatus != LevellingStatus.Idle)
        {
            return;
        }

        SmelterUpgradePopupBg.SetActive(state);
        ClosePopupButton.gameObject.SetActive(state);
        CloseButton.gameObject.SetActive(!state);

        if (state)
        {
            var _currentData = _smelterLevels[_currentSmelterData.BuildingLevel];
            if (_nextSmelterUpgrade.BuildingLevel > _currentData.BuildingLevel)
            {
                UpgradeCostText.text = _nextSmelterUpgrade.CostToUpgrade.ToString();
                TimeToUpgradeText.text = $"{GameConstants.ShortTimeFormat(_nextSmelterUpgrade.SecondsToUpgrade)}";

                if (_nextSmelterUpgrade.MinPlayerRankToUnlockUpgrade > FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank)
                {
                    ConfirmUpgradeButton.interactable = false;
                    UpgradeContentText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation(GameConstants.BUILDING_LEVEL_UP_NOT_HIGH_RANK_ENOUGH_CONTENT_KEY), I2.Loc.LocalizationManager.GetTermTranslation(EnumHelpers.Description(_nextSmelterUpgrade.MinPlayerRankToUnlockUpgrade)), I2.Loc.LocalizationManager.GetTermTranslation(GameConstants.SMELTER_BUILDING_KEY));
                }
                else
                {
                    if (_nextSmelterUpgrade.TileCount > _currentData.TileCount)
                    {
                        UpgradeContentText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation(GameConstants.BUILDING_LEVEL_UP_UNLOCK_SLOT_CONTENT_KEY), _nextSmelterUpgrade.BuildingLevel, _nextSmelterUpgrade.TileCount - _currentData.TileCount);
                    }
                    else if (_nextSmelterUpgrade.TimeMultiplier < _currentData.TimeMultiplier)
                    {
                        // The multipliers are fractions, so 1.0 to 0.9 reads as 10 (percent).
                        var _multiplierDifference = (_currentData.TimeMultiplier - _nextSmelterUpgrade.TimeMultiplier) * 100;
                        UpgradeContentText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation(GameConstants.BUILDING_LEVEL_UP_FASTER_SMELTING_CONTENT_KEY), _nextSmelterUpgrade.BuildingLevel, _multiplierDifference);
                    }
                    else
                    {
                        UpgradeContentText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation(GameConstants.INVALID_BUILDING_UPGRADE_DATA_KEY), I2.Loc.LocalizationManager.GetTermTranslation(GameConstants.SMELTER_BUILDING_KEY));
                        FSG.Log.FSGDebug.LogWarningFormat("No more slots or less time - so what are we upgrading {0} to level {1}?", _currentSmelter, _nextSmelterUpgrade.BuildingLevel);
                    }
                    ConfirmUpgradeButton.interactable = true;
                }
            }
            else
            {
                ConfirmUpgradeButton.interactable = false;
                Debug.LogErrorFormat("Attempting to upgrade {0} level {1} but there is no data for next level.", _currentSmelter, _currentSmelterData.BuildingLevel);
            }
        }
        else
        {
            _isShowingExtendedMenu = false;
            _elapsedTimeShowingExtendedMenu = 0;
            PurchaseButtonText.text = I2.Loc.LocalizationManager.GetTermTranslation("PurchaseKey");
        }
    }

    /// <summary>
    /// Stores a smelt that the drag-to-smelt section started in its slot
    /// </summary>
    internal void StartSmelting(PlayerData.SmelterSlotData smelterSlotData)
    {
        _currentSmelterSlotsData.Add(smelterSlotData);

        var _playerData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
        if (!_playerData.HasSeenSmeltTinTutorial && smelterSlotData.DominantIngot == IngotType.BronzeIngot && smelterSlotData.OriginWeapon == null)
        {
            _playerData.HasSeenSmeltTinTutorial = true;
            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent(AnalyticsConstants.HAS_SEEN_SMELT_TIN_TUTORIAL);
        }
        if (!_playerData.HasSeenSmeltOreTutorial && smelterSlotData.OriginOre == OreType.LowGrade)
        {
            _playerData.HasSeenSmeltOreTutorial = true;
            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent(AnalyticsConstants.HAS_SEEN_SMELT_ORE_TUTORIAL);
        }

        ShowDragToSmeltSection(false, null);
        RefreshSmelter();
        FSGSingleton<GridManager>.Instance.RefreshWorldData();
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.SmelterStart);
    }

    #endregion

    #region Utility Methods

    /// <summary>
    /// Seconds left of a smelt, never below 0. A start time of 0 (a paid speed-up) gives 0.
    /// </summary>
    private double GetRemainingSmeltingSeconds(PlayerData.SmelterSlotData smelterSlotData)
    {
        var _elapsed = TimeSpan.FromTicks(DateTime.UtcNow.Ticks - smelterSlotData.SmeltStartTimeMs).TotalSeconds;
        double _remaining = smelterSlotData.TotalSmeltTimeMs - _elapsed;
        return _remaining < 0 ? 0 : _remaining;
    }

    /// <summary>
    /// Seconds left of the smelter upgrade; below 0 once it is done.
    /// </summary>
    private double GetRemainingUpgradeSeconds()
    {
        var _elapsed = TimeSpan.FromTicks(DateTime.UtcNow.Ticks - _currentSmelterData.LevellingStartTimeMs).TotalSeconds;
        return _nextSmelterUpgrade.SecondsToUpgrade - _elapsed;
    }

    /// <summary>
    /// A tap on a two-tap confirm: the first tap only arms it, the second disarms it and is the
    /// one that counts (true).
    /// </summary>
    private bool IsConfirmingTap(ref bool isArmed, ref float elapsedTimeArmed)
    {
        if (!isArmed)
        {
            isArmed = true;
            elapsedTimeArmed = 0;
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
            return false;
        }

        isArmed = false;
        return true;
    }

    /// <summary>
    /// An armed confirm disarms after TIME_TO_SHOW_EXTENDED_MENU seconds without a second tap.
    /// </summary>
    private void ExpireConfirm(ref bool isArmed, ref float elapsedTimeArmed)
    {
        elapsedTimeArmed += Time.deltaTime;
        if (elapsedTimeArmed >= GameConstants.TIME_TO_SHOW_EXTENDED_MENU)
        {
            isArmed = false;
        }
    }

    /// <summary>
    /// Whether the tutorial is at the step of collecting this smelt
    /// </summary>
    private bool IsCollectTutorialFor(PlayerData.SmelterSlotData smelterSlotData)
    {
        var _playerData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
        return _playerData.HasSeenSmeltTinTutorial && !_playerData.HasSeenCollectedTinTutorial && smelterSlotData.DominantIngot == IngotType.BronzeIngot
               || _playerData.HasSeenSmeltOreTutorial && !_playerData.HasSeenCollectedSmeltOreTutorial && smelterSlotData.OriginOre == OreType.LowGrade;
    }

    #endregion

    #region Event Methods

    private void OnCloseButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
        FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding = Building.None;
        FSGSingleton<AudioManager>.Instance.PlayMusic(AudioManager.MAIN_GAME_MUSIC_PLAYLIST_NAME);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
        FSGSingleton<AudioManager>.Instance.PlayAmbienceAudio();
    }

    /// <summary>
    /// The background behind the drag-to-smelt section and the speed-up popup closes either.
    /// </summary>
    private void OnDragItemToSmeltBgCloseButtonClicked()
    {
        ShowDragToSmeltSection(false, null);
        ShowSpeedupSmelting(false, null);
        RefreshSmelter();
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
    }

    /// <summary>
    /// The first tap only arms the confirm. The second spends the gems, none during the first-time
    /// tutorial; a start time of 0 makes the smelt ready.
    /// </summary>
    private void OnSpeedupSmeltingButtonClicked()
    {
        if (IsConfirmingTap(ref _isShowingSpeedupSmeltingConfirm, ref _elapsedTimeShowingSpeedupSmeltingConfirm))
        {
            var _gems = FSGSingleton<OrderboardManager>.Instance.IsInFTUE ? 0 : GameConstants.GetGemsForRemainingTimeSeconds(GetRemainingSmeltingSeconds(_speedupSmelterSlotData));
            FSGSingleton<PlayerDataManager>.Instance.UseCurrency(Currency.Gem, _gems, OnSuccessSpeedupSmelting, OnFailSpeedupSmelting);
        }
    }

    private void OnSuccessSpeedupSmelting()
    {
        _speedupSmelterSlotData.SmeltStartTimeMs = 0;

        if (IsCollectTutorialFor(_speedupSmelterSlotData))
        {
            FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(150, 25), CollectIngotsButton.transform, Vector3.zero);
        }
    }

    private void OnFailSpeedupSmelting()
    {
        FSGSingleton<UIManager>.Instance.NotEnoughCurrencyPopupInstance.Show(true, Currency.Gem);
    }

    /// <summary>
    /// The ingots go to storage and the slot empties. With no room in storage the smelt stays in
    /// its slot.
    /// </summary>
    private void OnCollectIngotsButtonClicked()
    {
        var _smelterSlotData = _speedupSmelterSlotData;
        if (_smelterSlotData == null || !_smelterSlotData.IsReadyToBeCollected)
        {
            return;
        }

        var _ingotsData = new PlayerData.InventoryData
        {
            Quantity = _smelterSlotData.Quantity,
            IngotQuality = _smelterSlotData.Quality,
            DominantIngotType = _smelterSlotData.DominantIngot,
            Minor1IngotType = _smelterSlotData.Minor1Ingot,
            Minor2IngotType = _smelterSlotData.Minor2Ingot
        };

        FSGSingleton<PlayerDataManager>.Instance.AddInventoryItem(_ingotsData, () =>
        {
            _currentSmelterSlotsData.Remove(_smelterSlotData);

            if (_smelterSlotData.OriginOre != OreType.None)
            {
                FSGSingleton<OrderboardManager>.Instance.AddSmeltOreEvent(_smelterSlotData.OriginOre);
            }
            FSGSingleton<OrderboardManager>.Instance.AddCraftedIngotEvent(_smelterSlotData.DominantIngot, _smelterSlotData.Quantity, _smelterSlotData.Quality);

            var _playerData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
            if (_playerData.HasSeenSmeltTinTutorial && !_playerData.HasSeenCollectedTinTutorial && _smelterSlotData.DominantIngot == IngotType.BronzeIngot)
            {
                _playerData.HasSeenCollectedTinTutorial = true;
                FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent(AnalyticsConstants.HAS_SEEN_SMELTER_COLLECTED_TIN_TUTORIAL);
            }
            if (_playerData.HasSeenSmeltOreTutorial && !_playerData.HasSeenCollectedSmeltOreTutorial && _smelterSlotData.OriginOre == OreType.LowGrade)
            {
                _playerData.HasSeenCollectedSmeltOreTutorial = true;
                FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent(AnalyticsConstants.HAS_SEEN_COLLECTED_SMELT_ORE_TUTORIAL);
            }

            ShowSpeedupSmelting(false, null);
            RefreshSmelter();
            FSGSingleton<GridManager>.Instance.RefreshWorldData();
        }, () =>
        {
            FSGSingleton<UIManager>.Instance.NotEnoughStoragePopupInstance.Show(true);
        });

        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
    }

    private void OnUpgradeSmelterButtonClicked()
    {
        ShowUpgradePopup(true);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
    }

    private void OnUpgradeClosePopupClicked()
    {
        ShowUpgradePopup(false);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
    }

    /// <summary>
    /// The first tap only arms the confirm. The second spends the coins.
    /// </summary>
    private void OnConfirmUpgradeButtonClicked()
    {
        if (IsConfirmingTap(ref _isShowingExtendedMenu, ref _elapsedTimeShowingExtendedMenu))
        {
            FSGSingleton<PlayerDataManager>.Instance.UseCurrency(Currency.Coin, _nextSmelterUpgrade.CostToUpgrade, OnSuccessUpgradingSmelter, OnFailUpgradingSmelter);
        }
    }

    private void OnSuccessUpgradingSmelter()
    {
        // Ticks, as Update reads them.
        _currentSmelterData.LevellingStartTimeMs = DateTime.UtcNow.Ticks;
        _currentSmelterData.BuildingLevellingStatus = LevellingStatus.Upgrading;
        ShowUpgradePopup(false);
        RefreshSmelter();
        FSGSingleton<GridManager>.Instance.RefreshWorldData();
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.BuildingsUpgradeStarted);
    }

    private void OnFailUpgradingSmelter()
    {
        FSGSingleton<UIManager>.Instance.NotEnoughCurrencyPopupInstance.Show(true, Currency.Coin);
    }

    /// <summary>
    /// While upgrading: a two-tap gem speed-up (free during the first-time tutorial). Once
    /// completed: a tap claims the level, which unlocks the level's slots.
    /// </summary>
    private void OnSpeedupSmelterUpgradeButtonClicked()
    {
        if (_currentSmelterData.BuildingLevellingStatus == LevellingStatus.Upgrading)
        {
            if (IsConfirmingTap(ref _isShowingExtendedMenu, ref _elapsedTimeShowingExtendedMenu))
            {
                var _gems = FSGSingleton<OrderboardManager>.Instance.IsInFTUE ? 0 : GameConstants.GetGemsForRemainingTimeSeconds(GetRemainingUpgradeSeconds());
                FSGSingleton<PlayerDataManager>.Instance.UseCurrency(Currency.Gem, _gems, OnSuccessSpeedUpSmelterUpgrade, OnFailedSpeedUpSmelterUpgrade);
            }
        }
        else if (_currentSmelterData.BuildingLevellingStatus == LevellingStatus.Completed)
        {
            _currentSmelterData.BuildingLevellingStatus = LevellingStatus.Idle;
            _currentSmelterData.BuildingLevel = _nextSmelterUpgrade.BuildingLevel;
            FSGSingleton<OrderboardManager>.Instance.AddUpgradedBuildingEvent(_currentSmelterData.CurrentBuilding, _currentSmelterData.BuildingLevel);

            var _playerData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
            if (!_playerData.HasUpgradedSmelterTutorial)
            {
                _playerData.HasUpgradedSmelterTutorial = true;
                FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent(AnalyticsConstants.HAS_SEEN_UPGRADE_SMELTER_TUTORIAL);
            }

            RefreshSmelter();
            FSGSingleton<GridManager>.Instance.RefreshWorldData();
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.BuildingsUpgradeFinished);
        }
    }

    private void OnSuccessSpeedUpSmelterUpgrade()
    {
        // Only the status changes; the level waits for the claim tap.
        _currentSmelterData.BuildingLevellingStatus = LevellingStatus.Completed;
    }

    private void OnFailedSpeedUpSmelterUpgrade()
    {
        FSGSingleton<UIManager>.Instance.NotEnoughCurrencyPopupInstance.Show(true, Currency.Gem);
    }

    #endregion
}
