/*
 * Runs the bladesmith screen. It picks which owned bladesmith building to show and fills two
 * ingredient slots with ingots dragged from the inventory. It also starts a craft, counts down the
 * running craft, collects finished or broken weapons, and handles the coin upgrade of the building
 * and gem speedups. RefreshBladesmith sets the shared state (_currentBladesmith,
 * _currentBladesmithData, _currentWeaponBeingCrafted) and chooses the panel to show, and Update
 * reads that state every frame to redraw timers and labels. Drops go through AllowCraftingWith,
 * which records per-stack ingot counts in two dictionaries that the count, quality and
 * start-crafting methods all read. Every purchase needs two taps, tracked by
 * _isShowingExtendedMenu.
 */
using TMPro;
using UnityEngine;
using System.Linq;
using FSG.Log;
using FSG.Util.Helpers;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Screen for one bladesmith building at a time; Show(true) must run before Update does any work,
/// because it calls RefreshBladesmith, which assigns the building data that every Update branch
/// reads.
/// </summary>
public class BladesmithScreenUI : ScreenUI
{
    [Header("Common")]
    public Mask RHSMask;
    public Button CloseButton;
    public Button NextBladesmithButton;
    public Button PreviousBladesmithButton;
    public TextMeshProUGUI ScreenTitleText;
    public GameObject BladesmithTitleSectionGo;
    public InventoryUI InventoryUIInstance;
    public GameObject NotificationGo;
    public TextMeshProUGUI NotificationText;
    public Color DefaultIngredientTextColour;

    [Header("Currency")]
    public TextMeshProUGUI CoinsText;
    public TextMeshProUGUI GemsText;

    [Header("Smelter Button")]
    public Button SmelterButton;

    [Header("No Recipe")]
    public Button SelectRecipeButton;
    public Button SelectWeaponButton;
    public GameObject SelectARecipeParent;
    public Button UpgradeBladesmithButton;
    public CanvasGroup UpgradeBladesmithButtonCanvasGroup;

    [Header("Bladesmith Upgrade Popup")]
    public GameObject BladesmithUpgradePopupBg;
    public Button ClosePopupButton;
    public Button ConfirmUpgradeButton;
    public TextMeshProUGUI UpgradeCostText;
    public TextMeshProUGUI TimeToUpgradeText;
    public TextMeshProUGUI UpgradeContentText;
    public TextMeshProUGUI PurchaseButtonText;

    [Header("Bladesmith Upgrade In Progress")]
    public Button SpeedupBladesmithUpgradeButton;
    public TextMeshProUGUI SpeedupBuildingTimerText;
    public TextMeshProUGUI SpeedupBuildingUpgradeText;
    public GameObject BladesmithUpgradeInProgressParentGo;
    public GameObject BladesmithUpgradeTimerGo;
    public TextMeshProUGUI SpeedupBladesmithUpgradeTitleText;
    public TextMeshProUGUI SpeedupBladesmithUpgradeContentText;

    [Header("Start Recipe Section")]
    public Image WeaponImage;
    public Color EmptySlotColor;
    public Button WeaponImageButton;
    public Button ChangeRecipeButton;
    public Button StartCraftingButton;
    public Button CancelCraftingButton;
    public GameObject StartRecipeParentGo;
    public TextMeshProUGUI WeaponNameText;
    public TextMeshProUGUI WeaponDescriptionText;
    public TextMeshProUGUI StartCraftingTimeText;
    public GameObject StartCraftingTimeGo;

    [Header("Ingredient 1")]
    public Image Ingredient1Minor1Image;
    public Image Ingredient1Minor2Image;
    public Image Ingredient1DominantImage;
    public BladesmithDropRegion Ingredient1DropZone;
    public TextMeshProUGUI Ingredient1NameText;
    public TextMeshProUGUI Ingredient1QualityText;
    public TextMeshProUGUI Ingredient1QuantityText;

    [Header("Ingredient 2")]
    public Image Ingredient2Minor1Image;
    public Image Ingredient2Minor2Image;
    public Image Ingredient2DominantImage;
    public Image Ingredient2PlusImage;
    public BladesmithDropRegion ExtraWeightDropZone;
    public TextMeshProUGUI Ingredient2QualityText;
    public TextMeshProUGUI Ingredient2QuantityText;

    [Header("Crafting In Progress")]
    public GameObject CraftingTimeGo;
    public Image CraftingWeaponImage;
    public Button CollectWeaponButton;
    public Button SpeedupCraftingButton;
    public GameObject CraftingInProgressParentGo;
    public TextMeshProUGUI CraftingWeaponNameText;
    public TextMeshProUGUI SpeedupWeaponCraftingText;
    public TextMeshProUGUI RemainingCraftingTimeText;
    public TextMeshProUGUI CraftingWeaponDescriptionText;
    public BladesmithWeaponCollect BladesmithWeaponCollectInstance;

    [Header("Crafted Weapon Stats")]
    public TextMeshProUGUI SharpnessText;
    public TextMeshProUGUI WeightText;
    public TextMeshProUGUI DurabilityText;
    public TextMeshProUGUI AccuracyText;

    [Header("Broken Weapon Popup")]
    public Transform BrokenPopupParent;
    public Image BrokenWeaponImage;
    public Button CollectBrokenWeaponButton;
    public TextMeshProUGUI CollectBrokenWeaponButtonText;
    public TextMeshProUGUI CollectBrokenWeaponDescriptionText;
    public TextMeshProUGUI CollectBrokenWeaponJudgeFeedbackText;

    /// <summary>
    /// Returns the level table entry for BuildingLevel + 1, or the entry for the current level when
    /// the table has no higher level. Callers find the maximum level by comparing the returned
    /// BuildingLevel with the current one: at level 3 with table keys 1 to 3 it returns level 3's
    /// data, so RefreshBladesmith's _hasUpgrade is false. It reads _currentBladesmith and
    /// _currentBladesmithData, so it is valid only after RefreshBladesmith. The dictionary indexers
    /// throw if the building has no table or the current level is missing.
    /// </summary>
    private BladesmithLevelUpData.BladesmithLevelData _nextBladesmithUpgrade
    {
        get
        {
            var _bladesmithUpgradeDict = FSGSingleton<SettingsManager>.Instance.BladesmithLevelUpDataInstance.BladesmithLevelUpDatas[_currentBladesmith];
            return _bladesmithUpgradeDict.ContainsKey(_currentBladesmithData.BuildingLevel + 1)
                ? _bladesmithUpgradeDict[_currentBladesmithData.BuildingLevel + 1]
                : _bladesmithUpgradeDict[_currentBladesmithData.BuildingLevel];
        }
    }

    private Building _currentBladesmith;
    /// <summary>
    /// True between the first and second tap of a two-tap purchase. One flag is shared by the craft
    /// speedup, upgrade confirm and upgrade speedup buttons, so only one of those can be waiting
    /// for its second tap at a time.
    /// </summary>
    private bool _isShowingExtendedMenu;
    /// <summary>
    /// Makes the finish-crafting sound play once per completed craft; Update sets it and
    /// OnCollectWeaponButtonClicked clears it for the next craft.
    /// </summary>
    private bool _playedCollectSound;
    /// <summary>
    /// Seconds since the current two-tap purchase was first tapped; Update adds Time.deltaTime and
    /// closes the window at GameConstants.TIME_TO_SHOW_EXTENDED_MENU.
    /// </summary>
    private float _elapsedTimeShowingExtendedMenu;
    private PlayerData.BuildingData _currentBladesmithData;
    /// <summary>
    /// Inventory stack dropped on the main ingredient slot mapped to how many ingots are taken from
    /// it. Stack quantities are only reduced when crafting starts, and RefreshBladesmith clears
    /// this map, so until then a drop changes nothing in the inventory.
    /// </summary>
    private readonly Dictionary<PlayerData.InventoryData, int> _ingredient1InventoryItemElements = new Dictionary<PlayerData.InventoryData, int>();
    /// <summary>
    /// Same map for the extra weight slot; a stack may be in both maps, and AllowCraftingWith
    /// subtracts the main slot's share before taking from it here.
    /// </summary>
    private readonly Dictionary<PlayerData.InventoryData, int> _ingredient2InventoryItemElements = new Dictionary<PlayerData.InventoryData, int>();

    /// <summary>
    /// Craft running on the shown bladesmith, or null; when set, Update drives the crafting panel
    /// and skips all of its upgrade branches.
    /// </summary>
    private PlayerData.BladesmithContentData.CraftingWeaponData _currentWeaponBeingCrafted;

    /// <summary>
    /// Subscribes every button handler; OnDisable removes the same set, so each enable/disable pair
    /// leaves one listener per button. CloseButton uses the cancel handler, which either drops the
    /// selected recipe or leaves to the HUD.
    /// </summary>
    private void OnEnable()
    {
        CloseButton.onClick.AddListener(OnCancelCraftingButtonClicked);
        ClosePopupButton.onClick.AddListener(OnUpgradeClosePopupClicked);
        SmelterButton.onClick.AddListener(OnSmelterButtonClicked);
        ChangeRecipeButton.onClick.AddListener(OnSelectRecipeButtonClicked);
        WeaponImageButton.onClick.AddListener(OnSelectRecipeButtonClicked);
        SelectRecipeButton.onClick.AddListener(OnSelectRecipeButtonClicked);
        SelectWeaponButton.onClick.AddListener(OnSelectRecipeButtonClicked);
        StartCraftingButton.onClick.AddListener(OnStartCraftingButtonClicked);
        CollectWeaponButton.onClick.AddListener(OnCollectWeaponButtonClicked);
        CancelCraftingButton.onClick.AddListener(OnCancelCraftingButtonClicked);
        ConfirmUpgradeButton.onClick.AddListener(OnConfirmUpgradeButtonClicked);
        NextBladesmithButton.onClick.AddListener(OnNextBladesmithButtonClicked);
        SpeedupCraftingButton.onClick.AddListener(OnSpeedupCraftingButtonClicked);
        UpgradeBladesmithButton.onClick.AddListener(OnUpgradeBladesmithButtonClicked);
        PreviousBladesmithButton.onClick.AddListener(OnPreviousBladesmithButtonClicked);
        CollectBrokenWeaponButton.onClick.AddListener(OnCollectBrokenWeaponButtonClicked);
        SpeedupBladesmithUpgradeButton.onClick.AddListener(OnSpeedupBladesmithUpgradeButtonClicked);
    }

    void Update()
    {
        // Nothing runs while hidden; _currentBladesmithData is null until the first
        // RefreshBladesmith, so the branches below would fail before then.
        if (!IsShown)
        {
            return;
        }

        if (_currentWeaponBeingCrafted != null)
        {
            // CraftingStartTimeMs is subtracted from DateTime.UtcNow.Ticks and the difference is
            // read as ticks, so it must be stored in the same 100 ns tick units; a craft started
            // 30 s ago gives an elapsed value of 30.
            var _elapsed = System.TimeSpan.FromTicks(System.DateTime.UtcNow.Ticks - _currentWeaponBeingCrafted.CraftingStartTimeMs).TotalSeconds;
            // With a 60 s total craft time and 75 s elapsed, remaining is -15 and is clamped to 0.
            // The timer then shows zero and the collect button replaces the speedup button.
            // OnSuccessSpeedupWeaponCrafting relies on this by zeroing the start time.
            double _remaining = _currentWeaponBeingCrafted.WeaponData.GetTotalCraftTime() - _elapsed;
            _remaining = _remaining < 0 ? 0 : _remaining;
            bool _isCompleted = _remaining <= 0;
            CollectWeaponButton.gameObject.SetActive(_isCompleted);
            SpeedupCraftingButton.gameObject.SetActive(!_isCompleted);
            CraftingTimeGo.SetActive(!_isCompleted);
            // Shows the weapon's base stats; SetWeaponTextStats hides any stat whose value is
            // negative.
            SetWeaponTextStats(_currentWeaponBeingCrafted.WeaponData.BaseFixedWeight, _currentWeaponBeingCrafted.WeaponData.BaseAccuracy, _currentWeaponBeingCrafted.WeaponData.BaseSharpness, _currentWeaponBeingCrafted.WeaponData.BaseDurability);
            // After the first speedup tap the label asks to confirm with the gem price, or shows
            // "free" during the FTUE, until the window runs out. The price is recomputed each
            // frame from the shrinking remaining time.
            if (_isShowingExtendedMenu)
            {
                _elapsedTimeShowingExtendedMenu += Time.deltaTime;
                if (_elapsedTimeShowingExtendedMenu >= GameConstants.TIME_TO_SHOW_EXTENDED_MENU)
                {
                    _isShowingExtendedMenu = false;
                }
                SpeedupWeaponCraftingText.text = FSGSingleton<OrderboardManager>.Instance.IsInFTUE ? I2.Loc.LocalizationManager.GetTermTranslation("SpeedupFreeKey") : $"{I2.Loc.LocalizationManager.GetTermTranslation("ConfirmKey")} x{GameConstants.GetGemsForRemainingTimeSeconds(_remaining)}?";
            }
            else
            {
                SpeedupWeaponCraftingText.text = I2.Loc.LocalizationManager.GetTermTranslation("SpeedUpKey");
            }

            RemainingCraftingTimeText.text = $"{GameConstants.ShortTimeFormat(_remaining)}";

            // Plays once at the moment the timer reaches zero, not on every later frame.
            if (_isCompleted && !_playedCollectSound)
            {
                _playedCollectSound = true;
                FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.BladesmithFinishCrafting);
            }
            // The drag or select notification has no meaning while a craft runs, so it is hidden
            // every frame.
            NotificationGo.SetActive(false);
        }
        else if (_currentBladesmithData.BuildingLevellingStatus == LevellingStatus.Idle && _isShowingExtendedMenu)
        {
            _elapsedTimeShowingExtendedMenu += Time.deltaTime;
            PurchaseButtonText.text = I2.Loc.LocalizationManager.GetTermTranslation("ConfirmKey");
            if (_elapsedTimeShowingExtendedMenu >= GameConstants.TIME_TO_SHOW_EXTENDED_MENU)
            {
                _isShowingExtendedMenu = false;
                _elapsedTimeShowingExtendedMenu = 0;
                PurchaseButtonText.text = I2.Loc.LocalizationManager.GetTermTranslation("PurchaseKey");
            }
        }
        else if (_currentBladesmithData.BuildingLevellingStatus == LevellingStatus.Upgrading)
        {
            // LevellingStartTimeMs is set from DateTime.UtcNow.Ticks in
            // OnSuccessUpgradingBladesmith, which keeps this subtraction in matching units;
            // remaining is the next level's SecondsToUpgrade minus that elapsed time.
            var _elapsedTime = System.TimeSpan.FromTicks(System.DateTime.UtcNow.Ticks - _currentBladesmithData.LevellingStartTimeMs).TotalSeconds;
            double _remaining = _nextBladesmithUpgrade.SecondsToUpgrade - _elapsedTime;
            var _isCompleted = _remaining <= 0;
            // Once the timer is done, the Ready label takes over even if a speedup confirm was
            // still armed.
            if (!_isCompleted && _isShowingExtendedMenu)
            {
                _elapsedTimeShowingExtendedMenu += Time.deltaTime;
                SpeedupBuildingUpgradeText.text = I2.Loc.LocalizationManager.GetTermTranslation("ConfirmKey");
                if (_elapsedTimeShowingExtendedMenu >= GameConstants.TIME_TO_SHOW_EXTENDED_MENU)
                {
                    _isShowingExtendedMenu = false;
                }
            }
            else
            {
                // Label is Ready when done, a free-speedup label during the FTUE, and otherwise
                // the gem price, e.g. "x5".
                SpeedupBuildingUpgradeText.text = _isCompleted ? I2.Loc.LocalizationManager.GetTermTranslation("ReadyKey") : FSGSingleton<OrderboardManager>.Instance.IsInFTUE ? I2.Loc.LocalizationManager.GetTermTranslation("SpeedupFreeKey") : string.Format("x{0}", GameConstants.GetGemsForRemainingTimeSeconds(_remaining).ToString());
            }

            SpeedupBuildingTimerText.text = _isCompleted ? string.Empty : string.Format("{0}", GameConstants.ShortTimeFormat(_remaining));
            // Writes the status back to the shared building data each frame, so a finished timer
            // turns the building Completed here. The level itself rises only when the player taps
            // the button in that state, in OnSpeedupBladesmithUpgradeButtonClicked.
            _currentBladesmithData.BuildingLevellingStatus = _isCompleted ? LevellingStatus.Completed : LevellingStatus.Upgrading;
            SelectARecipeParent.SetActive(false);
            NotificationGo.SetActive(false);
        }
        else if (_currentBladesmithData.BuildingLevellingStatus == LevellingStatus.Completed)
        {
            BladesmithUpgradeTimerGo.SetActive(false);
            SpeedupBuildingTimerText.text = string.Empty;
            SpeedupBuildingUpgradeText.text = I2.Loc.LocalizationManager.GetTermTranslation("ReadyKey");
        }

        // The popup title and body are refreshed on every frame in any state. The body names
        // BuildingLevel + 1 because the stored level rises only after the upgrade is claimed.
        SpeedupBladesmithUpgradeTitleText.text = I2.Loc.LocalizationManager.GetTermTranslation(_currentBladesmithData.BuildingLevellingStatus == LevellingStatus.Completed ? "UpgradeCompleteKey" : "SmelterUpgradeInProgressKey");
        SpeedupBladesmithUpgradeContentText.text = _currentBladesmithData.BuildingLevellingStatus == LevellingStatus.Completed ? string.Format(I2.Loc.LocalizationManager.GetTermTranslation("BuildingLevelupCompleteContentKey"), I2.Loc.LocalizationManager.GetTermTranslation("BladesmithBuildingKey"), _currentBladesmithData.BuildingLevel + 1) : string.Format(I2.Loc.LocalizationManager.GetTermTranslation("SpeedupBuildingContentKey"), I2.Loc.LocalizationManager.GetTermTranslation("BladesmithBuildingKey"));


        // Currency totals are copied from the HUD's texts, so this screen shows whatever the HUD
        // last displayed.
        CoinsText.text = FSGSingleton<UIManager>.Instance.HUDUIInstance.CoinsText.text;
        GemsText.text = FSGSingleton<UIManager>.Instance.HUDUIInstance.GemsText.text;
    }

    private void OnDisable()
    {
        CloseButton.onClick.RemoveListener(OnCancelCraftingButtonClicked);
        ClosePopupButton.onClick.RemoveListener(OnUpgradeClosePopupClicked);
        SmelterButton.onClick.RemoveListener(OnSmelterButtonClicked);
        WeaponImageButton.onClick.RemoveListener(OnSelectRecipeButtonClicked);
        ChangeRecipeButton.onClick.RemoveListener(OnSelectRecipeButtonClicked);
        SelectRecipeButton.onClick.RemoveListener(OnSelectRecipeButtonClicked);
        SelectWeaponButton.onClick.RemoveListener(OnSelectRecipeButtonClicked);
        StartCraftingButton.onClick.RemoveListener(OnStartCraftingButtonClicked);
        CollectWeaponButton.onClick.RemoveListener(OnCollectWeaponButtonClicked);
        CancelCraftingButton.onClick.RemoveListener(OnCancelCraftingButtonClicked);
        ConfirmUpgradeButton.onClick.RemoveListener(OnConfirmUpgradeButtonClicked);
        NextBladesmithButton.onClick.RemoveListener(OnNextBladesmithButtonClicked);
        SpeedupCraftingButton.onClick.RemoveListener(OnSpeedupCraftingButtonClicked);
        UpgradeBladesmithButton.onClick.RemoveListener(OnUpgradeBladesmithButtonClicked);
        CollectBrokenWeaponButton.onClick.RemoveListener(OnCollectBrokenWeaponButtonClicked);
        PreviousBladesmithButton.onClick.RemoveListener(OnPreviousBladesmithButtonClicked);
        SpeedupBladesmithUpgradeButton.onClick.RemoveListener(OnSpeedupBladesmithUpgradeButtonClicked);
    }

    /// <summary>
    /// Multi-touch is turned off while the screen is shown and back on when it is hidden; the
    /// ingredient quantity colours reset on every show and hide.
    /// </summary>
    public override void Show(bool state)
    {
        base.Show(state);
        Input.multiTouchEnabled = !state;
        ClosePopupButton.gameObject.SetActive(false);
        Ingredient1QuantityText.color = DefaultIngredientTextColour;
        Ingredient2QuantityText.color = DefaultIngredientTextColour;

        if (state)
        {
            // With a recipe selected, the inventory is filtered to no ores and the recipe's
            // dominant ingot type; without one, every ore and ingot type is allowed.
            var _hasWeaponSelected = FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon != null;
            var _oreType = OreType.All;
            var _ingot1Type = IngotType.All;
            var _ingot2Type = IngotType.All;
            var _dominantType = IngotType.All;

            if (_hasWeaponSelected)
            {
                _oreType = OreType.None;
                _dominantType = FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon.DominantIngotType;
            }

            InventoryUIInstance.Refresh(_hasWeaponSelected, !_hasWeaponSelected, _oreType, _dominantType, _ingot1Type, _ingot2Type);
            // Runs after the inventory refresh, so the tutorial code in RefreshBladesmith can find
            // the first inventory item.
            RefreshBladesmith();

            // Music switches only when not coming back from the recipe screen and not under a
            // dialog, so the bladesmith playlist carries on across a recipe round trip.
            if (FSGSingleton<UIManager>.Instance.PreviousScreen != UIManager.Screen.Recipe
                && FSGSingleton<UIManager>.Instance.CurrentScreen != UIManager.Screen.Dialog )
            {
                FSGSingleton<AudioManager>.Instance.StopAmbienceAudio();
                FSGSingleton<AudioManager>.Instance.PlayMusic("BladesmithPlaylist");
            }
        }
        else
        {
            // Hides any tutorial pointer left over from this screen when it closes.
            FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(false, Vector2.zero);
        }
    }

    /// <summary>
    /// Handles a drop of an inventory stack onto one of the two slots. Returns true when ingots
    /// were taken, and false for a repeat of the same stack, a stack with nothing left, or the None
    /// zone. It dereferences CurrentSelectedWeapon, so a recipe must be selected, and it only
    /// records counts; quantities are deducted in OnStartCraftingButtonClicked.
    /// </summary>
    public bool AllowCraftingWith(InventoryUIElement inventoryUIElement, BladesmithDropRegion.BladeSmithDropZone currentBladeSmithDropZone)
    {
        NotificationGo.SetActive(false);
        StartCraftingTimeGo.SetActive(true);

        var _playerData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;

        // Empty places left in the target slot before this drop, from GetRemainingIngotCount.
        int _remainingSlotCount = GetRemainingIngotCount(currentBladeSmithDropZone);

        switch (currentBladeSmithDropZone)
        {
            case BladesmithDropRegion.BladeSmithDropZone.Default:

                // Each stack can feed the main slot once. A repeat drop only recolours the outline
                // by whether that stack alone holds IngotQuantity ingots.
                if (_ingredient1InventoryItemElements.ContainsKey(inventoryUIElement.InventoryDataRef)) // verify if it has already been added
                {
                    Debug.LogFormat("Element has already been added. Return.");
                    Ingredient1DropZone.ChangeOnDropOutlineColor(inventoryUIElement.InventoryDataRef.Quantity >= FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon.IngotQuantity);
                    Ingredient1QuantityText.color = Ingredient1DropZone.DropOutlineColourState;
                    return false;
                }

                // A stack smaller than what is still needed is taken whole and its element shows
                // x0. Example: 5 needed and a stack of 3 records 3, leaving 2 places open.
                if (inventoryUIElement.InventoryDataRef.Quantity < _remainingSlotCount)
                {
                    inventoryUIElement.ItemQuantityText.text = $"x{0}";
                    _ingredient1InventoryItemElements.Add(inventoryUIElement.InventoryDataRef, inventoryUIElement.InventoryDataRef.Quantity);
                }
                else
                {
                    // The stack covers the rest, so only the remainder is taken. The zone is
                    // locked, Start is enabled and the extra weight slot appears. Example: 2 still
                    // needed from a stack of 7 records 2 and the element shows x5.
                    Ingredient1DropZone.enabled = false;
                    StartCraftingButton.interactable = true;
                    Ingredient1DominantImage.color = Color.white;
                    ExtraWeightDropZone.gameObject.SetActive(true);
                    _ingredient1InventoryItemElements.Add(inventoryUIElement.InventoryDataRef, _remainingSlotCount);
                    inventoryUIElement.ItemQuantityText.text = $"x{inventoryUIElement.InventoryDataRef.Quantity - _remainingSlotCount}";
                }

                // Both slots show the ingot types of the most recently dropped stack.
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Ingredient1Minor1Image, inventoryUIElement.InventoryDataRef.Minor1IngotType, false);
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Ingredient1Minor2Image, inventoryUIElement.InventoryDataRef.Minor2IngotType, false);
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Ingredient1DominantImage, inventoryUIElement.InventoryDataRef.DominantIngotType, false);

                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Ingredient2Minor1Image, inventoryUIElement.InventoryDataRef.Minor1IngotType, false);
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Ingredient2Minor2Image, inventoryUIElement.InventoryDataRef.Minor2IngotType, false);
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Ingredient2DominantImage, inventoryUIElement.InventoryDataRef.DominantIngotType, false);

                // Recounted after the add; the outline takes its full-slot colour when no places
                // remain.
                _remainingSlotCount = GetRemainingIngotCount(currentBladeSmithDropZone);
                Ingredient1DropZone.ChangeOnDropOutlineColor(_remainingSlotCount <= 0);
                Ingredient1QuantityText.color = Ingredient1DropZone.DropOutlineColourState;

                // The first time the main slot is full, the tutorial pointer moves to the Start
                // button.
                if (!_playerData.HasSeenBladesmithStartCraftingTutorial && _remainingSlotCount <= 0)
                {
                    FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(125, 25), StartCraftingButton.transform, Vector3.zero);
                    FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("TutorialDraggedIngredients");
                }
                break;

            // Extra weight slot; it is only visible after the main slot is full, and each stack
            // can feed it once.
            case BladesmithDropRegion.BladeSmithDropZone.ExtraWeight:
                if (_ingredient2InventoryItemElements.ContainsKey(inventoryUIElement.InventoryDataRef)) // verify if it has already been added
                {
                    Debug.LogFormat("Element has already been added to extra weight. Return.");
                    return false;
                }

                // Ingots in this stack that the main slot has not claimed. Example: a stack of 7
                // with 2 already in the main slot leaves 5.
                var _remainingInventoryCount = _ingredient1InventoryItemElements.ContainsKey(inventoryUIElement.InventoryDataRef) ?
                                             inventoryUIElement.InventoryDataRef.Quantity - _ingredient1InventoryItemElements[inventoryUIElement.InventoryDataRef] :
                                             inventoryUIElement.InventoryDataRef.Quantity;


                // Outline colour shows whether the free ingots cover IngotExtraWeightQuantity; the
                // colour is set even when the drop is then refused.
                ExtraWeightDropZone.ChangeOnDropOutlineColor(_remainingInventoryCount >= FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon.IngotExtraWeightQuantity);
                Ingredient2QuantityText.color = ExtraWeightDropZone.DropOutlineColourState;

                // A stack fully used by the main slot has nothing to give, so the drop is refused.
                if (_remainingInventoryCount <= 0)
                {
                    return false;
                }

                Ingredient2DominantImage.color = Color.white;
                Ingredient2PlusImage.gameObject.SetActive(false);

                // Same take-all or take-the-rest split as the main slot, using the free count.
                // Here the remaining places come from a rounded-up IngotExtraWeightQuantity: 2.5
                // gives 3 places.
                if (_remainingInventoryCount < _remainingSlotCount)
                {
                    inventoryUIElement.ItemQuantityText.text = $"x{0}";
                    _ingredient2InventoryItemElements.Add(inventoryUIElement.InventoryDataRef, _remainingInventoryCount);
                }
                else
                {
                    // The zone is turned off once full, so no further stacks land here.
                    ExtraWeightDropZone.enabled = false;

                    _ingredient2InventoryItemElements.Add(inventoryUIElement.InventoryDataRef, _remainingSlotCount);
                    inventoryUIElement.ItemQuantityText.text = $"x{_remainingInventoryCount - _remainingSlotCount}";
                }
                break;

            case BladesmithDropRegion.BladeSmithDropZone.None:
            default:
                // Only reached for the None zone or an unknown value; no counts are recorded.
                FSG.Log.FSGDebug.LogError("Drop zone property set to None");
                return false;
        }

        // After any accepted drop, both slots' average quality and "count/required" texts are
        // redrawn, e.g. "x3/5".
        Ingredient1QualityText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("QualityKey"), GetAveragedIngotQuality(BladesmithDropRegion.BladeSmithDropZone.Default));
        Ingredient2QualityText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("QualityKey"), GetAveragedIngotQuality(BladesmithDropRegion.BladeSmithDropZone.ExtraWeight));
        Ingredient1QuantityText.text = string.Format("x{0}/{1}", GetCurrentIngotCount(BladesmithDropRegion.BladeSmithDropZone.Default), FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon.IngotQuantity);
        Ingredient2QuantityText.text = string.Format("x{0}/{1}", GetCurrentIngotCount(BladesmithDropRegion.BladeSmithDropZone.ExtraWeight), FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon.IngotExtraWeightQuantity);

        return true;
    }

    /// <summary>
    /// Rebuilds the screen for the selected bladesmith and shows one panel: upgrade, broken weapon,
    /// crafting, select a recipe, or start recipe. It then empties both ingredient slots and runs
    /// the tutorial step matching the player's flags. It is called after each change of state
    /// (show, cycling, cancel, upgrade, collect), and it drops any half-filled slots.
    /// </summary>
    public void RefreshBladesmith()
    {
        var _playerData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
        var _ownedBladeSmithCount = FSGSingleton<PlayerDataManager>.Instance.GetCountOfBladeSmithsOwned();
        var _hasTwoBladeSmith = _ownedBladeSmithCount > 1;
        NextBladesmithButton.gameObject.SetActive(_hasTwoBladeSmith);
        PreviousBladesmithButton.gameObject.SetActive(_hasTwoBladeSmith);

        // Falls back to Bladesmith1 when the last selected building is not a bladesmith or has no
        // player data.
        _currentBladesmith = FSGSingleton<GridManager>.Instance.IsABladesmith(FSGSingleton<GridManager>.Instance.LastSelectedBladesmith)
                             && FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(FSGSingleton<GridManager>.Instance.LastSelectedBladesmith) != null
                          ? FSGSingleton<GridManager>.Instance.LastSelectedBladesmith
                          : Building.Bladesmith1;

        // _currentBladesmithData is read from GridManager's selection, so the selection has to be
        // written on the line before.
        FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding = _currentBladesmith;
        _currentBladesmithData = FSGSingleton<GridManager>.Instance.CurrentlySelectedBuildingData;

        // All panels are hidden first so the if-chain below turns on the right one; the
        // broken-weapon popup is switched separately.
        StartRecipeParentGo.SetActive(false);
        SelectARecipeParent.gameObject.SetActive(false);
        CraftingInProgressParentGo.gameObject.SetActive(false);
        BladesmithUpgradeInProgressParentGo.SetActive(false);

        var _selectedWeapon = FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon;
        _currentWeaponBeingCrafted = FSGSingleton<PlayerDataManager>.Instance.GetCraftingWeaponForCurrentBladesmithBuilding();

        // False at the highest level, because _nextBladesmithUpgrade falls back to the current
        // level's entry.
        var _hasUpgrade = _nextBladesmithUpgrade.BuildingLevel > _currentBladesmithData.BuildingLevel;
        UpgradeBladesmithButton.gameObject.SetActive(_hasUpgrade && _selectedWeapon == null);
        // The upgrade button is shown only when a higher level exists and no recipe is selected.
        // It is clickable only while idle with no craft running, and at half alpha otherwise.
        UpgradeBladesmithButton.interactable = _currentBladesmithData.BuildingLevellingStatus == LevellingStatus.Idle
                                              && _selectedWeapon == null
                                              && _currentWeaponBeingCrafted == null;
        UpgradeBladesmithButtonCanvasGroup.alpha = UpgradeBladesmithButton.interactable ? 1.0f : 0.5f;

        BladesmithTitleSectionGo.SetActive(_selectedWeapon == null);

        ScreenTitleText.text = $"{I2.Loc.LocalizationManager.GetTermTranslation(EnumHelpers.Description(FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding))} Lvl: {_currentBladesmithData.BuildingLevel}";

        // A craft with a non-empty BrokenWeaponMessageKey is a broken one; the popup is shown
        // whenever one exists.
        var _hasBrokenWeapon = _currentWeaponBeingCrafted != null && !string.IsNullOrEmpty(_currentWeaponBeingCrafted.BrokenWeaponMessageKey);

        BrokenPopupParent.gameObject.SetActive(_hasBrokenWeapon);

        // Upgrading and Completed both take priority over crafting and recipes; Update fills in
        // the timer and labels.
        if (_currentBladesmithData.BuildingLevellingStatus != LevellingStatus.Idle) //in upgrading
        {
            BladesmithUpgradeInProgressParentGo.SetActive(true);
            BladesmithUpgradeTimerGo.SetActive(true);
        }
        else if (_hasBrokenWeapon)
        {
            // With room for one item the popup offers Collect and smelting text; without room it
            // shows OK and asks to clear storage.
            var _hasSpace = FSGSingleton<PlayerDataManager>.Instance.CanAddQuantityToStorage(1);

            CollectBrokenWeaponJudgeFeedbackText.text = I2.Loc.LocalizationManager.GetTermTranslation(_currentWeaponBeingCrafted.BrokenWeaponMessageKey);
            CollectBrokenWeaponButtonText.text = I2.Loc.LocalizationManager.GetTermTranslation(_hasSpace ? "CollectKey" : "OKKey");
            CollectBrokenWeaponDescriptionText.text = I2.Loc.LocalizationManager.GetTermTranslation(_hasSpace ? "CraftingFailedSmeltWeaponKey" : "CraftingFailedClearStorageKey");
            BrokenWeaponImage.sprite = FSGSingleton<ResourceLoadingManager>.Instance.LoadWeaponSprite(_currentWeaponBeingCrafted.WeaponData);
        }
        else if (_currentWeaponBeingCrafted != null)
        {
            // Running or finished craft: shows the weapon; Update switches between the timer and
            // the collect button.
            CraftingInProgressParentGo.gameObject.SetActive(true);

            CraftingWeaponImage.sprite = FSGSingleton<ResourceLoadingManager>.Instance.LoadWeaponSprite(_currentWeaponBeingCrafted.WeaponData);
            CraftingWeaponNameText.text = I2.Loc.LocalizationManager.GetTermTranslation(_currentWeaponBeingCrafted.WeaponData.WeaponId);
            CraftingWeaponDescriptionText.text = I2.Loc.LocalizationManager.GetTermTranslation(_currentWeaponBeingCrafted.WeaponData.WeaponDescriptionKey);
        }
        else if (_selectedWeapon == null)
        {
            // No craft and no recipe: prompts for a recipe.
            SelectARecipeParent.gameObject.SetActive(true);
            NotificationGo.SetActive(true);
        }
        else
        {
            // Recipe chosen, no craft yet. Start stays locked until AllowCraftingWith fills the
            // main slot, and the bladesmith arrows are hidden while the slots are filled.
            StartRecipeParentGo.SetActive(true);
            StartCraftingButton.interactable = false;
            Ingredient1QualityText.text = string.Empty;
            Ingredient2QualityText.text = string.Empty;
            NextBladesmithButton.gameObject.SetActive(false);
            PreviousBladesmithButton.gameObject.SetActive(false);

            FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Ingredient1Minor1Image, IngotType.None, true);
            FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Ingredient1Minor2Image, IngotType.None, true);

            FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Ingredient2Minor1Image, IngotType.None, true);
            FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Ingredient2Minor2Image, IngotType.None, true);

            WeaponNameText.text = I2.Loc.LocalizationManager.GetTermTranslation(_selectedWeapon.WeaponId);
            WeaponDescriptionText.text = I2.Loc.LocalizationManager.GetTermTranslation(_selectedWeapon.WeaponDescriptionKey);
            FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Ingredient1DominantImage, _selectedWeapon.DominantIngotType, false);
            FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Ingredient2DominantImage, _selectedWeapon.DominantIngotType, false);
            Ingredient1NameText.text = I2.Loc.LocalizationManager.GetTermTranslation(EnumHelpers.Description(_selectedWeapon.DominantIngotType));
            Ingredient1QuantityText.text = $"x{_selectedWeapon.IngotQuantity}";
            WeaponImage.sprite = FSGSingleton<ResourceLoadingManager>.Instance.LoadWeaponSprite(_selectedWeapon);
            StartCraftingTimeText.text = $"{GameConstants.ShortTimeFormat(_selectedWeapon.GetTotalCraftTime())}";

            StartCraftingTimeGo.SetActive(false);

            NotificationText.text = I2.Loc.LocalizationManager.GetTermTranslation("DragIngotsToCraftKey");
        }

        // Runs for every panel: both zones are reopened and emptied. Inventory is untouched
        // because nothing has been deducted yet.
        Ingredient1DropZone.enabled = true;
        ExtraWeightDropZone.enabled = true;
        Ingredient1DominantImage.color = EmptySlotColor;
        Ingredient2DominantImage.color = EmptySlotColor;

        _ingredient1InventoryItemElements.Clear();
        _ingredient2InventoryItemElements.Clear();

        // The extra weight slot stays hidden until the main slot is full.
        ExtraWeightDropZone.gameObject.SetActive(false);
        Ingredient2PlusImage.gameObject.SetActive(true);
        Ingredient2QuantityText.text = $"x{0}";

        // Tutorial steps follow the flags in order: first dialog, start crafting, collect, weapon
        // unlock. RHSMask is turned back on only when none of them applies.
        if (!_playerData.HasSeenFTUEFirstDialog)
        {
            FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("TutorialClickedBladesmith_1");
        }
        else if (_playerData.HasSeenFTUEFirstDialog && !_playerData.HasSeenBladesmithStartCraftingTutorial)
        {
            if (_selectedWeapon == null)
            {
                FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(-120, 45), SelectWeaponButton.transform, new Vector3(180, 0, 180));
                FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("TutorialClickedBladesmith_2");
            }
            else
            {
                // RHSMask stays off for this step and is turned on again only in the final else
                // branch.
                RHSMask.enabled = false;

                var _firstInventoryItem = InventoryUIInstance.GetFirstInventoryItemForTutorial();

                // With no suitable inventory item, 3 bronze ingots of quality 1 are granted and
                // the inventory refreshes in the callback. The drag hint is skipped this pass
                // because _firstInventoryItem is still null.
                if (_firstInventoryItem == null)
                {
                    var _bronzeIngotData = new PlayerData.InventoryData
                    {
                        Quantity = 3,
                        IngotQuality = 1,
                        DominantIngotType = IngotType.BronzeIngot
                    };

                    FSGSingleton<PlayerDataManager>.Instance.AddInventoryItem(_bronzeIngotData, () =>
                    {
                        InventoryUIInstance.Refresh(true, false, OreType.None, _bronzeIngotData.DominantIngotType, IngotType.All, IngotType.All);
                    });
                }

                if (_firstInventoryItem != null)
                {
                    int _inventoryQty = _firstInventoryItem.GetComponent<InventoryUIElement>().InventoryDataRef.Quantity;
                    // The tutorial item is topped up to 3: a stack of 1 gets 2 more bronze ingots.
                    if (_inventoryQty < 3)
                    {
                        var _bronzeIngotData = new PlayerData.InventoryData
                        {
                            Quantity = 3 - _inventoryQty,
                            IngotQuality = 1,
                            DominantIngotType = IngotType.BronzeIngot
                        };

                        FSGSingleton<PlayerDataManager>.Instance.AddInventoryItem(_bronzeIngotData, () =>
                        {
                            InventoryUIInstance.Refresh(true, false, OreType.None, _bronzeIngotData.DominantIngotType, IngotType.All, IngotType.All);
                        });
                    }

                    FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("TutorialSelectedRecipe");

                    // Shows a drag hint from the first inventory item to the main ingredient slot.
                    FSGSingleton<UIManager>.Instance.TutorialUIInstance.ShowDrag(true, new Vector2(35, -42), _firstInventoryItem, Ingredient1DropZone.transform);   
                }
            }
        }
        else if (_playerData.HasSeenBladesmithStartCraftingTutorial && !_playerData.HasSeenBladesmithCollectTutorial)
        {
            // Collect tutorial: points at Collect if that button is active, else at Speedup.
            // Update sets those buttons, so this reads their state from the last frame.
            var _weaponBeingCrafted = FSGSingleton<PlayerDataManager>.Instance.GetCraftingWeaponForCurrentBladesmithBuilding();

            if (_weaponBeingCrafted != null)
            {
                if (CollectWeaponButton.gameObject.activeSelf)
                {
                    FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(155, 25), CollectWeaponButton.transform, Vector3.zero);
                }
                else
                {
                    FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(150, 25), SpeedupCraftingButton.transform, Vector3.zero);
                }
            }
        }
        else if (_playerData.HasSeenBladesmithCollectTutorial && !_playerData.HasSeenWeaponUnlockTutorial)
        {
            // Weapon unlock tutorial: points at Select Weapon with no recipe, or at the weapon
            // image when the recipe is not BronzeDagger.
            if (FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon == null)
            {
                FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(-120, 45), SelectWeaponButton.transform, new Vector3(0, 0, 90));
            }
            else if (FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon.WeaponId != "BronzeDagger")
            {
                FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, Vector2.zero, WeaponImageButton.transform);
            }
        }
        else
        {
            RHSMask.enabled = true;
        }
    }

    private void OnSelectRecipeButtonClicked()
    {
        var _playerData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
        // The analytics event fires only between the first dialog and the collect tutorial.
        if (_playerData.HasSeenFTUEFirstDialog && !_playerData.HasSeenBladesmithCollectTutorial)
        {
            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("TutorialClickedToSelectRecipe");
        }
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Recipe);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.RecipeBookOpen);
    }

    private void OnPreviousBladesmithButtonClicked()
    {
        CycleBladesmith(false);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
    }

    private void OnNextBladesmithButtonClicked()
    {
        CycleBladesmith(true);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
    }

    /// <summary>
    /// Moves to the next or previous bladesmith by the Building enum's integer value. Going below
    /// Bladesmith1 wraps to the owned count, and going above the owned count wraps to Bladesmith1.
    /// </summary>
    private void CycleBladesmith(bool next)
    {
        var _currentIndex = (int)FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding;
        var _bladeSmithAmount = FSGSingleton<PlayerDataManager>.Instance.GetCountOfBladeSmithsOwned();

        if (next)
        {
            _currentIndex++;
        }
        else
        {
            _currentIndex--;
        }

        if (_currentIndex < (int)Building.Bladesmith1)
        {
            _currentIndex = _bladeSmithAmount;
        }
        else if (_currentIndex > _bladeSmithAmount)
        {
            _currentIndex = (int)Building.Bladesmith1;
        }

        // Both selections are written because RefreshBladesmith resolves the building from
        // LastSelectedBladesmith.
        FSGSingleton<GridManager>.Instance.LastSelectedBladesmith =  (Building)_currentIndex;
        FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding =  (Building)_currentIndex;
        RefreshBladesmith();
    }

    private void OnUpgradeBladesmithButtonClicked()
    {
        ShowUpgradePopup(true);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
    }

    private void OnSmelterButtonClicked()
    {
        FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding = Building.Smelter1;
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Smelter);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
    }

    /// <summary>
    /// Opens or closes the upgrade popup and hides the controls that conflict with it. Opening
    /// fills in cost, time and a text that depends on rank and the time multiplier. Closing cancels
    /// any armed confirm and restores the bladesmith arrows.
    /// </summary>
    private void ShowUpgradePopup(bool state)
    {
        NotificationGo.SetActive(!state);
        SelectARecipeParent.SetActive(!state);
        CloseButton.gameObject.SetActive(!state);
        BladesmithUpgradePopupBg.SetActive(state);
        SmelterButton.gameObject.SetActive(!state);
        ClosePopupButton.gameObject.SetActive(state);

        if (state)
        {
            NextBladesmithButton.gameObject.SetActive(false);
            PreviousBladesmithButton.gameObject.SetActive(false);

            var _bladesmithUpgradeDict = FSGSingleton<SettingsManager>.Instance.BladesmithLevelUpDataInstance.BladesmithLevelUpDatas[_currentBladesmith];
            // The current level's data, used only to compare time multipliers.
            var _currentData = _bladesmithUpgradeDict[_currentBladesmithData.BuildingLevel];
            if (_bladesmithUpgradeDict.ContainsKey(_currentBladesmithData.BuildingLevel))
            {
                if (_bladesmithUpgradeDict.ContainsKey(_nextBladesmithUpgrade.BuildingLevel))
                {
                    UpgradeCostText.text = _nextBladesmithUpgrade.CostToUpgrade.ToString();
                    TimeToUpgradeText.text = $"{GameConstants.ShortTimeFormat(_nextBladesmithUpgrade.SecondsToUpgrade)}";

                    // If the player's rank is below the next level's requirement, the confirm
                    // button is disabled and the text names the rank needed.
                    if (_nextBladesmithUpgrade.MinPlayerRankToUnlockUpgrade > FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank)
                    {
                        ConfirmUpgradeButton.interactable = false;
                        UpgradeContentText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("BuildingLevelupNotHighRankEnoughContentKey"), I2.Loc.LocalizationManager.GetTermTranslation(EnumHelpers.Description(_nextBladesmithUpgrade.MinPlayerRankToUnlockUpgrade)), I2.Loc.LocalizationManager.GetTermTranslation("BladesmithBuildingKey"));
                    }
                    else
                    {
                        // A lower TimeMultiplier means faster smithing, and the difference is
                        // shown times 100. Example: 1.0 now and 0.9 next gives about 10.
                        if (_nextBladesmithUpgrade.TimeMultiplier < _currentData.TimeMultiplier)
                        {
                            var _multiplierDifference = (_currentData.TimeMultiplier - _nextBladesmithUpgrade.TimeMultiplier) * 100;
                            UpgradeContentText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("BuildingLevelupFasterSmithingContentKey"), _nextBladesmithUpgrade.BuildingLevel, _multiplierDifference);
                        }
                        else
                        {
                            // A next level without a lower multiplier shows an invalid-data text
                            // and logs a warning, but confirm is still enabled.
                            UpgradeContentText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("InvalidBuildingUpgradeDataKey"), I2.Loc.LocalizationManager.GetTermTranslation("BladesmithBuildingKey"));
                            FSG.Log.FSGDebug.LogWarningFormat("No better quality or less time - so what are we upgrading {0} to level {1}?", _currentBladesmith, _nextBladesmithUpgrade.BuildingLevel);
                        }
                        ConfirmUpgradeButton.interactable = true;
                    }
                }
                else
                {
                    Debug.LogErrorFormat("Attempting to upgrade Bladesmith level {0} but there is no data for next level.", _currentBladesmithData.BuildingLevel);
                }
            }
        }
        else
        {
            // Clearing the flag and timer here stops a half-finished confirm from carrying into
            // the next open.
            _isShowingExtendedMenu = false;
            _elapsedTimeShowingExtendedMenu = 0;
            PurchaseButtonText.text = I2.Loc.LocalizationManager.GetTermTranslation("PurchaseKey");

            var _hasTwoBladeSmith = FSGSingleton<PlayerDataManager>.Instance.GetCountOfBladeSmithsOwned() > 1;
            NextBladesmithButton.gameObject.SetActive(_hasTwoBladeSmith);
            PreviousBladesmithButton.gameObject.SetActive(_hasTwoBladeSmith);
        }
    }

    private void OnUpgradeClosePopupClicked()
    {
        ShowUpgradePopup(false);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
    }

    private void OnConfirmUpgradeButtonClicked()
    {
        // The first tap arms the confirm, which Update shows as Confirm for a limited time. A
        // second tap inside that window spends the coins through UseCurrency's success or fail
        // callbacks.
        if (!_isShowingExtendedMenu)
        {
            _isShowingExtendedMenu = true;
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
        }
        else
        {
            _isShowingExtendedMenu = false;
            FSGSingleton<PlayerDataManager>.Instance.UseCurrency(Currency.Coin, _nextBladesmithUpgrade.CostToUpgrade, OnSuccessUpgradingBladesmith, OnFailUpgradingBladesmith);
        }
    }

    /// <summary>
    /// Starts the upgrade timer on the stored building data, using UtcNow ticks to match Update's
    /// arithmetic. The screen refreshes before the popup closes so the upgrade panel is already
    /// showing.
    /// </summary>
    private void OnSuccessUpgradingBladesmith()
    {
        PlayerData.BuildingData _buildingData = FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(_currentBladesmith);
        _buildingData.LevellingStartTimeMs = System.DateTime.UtcNow.Ticks;
        _buildingData.BuildingLevellingStatus = LevellingStatus.Upgrading;
        RefreshBladesmith();
        ShowUpgradePopup(false);
        FSGSingleton<GridManager>.Instance.RefreshWorldData();
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.BuildingsUpgradeStarted);
    }

    private void OnFailUpgradingBladesmith()
    {
        // Not enough coins: the shared currency popup opens and nothing changes.
        FSGSingleton<UIManager>.Instance.NotEnoughCurrencyPopupInstance.Show(true, Currency.Coin);
    }

    /// <summary>
    /// Deducts each claimed count from its stack's Quantity and copies minor ingot types from the
    /// main-slot stacks onto the selected weapon; the last stack iterated sets them. It then sets
    /// quality to the rounded-up average over both slots and opens the crafting game. Example: 3 at
    /// quality 2 plus 2 at quality 4, and 1 at quality 1 as extra weight, gives 15 / 6 = 2.5, so 3.
    /// </summary>
    private void OnStartCraftingButtonClicked()
    {
        int _totalIngotsUsed = 0;
        var _weapon = FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon;

        foreach (var _itemElement in _ingredient1InventoryItemElements)
        {
            _totalIngotsUsed += _itemElement.Value;
            _itemElement.Key.Quantity -= _itemElement.Value;

            _weapon.Minor1IngotType = _itemElement.Key.Minor1IngotType;
            _weapon.Minor2IngotType = _itemElement.Key.Minor2IngotType;
        }

        foreach (var _itemElement in _ingredient2InventoryItemElements)
        {
            _totalIngotsUsed += _itemElement.Value;
            _itemElement.Key.Quantity -= _itemElement.Value;
        }

        _weapon.Quality = GetAveragedIngotQuality(BladesmithDropRegion.BladeSmithDropZone.None);
        _weapon.IngotQuantityUsed = _totalIngotsUsed;

        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.CraftingGame);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.BladesmithStartCrafting);

        // The start-crafting tutorial flag is set here, on the first craft.
        if (!FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.HasSeenBladesmithStartCraftingTutorial)
        {
            FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.HasSeenBladesmithStartCraftingTutorial = true;
            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("TutorialBladesmithStartCrafting");
        }

        FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("CraftedWeaponStart", new Dictionary<string, object>() { { "WeaponId", _weapon.WeaponId } });
    }

    private void OnCancelCraftingButtonClicked()
    {
        // With no recipe, the screen closes to the HUD and world music and ambience come back.
        // With a recipe, only the recipe is dropped and the screen refreshes in place, which
        // empties the slots without touching the inventory.
        NotificationText.text = I2.Loc.LocalizationManager.GetTermTranslation("SelectRecipeKey");
        if (FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon == null)
        {
            FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
            FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding = Building.None;
            FSGSingleton<AudioManager>.Instance.PlayMusic("MusicPlaylist");
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
            FSGSingleton<AudioManager>.Instance.PlayAmbienceAudio();
        }
        else
        {
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.BladesmithCancelCrafting);
            FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon = null;
            RefreshBladesmith();
            InventoryUIInstance.Refresh(false, false, OreType.All, IngotType.All, IngotType.All, IngotType.All);
        }
    }

    /// <summary>
    /// Each stat is shown to one decimal (2.36 becomes "2.4") and hidden when negative.
    /// </summary>
    private void SetWeaponTextStats(float weight, float accuracy, float sharpness, float durability)
    {
        WeightText.text = string.Format("{0:0.0}", weight);
        WeightText.gameObject.SetActive(weight >= 0);

        AccuracyText.text = string.Format("{0:0.0}", accuracy);
        AccuracyText.gameObject.SetActive(accuracy >= 0);

        SharpnessText.text = string.Format("{0:0.0}", sharpness);
        SharpnessText.gameObject.SetActive(sharpness >= 0);

        DurabilityText.text = string.Format("{0:0.0}", durability);
        DurabilityText.gameObject.SetActive(durability >= 0);
    }

    /// <summary>
    /// Places still empty: required count minus ingots already claimed. The extra weight
    /// requirement is a fraction rounded up, so 1.5 needs 2. Any zone other than Default counts as
    /// extra weight.
    /// </summary>
    private int GetRemainingIngotCount(BladesmithDropRegion.BladeSmithDropZone currentBladeSmithDropZone)
    {
        int _amount = 0;

        if (currentBladeSmithDropZone == BladesmithDropRegion.BladeSmithDropZone.Default)
        {
            foreach (var _item in _ingredient1InventoryItemElements.Values)
            {
                _amount += _item;
            }
            return FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon.IngotQuantity - _amount;
        }
        else
        {
            foreach (var _item in _ingredient2InventoryItemElements.Values)
            {
                _amount += _item;
            }
            return Mathf.CeilToInt(FSGSingleton<ApplicationManager>.Instance.CurrentSelectedWeapon.IngotExtraWeightQuantity) - _amount;
        }
    }

    /// <summary>
    /// Total ingots claimed in the slot; any zone other than Default reads the extra weight map.
    /// </summary>
    private int GetCurrentIngotCount(BladesmithDropRegion.BladeSmithDropZone currentBladeSmithDropZone)
    {
        int _amount = 0;

        if (currentBladeSmithDropZone == BladesmithDropRegion.BladeSmithDropZone.Default)
        {
            foreach (var _item in _ingredient1InventoryItemElements.Values)
            {
                _amount += _item;
            }
        }
        else
        {
            foreach (var _item in _ingredient2InventoryItemElements.Values)
            {
                _amount += _item;
            }
        }
        return _amount;
    }

    /// <summary>
    /// Quality weighted by count and rounded up. Example: 2 ingots at quality 3 and 1 at quality 1
    /// give 7 / 3 = 2.33, so 3. An empty Default or ExtraWeight slot returns 0. The None zone
    /// combines both slots, which OnStartCraftingButtonClicked uses for the weapon's quality.
    /// </summary>
    private int GetAveragedIngotQuality(BladesmithDropRegion.BladeSmithDropZone currentBladeSmithDropZone)
    {
        int _quality = 0;
        int _totalIngots = 0;
        int _totalQuality = 0;

        if (currentBladeSmithDropZone == BladesmithDropRegion.BladeSmithDropZone.Default)
        {
            if (_ingredient1InventoryItemElements.Count <= 0)
            {
                return 0;
            }

            foreach (var _item in _ingredient1InventoryItemElements)
            {
                _totalIngots += _item.Value;
                _totalQuality += _item.Value * _item.Key.IngotQuality;
            }
        }
        else if (currentBladeSmithDropZone == BladesmithDropRegion.BladeSmithDropZone.ExtraWeight)
        {
            if (_ingredient2InventoryItemElements.Count <= 0)
            {
                return 0;
            }

            foreach (var _item in _ingredient2InventoryItemElements)
            {
                _totalIngots += _item.Value;
                _totalQuality += _item.Value * _item.Key.IngotQuality;
            }
        }
        else
        {
            foreach (var _item in _ingredient1InventoryItemElements)
            {
                _totalIngots += _item.Value;
                _totalQuality += _item.Value * _item.Key.IngotQuality;
            }

            foreach (var _item in _ingredient2InventoryItemElements)
            {
                _totalIngots += _item.Value;
                _totalQuality += _item.Value * _item.Key.IngotQuality;
            }
        }

        _quality = Mathf.CeilToInt((float)_totalQuality / _totalIngots);


        return _quality;
    }

    private void OnSpeedupCraftingButtonClicked()
    {
        // The first tap opens the confirm window and resets its timer; the label with the price is
        // drawn by Update.
        if (!_isShowingExtendedMenu)
        {
            _elapsedTimeShowingExtendedMenu = 0;
            _isShowingExtendedMenu = true;
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
        }
        else
        {
            // The price comes from the remaining craft time at the second tap and is 0 during the
            // FTUE; UseCurrency runs the success or fail callback.
            var _elapsed = System.TimeSpan.FromTicks(System.DateTime.UtcNow.Ticks - _currentWeaponBeingCrafted.CraftingStartTimeMs).TotalSeconds;
            double _remaining = _currentWeaponBeingCrafted.WeaponData.GetTotalCraftTime() - _elapsed;
            var _gems = FSGSingleton<OrderboardManager>.Instance.IsInFTUE ? 0 : GameConstants.GetGemsForRemainingTimeSeconds(_remaining);
            FSGSingleton<PlayerDataManager>.Instance.UseCurrency(Currency.Gem, _gems, OnSuccessSpeedupWeaponCrafting, OnFailSpeedupWeaponCrafting);
           
            var _playerData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
            // During the collect tutorial, the pointer moves to the Collect button right after the
            // speedup attempt.
            if (_playerData.HasSeenBladesmithStartCraftingTutorial && !_playerData.HasSeenBladesmithCollectTutorial)
            {
                FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(155, 25), CollectWeaponButton.transform, Vector3.zero);
            }
        }
    }

    private void OnSuccessSpeedupWeaponCrafting()
    {
        _isShowingExtendedMenu = false;
        // With the start at tick 0, the elapsed time in Update exceeds any craft time, so
        // remaining clamps to 0 on the next frame and Collect appears.
        _currentWeaponBeingCrafted.CraftingStartTimeMs = 0;
    }

    private void OnFailSpeedupWeaponCrafting()
    {
        FSGSingleton<UIManager>.Instance.NotEnoughCurrencyPopupInstance.Show(true, Currency.Gem);
    }


    private void OnCollectWeaponButtonClicked()
    {
        // Collecting needs room for one item. A clean weapon goes on to the TestingHut screen and
        // a broken one opens its popup. The sound flag is cleared so the next craft plays its
        // finish sound.
        if (FSGSingleton<PlayerDataManager>.Instance.CanAddQuantityToStorage(1))
        {
            if (string.IsNullOrEmpty(_currentWeaponBeingCrafted.BrokenWeaponMessageKey))
            {
                FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.TestingHut);
            }
            else
            {
                BrokenPopupParent.gameObject.SetActive(true);
            }
            _playedCollectSound = false;
        }
        else
        {
            FSGSingleton<UIManager>.Instance.NotEnoughStoragePopupInstance.Show(true);
        }

        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
    }

    private void OnCollectBrokenWeaponButtonClicked()
    {
        // Stores the broken weapon as an inventory item, then in the success callback clears its
        // message, removes the craft, and refreshes the world, the screen and the inventory. The
        // craft is fetched again here instead of using the field. A failed add shows the storage
        // popup.
        if (FSGSingleton<PlayerDataManager>.Instance.CanAddQuantityToStorage(1))
        {
            BrokenPopupParent.gameObject.SetActive(false);
            var _weapon = FSGSingleton<PlayerDataManager>.Instance.GetCraftingWeaponForCurrentBladesmithBuilding();

            var _inventoryData = new PlayerData.InventoryData
            {
                WeaponRef = _weapon.WeaponData,
            };
            FSGSingleton<PlayerDataManager>.Instance.AddInventoryItem(_inventoryData, () =>
            {
                //successfully added to storage
                _weapon.BrokenWeaponMessageKey = string.Empty;
                FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.BladesmithContentPlayerData.WeaponsBeingCrafted.Remove(_weapon);
                FSGSingleton<GridManager>.Instance.RefreshWorldData();
                RefreshBladesmith();
                InventoryUIInstance.Refresh(false, true, OreType.All, IngotType.All, IngotType.All, IngotType.All);

                FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("CraftedWeaponFailed", new Dictionary<string, object>() { { "WeaponId", _inventoryData.WeaponRef.WeaponId } });
            }, () =>
            {
                //couldnt add to storage, something went wrong
                FSGSingleton<UIManager>.Instance.NotEnoughStoragePopupInstance.Show(true);
            });
        }
        else
        {
            FSGSingleton<UIManager>.Instance.NotEnoughStoragePopupInstance.Show(true);
        }

        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
    }

    private void OnSpeedupBladesmithUpgradeButtonClicked()
    {
        // Upgrading: a two-tap gem speedup priced from the remaining time, free during the FTUE.
        // Completed: a tap claims the upgrade.
        if (_currentBladesmithData.BuildingLevellingStatus == LevellingStatus.Upgrading)
        {
            if (!_isShowingExtendedMenu)
            {
                _isShowingExtendedMenu = true;
                _elapsedTimeShowingExtendedMenu = 0;
                FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
            }
            else
            {
                _isShowingExtendedMenu = false;
                var _elapsed = System.TimeSpan.FromTicks(System.DateTime.UtcNow.Ticks - _currentBladesmithData.LevellingStartTimeMs).TotalSeconds;

                double _remaining = _nextBladesmithUpgrade.SecondsToUpgrade - _elapsed;
                var _gems = FSGSingleton<OrderboardManager>.Instance.IsInFTUE ? 0 : GameConstants.GetGemsForRemainingTimeSeconds(_remaining);
                FSGSingleton<PlayerDataManager>.Instance.UseCurrency(Currency.Gem, _gems, OnSuccessSpeedUpBuildingUpgrade, OnFailedSpeedUpBuildingUpgrade);
            }
        }
        else if (_currentBladesmithData.BuildingLevellingStatus == LevellingStatus.Completed)
        {
            // The new level is read from _nextBladesmithUpgrade before BuildingLevel changes, so
            // it is still the old level + 1; after this line the property would look one level
            // further.
            _currentBladesmithData.BuildingLevellingStatus = LevellingStatus.Idle;
            _currentBladesmithData.BuildingLevel = _nextBladesmithUpgrade.BuildingLevel;
            // Records the upgrade event, then refreshes the screen and world so both show the new
            // level.
            FSGSingleton<OrderboardManager>.Instance.AddUpgradedBuildingEvent(_currentBladesmithData.CurrentBuilding, _currentBladesmithData.BuildingLevel);
            RefreshBladesmith();
            FSGSingleton<GridManager>.Instance.RefreshWorldData();
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.BuildingsUpgradeFinished);
        }
    }

    private void OnSuccessSpeedUpBuildingUpgrade()
    {
        // Only marks the upgrade Completed; the level rises when the player taps Ready, and Update
        // shows that state on the next frame.
        _currentBladesmithData.BuildingLevellingStatus = LevellingStatus.Completed;
    }

    private void OnFailedSpeedUpBuildingUpgrade()
    {
        // Not enough gems: the shared currency popup opens and the upgrade keeps running.
        FSGSingleton<UIManager>.Instance.NotEnoughCurrencyPopupInstance.Show(true, Currency.Gem);
    }
}
