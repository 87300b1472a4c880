/*
 * Shows one shop entry that can hold an ore, an ingot or a building offer, and carries out its
 * purchase. The shop screen calls Reset on an element and then one of the Init methods. The Init
 * method stores the offer in one of three item fields, moves the shared price and button widgets
 * under the matching section, and fills in the texts, the sprite and the rank gate. A purchase
 * takes two clicks: the first switches the button to a confirm label, and the second, if it comes
 * before the timer in Update runs out, spends currency through the player data manager and adds
 * the item or building. After each confirmed attempt the whole shop screen is refreshed, which
 * resets and redraws this element.
 */
using System;
using FSG.Util.Helpers;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopElementUI : MonoBehaviour
{
    // Common Data
    [Header("Common Data")]
    public Image ItemImage = null;
    public Button BuyButton = null;
    public Image GemCostImage = null;
    public Image CoinCostImage = null;
    public TextMeshProUGUI BuyButtonText = null;
    public TextMeshProUGUI MinPlayerRankText = null;
    /// <summary>
    /// Holds the image, price and buy button widgets; each Init method re-parents it under the
    /// section it activates, so the same widgets appear in whichever layout is shown.
    /// </summary>
    public RectTransform CommonSectionParent = null;
    // Ore Section
    [Header("Ore Section")]
    public GameObject OreSectionParent = null;
    public TextMeshProUGUI OreTypeText = null;
    public TextMeshProUGUI OreQuantityText = null;
    public TextMeshProUGUI OreDescriptionText = null;
    //Ingot Section
    [Header("Ingot Section")]
    public GameObject IngotSectionParent = null;
    public TextMeshProUGUI IngotTypeText = null;
    public TextMeshProUGUI IngotQualityText = null;
    public TextMeshProUGUI IngotQuantityText = null;
    public TextMeshProUGUI IngotDescriptionText = null;
    //Building Section
    [Header("Building Section")]
    public GameObject BuildingSectionParent = null;
    public GameObject BuildingTimeSection = null;
    public TextMeshProUGUI BuildingNameText = null;
    public TextMeshProUGUI BuildingOwnedText = null;
    public TextMeshProUGUI BuildingTimeText = null;
    public TextMeshProUGUI BuildingDescriptionText = null;

    /// <summary>
    /// True from the first click, which shows the confirm label, until either the second click or
    /// the timeout; OnBuyButtonClicked reads it to tell the two clicks apart.
    /// </summary>
    private bool _isShowingExtendedForUnlock = false;
    /// <summary>
    /// Seconds since the confirm label appeared; Update advances it only while the flag above is
    /// set, and sets it back to zero when the timeout fires.
    /// </summary>
    private float _elapsedTimeShowingExtended = 0;
    /// <summary>
    /// Reset clears all three item fields, but each Init method sets only its own. Every reader
    /// tests ore first, then ingot, then building, so the caller must Reset before switching an
    /// element to another kind of offer, or a stale ore or ingot field would win.
    /// </summary>
    private OreShopData.OreShopItem _oreShopItem = null;
    private IngotShopData.IngotShopItem _ingotShopItem = null;
    /// <summary>
    /// Gem price computed by InitIngotShopItem after any event sale, kept so the purchase charges
    /// the same figure the label shows.
    /// </summary>
    private int _ingotCost = 0;
    /// <summary>
    /// Length of the confirm window in seconds. For example, a second click 5 seconds after the
    /// first buys; at 6 seconds Update has already restored the price label, so the next click only
    /// asks for confirmation again.
    /// </summary>
    private const float SECONDS_TO_SHOW_EXTENDED_CONFIRM = 6;
    private BuildingShopData.BuildingShopItem _buildingShopItem = null;


    private void Awake()
    {
        // Starts hidden with no offer; the element stays inactive until an Init method activates
        // it.
        Reset();
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so the handler is registered once per enabled
        // period and does not pile up across enable cycles.
        BuyButton.onClick.AddListener(OnBuyButtonClicked);
    }

    private void Update()
    {
        if (_isShowingExtendedForUnlock)
        {
            _elapsedTimeShowingExtended += Time.deltaTime;
            // Once the window expires, the confirm label is replaced by the redrawn offer and the
            // two-click cycle starts over.
            if (_elapsedTimeShowingExtended >= SECONDS_TO_SHOW_EXTENDED_CONFIRM)
            {
                RefreshLastView();
                _elapsedTimeShowingExtended = 0;
                _isShowingExtendedForUnlock = false;
            }

        }
    }

    private void OnDisable()
    {
        BuyButton.onClick.RemoveListener(OnBuyButtonClicked);
    }

    /// <summary>
    /// This redraws ore and ingot items. A building element gets back only its price text.
    /// </summary>
    private void RefreshLastView()
    {
        if (_oreShopItem != null)
        {
            InitOreShopItem(_oreShopItem);
        }
        else if (_ingotShopItem != null)
        {
            InitIngotShopItem(_ingotShopItem);
        }
        else if (_buildingShopItem != null)
        {
            BuyButtonText.text = _buildingShopItem.UnitCoinPrice.ToString();
        }
    }

    private void OnBuyButtonClicked()
    {
        // A click while the confirm label is showing performs the purchase; otherwise the else
        // branch below only arms the confirmation.
        if (_isShowingExtendedForUnlock)
        {
            // Don't allow multiple clicks while updating 
            BuyButton.interactable = false;
            // Cleared here so Update stops counting toward the timeout for this attempt.
            _isShowingExtendedForUnlock = false;
            // The tutorial flags read and written in the success callbacks below come from this
            // game data object.
            PlayerData.GameData gameDatas = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
            if (_oreShopItem != null)
            {

                //Pourchase the ore from the shop
                if (FSGSingleton<PlayerDataManager>.Instance.CanAddQuantityToStorage(_oreShopItem.Quantity))
                {
                    // Storage is checked before spending, so when storage is full the storage
                    // popup shows and nothing is charged. The coin charge is unit price times
                    // quantity, the same total the label showed; for example, 3 coins each for 10
                    // ore charges 30. The first callback handles success and the second handles a
                    // player who cannot pay.
                    FSGSingleton<PlayerDataManager>.Instance.UseCurrency(Currency.Coin, _oreShopItem.UnitCoinPrice * _oreShopItem.Quantity, () =>
                    {
                        PlayerData.InventoryData inventoryData = new PlayerData.InventoryData
                        {
                            Quantity = _oreShopItem.Quantity,
                            OreType = _oreShopItem.CurrentOreType
                        };
                        // Adds the ore stack and records the purchase for the order board before
                        // the tutorial check.
                        FSGSingleton<PlayerDataManager>.Instance.AddInventoryItem(inventoryData);
                        FSGSingleton<OrderboardManager>.Instance.AddPurchaseOreEvent(_oreShopItem.CurrentOreType, _oreShopItem.Quantity);
                        // Buying low grade ore for the first time while that tutorial step is
                        // pending completes the step and sends the player to the order board
                        // screen.
                        if (!gameDatas.HasSeenBuyLowGradeOreTutorial && _oreShopItem.CurrentOreType == OreType.LowGrade)
                        {
                            gameDatas.HasSeenBuyLowGradeOreTutorial = true;
                            FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
                            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("TutorialBuyLowGradeOre");
                        }
                    }, () =>
                    {
                        FSGSingleton<UIManager>.Instance.NotEnoughCurrencyPopupInstance.Show(true, Currency.Coin);
                    });
                }
                else
                {
                    FSGSingleton<UIManager>.Instance.NotEnoughStoragePopupInstance.Show(true);
                }
            }
            else if (_ingotShopItem != null)
            {
                //Purchase the ingot from the shop.
                if (FSGSingleton<PlayerDataManager>.Instance.CanAddQuantityToStorage(_ingotShopItem.Quantity))
                {
                    // The charge is the gem price shown, sale included.
                    FSGSingleton<PlayerDataManager>.Instance.UseCurrency(Currency.Gem, _ingotCost, () =>
                    {
                        // Ingots carry a quality level and a dominant ingot type instead of an ore
                        // type.
                        PlayerData.InventoryData inventoryData = new PlayerData.InventoryData
                        {
                            Quantity = _ingotShopItem.Quantity,
                            IngotQuality = _ingotShopItem.QualityLevel,
                            DominantIngotType = _ingotShopItem.CurrentIngotType
                        };
                        FSGSingleton<PlayerDataManager>.Instance.AddInventoryItem(inventoryData);
                    }, () =>
                    {
                        FSGSingleton<UIManager>.Instance.NotEnoughCurrencyPopupInstance.Show(true, Currency.Gem);
                    });
                }
                else
                {
                    FSGSingleton<UIManager>.Instance.NotEnoughStoragePopupInstance.Show(true);
                }
            }
            else if (_buildingShopItem != null)
            {
                // Buildings skip the storage check and charge the unit coin price once, with no
                // quantity factor.
                FSGSingleton<PlayerDataManager>.Instance.UseCurrency(Currency.Coin, _buildingShopItem.UnitCoinPrice, () =>
                {
                    // A bought building starts at level one and idle.
                    PlayerData.BuildingData buildingData = new PlayerData.BuildingData
                    {
                        BuildingLevel = 1,
                        LevellingStartTimeMs = DateTime.UtcNow.Ticks,
                        CurrentBuilding = _buildingShopItem.BuildingId,
                        BuildingLevellingStatus = LevellingStatus.Idle
                    };
                    FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.BuildingDataItems.Add(buildingData);
                    FSGSingleton<GridManager>.Instance.RefreshWorldData();
                    FSGSingleton<CameraManager>.Instance.FocusOnBuilding(buildingData.CurrentBuilding);
                    FSGSingleton<OrderboardManager>.Instance.AddPurchaseBuildingEvent(_buildingShopItem.BuildingId);
                    // The Bladesmith2 tutorial step completes only after the smelt ore and smelter
                    // upgrade steps are done; completing it opens the order board screen.
                    if (gameDatas.HasSeenCollectedSmeltOreTutorial && gameDatas.HasUpgradedSmelterTutorial && !gameDatas.HasPurchasedBladesmith2Tutorial && buildingData.CurrentBuilding == Building.Bladesmith2)
                    {
                        gameDatas.HasPurchasedBladesmith2Tutorial = true;
                        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
                        FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("TutorialPurchasedBladesmith2");
                    }
                }, () =>
                {
                    FSGSingleton<UIManager>.Instance.NotEnoughCurrencyPopupInstance.Show(true, Currency.Coin);
                });
            }
            else
            {
                // Reached when confirm is pressed on an element that has no offer set.
                FSG.Log.FSGDebug.LogErrorFormat("Something went wrong here.");
            }
            // Runs after every confirmed attempt, including ones that fail for lack of currency or
            // storage. It resets every pooled element, which re-enables the button disabled above
            // and clears the confirm state.
            FSGSingleton<UIManager>.Instance.ShopScreenUIInstance.RefreshData();
        }
        else
        {
            // First click: arm the confirmation and show the localized confirm label in place of
            // the price; from here Update counts toward the timeout.
            _isShowingExtendedForUnlock = true;
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
            BuyButtonText.text = LocalizationManager.GetTermTranslation("ConfirmKey");
        }
    }

    /// <summary>
    /// Returns the first of Bladesmith2 through Bladesmith8, checked in that order, that has no
    /// building data, or None when all of them are owned. For example, owning Bladesmith2 and
    /// Bladesmith3 but not Bladesmith4 returns Bladesmith4, whether or not a later one is owned.
    /// </summary>
    private Building GetNextBladeSmithToBuy()
    {
        Building buildingType = Building.None;
        if (FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith2) == null)
        {
            buildingType = Building.Bladesmith2;
            return buildingType;
        }
        if (FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith3) == null)
        {
            buildingType = Building.Bladesmith3;
            return buildingType;
        }
        if (FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith4) == null)
        {
            buildingType = Building.Bladesmith4;
            return buildingType;
        }
        if (FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith5) == null)
        {
            buildingType = Building.Bladesmith5;
            return buildingType;
        }
        if (FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith6) == null)
        {
            buildingType = Building.Bladesmith6;
            return buildingType;
        }
        if (FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith7) == null)
        {
            buildingType = Building.Bladesmith7;
            return buildingType;
        }
        if (FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith8) == null)
        {
            buildingType = Building.Bladesmith8;
            return buildingType;
        }
        return buildingType;
        
    }

    /// <summary>
    /// Returns the element to a blank, hidden state with no offer, no currency icon, no visible
    /// section, an enabled button and no pending confirmation. The shop screen calls it on every
    /// pooled element before each redraw.
    /// </summary>
    internal void Reset()
    {
        _oreShopItem = null;
        _ingotShopItem = null;
        _buildingShopItem = null;
        gameObject.SetActive(false);
        CoinCostImage.enabled = false;
        GemCostImage.enabled = false;
        BuyButton.interactable = true;
        _elapsedTimeShowingExtended = 0;
        _isShowingExtendedForUnlock = false;
        OreSectionParent.gameObject.SetActive(false);
        IngotSectionParent.gameObject.SetActive(false);
        BuildingSectionParent.gameObject.SetActive(false);
    }

    internal void InitOreShopItem(OreShopData.OreShopItem oreShopItem)
    {
        _oreShopItem = oreShopItem;
        CoinCostImage.enabled = true;
        // Passing false for worldPositionStays keeps the widget's local layout values, so it sits
        // in the same place inside each section.
        CommonSectionParent.SetParent(OreSectionParent.transform, false);
        OreSectionParent.gameObject.SetActive(true);
        name = string.Format("{0}", oreShopItem.CurrentOreType);
        OreQuantityText.text = string.Format("X{0}", oreShopItem.Quantity);
       
        // The price shown is the total for the stack, unit price times quantity, which matches the
        // amount charged on purchase.
        BuyButtonText.text = string.Format("{0}", oreShopItem.UnitCoinPrice * oreShopItem.Quantity);
        ItemImage.sprite = FSGSingleton<ResourceLoadingManager>.Instance.GetOreSprite(oreShopItem.CurrentOreType);
        OreDescriptionText.text = LocalizationManager.GetTermTranslation(oreShopItem.DescriptionKey);
        OreTypeText.text = LocalizationManager.GetTermTranslation(oreShopItem.CurrentOreType.Description());

        // A player below the offer's minimum rank gets no buy button, and the rank text names the
        // required rank. A player at or above it gets an empty rank text.
        bool playerHasRank = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank >= oreShopItem.MinimumPlayerRank;
        BuyButton.gameObject.SetActive(playerHasRank);
        MinPlayerRankText.text = playerHasRank ? string.Empty : string.Format(LocalizationManager.GetTermTranslation("NotHighRankEnoughToBuy"), LocalizationManager.GetTermTranslation(oreShopItem.MinimumPlayerRank.Description()));
        gameObject.SetActive(true);
    }

    internal void InitIngotShopItem(IngotShopData.IngotShopItem ingotShopItem)
    {
        GemCostImage.enabled = true;
        _ingotShopItem = ingotShopItem;
        CommonSectionParent.SetParent(IngotSectionParent.transform, false);
        IngotSectionParent.gameObject.SetActive(true);

        IngotQuantityText.text = string.Format("X{0}", ingotShopItem.Quantity);
        IngotQualityText.text = string.Format("Quality: {0}", ingotShopItem.QualityLevel);
        name = string.Format("{0}_{1}", ingotShopItem.CurrentIngotType, ingotShopItem.QualityLevel);
        // Gem cost for the whole stack before any event sale.
        int ingotCost = ingotShopItem.UnitGemPrice * ingotShopItem.Quantity;
        // During an ore event, the price is divided by the configured multiplier. For
        // example, 100 gems with a multiplier of 2 shows and charges 50.
        if (FSGSingleton<GameEventsManager>.Instance.IsOreEventInProgress)
        {
            ingotCost = Convert.ToInt32(ingotCost / FSGSingleton<SettingsManager>.Instance.GameDataInstance.GameDataValues["OreEventIngotsShopCostSaleMultiplier"]);
        }
        // Stored so OnBuyButtonClicked charges this exact figure instead of recomputing it.
        _ingotCost = ingotCost;
        BuyButtonText.text = string.Format("{0}", ingotCost);
        IngotDescriptionText.text = LocalizationManager.GetTermTranslation(ingotShopItem.DescriptionKey);
        ItemImage.sprite = FSGSingleton<ResourceLoadingManager>.Instance.GetIngotSprite(ingotShopItem.CurrentIngotType);
        IngotTypeText.text = LocalizationManager.GetTermTranslation(ingotShopItem.CurrentIngotType.Description());

        bool playerHasRank = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank >= ingotShopItem.MinimumPlayerRank;
        BuyButton.gameObject.SetActive(playerHasRank);
        MinPlayerRankText.text = playerHasRank ? string.Empty : string.Format(LocalizationManager.GetTermTranslation("NotHighRankEnoughToBuy"), LocalizationManager.GetTermTranslation(ingotShopItem.MinimumPlayerRank.Description()));
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Offers the next unowned bladesmith, or a sold-out entry when GetNextBladeSmithToBuy finds
    /// none left.
    /// </summary>
    internal void InitBladesmithData()
    {
        gameObject.SetActive(true);
        name = "BladesmithShopItem";
        CommonSectionParent.SetParent(BuildingSectionParent.transform, false);
        BuildingSectionParent.gameObject.SetActive(true);
        Building nextBuilding = GetNextBladeSmithToBuy();
        // Built only to pick a sprite and never added to player data. When none is left to buy,
        // Bladesmith1 is used for the sprite and Bladesmith2 for the shop data lookup, so both
        // calls still receive a real building.
        var ownedBuildingData = new PlayerData.BuildingData
        {
            BuildingLevel = 1,
            BuildingLevellingStatus = LevellingStatus.Idle,
            CurrentBuilding = nextBuilding == Building.None ? Building.Bladesmith1 : nextBuilding 
        };
        _buildingShopItem = FSGSingleton<SettingsManager>.Instance.BuildingShopDataInstance.BuildingShopItems[nextBuilding == Building.None ? Building.Bladesmith2 : nextBuilding];
        ItemImage.sprite = FSGSingleton<ResourceLoadingManager>.Instance.GetBuildingSprite(ownedBuildingData);
        BuildingNameText.text = LocalizationManager.GetTermTranslation("BladesmithBuildingKey");
        //We reached the max amount of bladesmith
        if (nextBuilding == Building.None)
        {
            // Sold out: the build time and buy button are hidden, the owned text shows the maximum
            // over the maximum, and the coin icon stays off as Reset left it.
            BuildingTimeText.text = string.Empty;
            BuildingTimeSection.SetActive(false);
            BuyButton.gameObject.SetActive(false);
            MinPlayerRankText.text = string.Empty;
            BuildingDescriptionText.text = string.Empty;
            BuildingOwnedText.text = string.Format(LocalizationManager.GetTermTranslation("OwnedKey"), GameConstants.MAX_BLADESMITHS, GameConstants.MAX_BLADESMITHS);
            BuyButtonText.text = string.Format("{0}", LocalizationManager.GetTermTranslation("NotAvailableKey"));
        }
        else
        {
            CoinCostImage.enabled = true;
            bool playerHasRank = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank >= _buildingShopItem.MinimumPlayerRank;
            // The owned count is one less than the number GetNumberForString gives for the next
            // building's name, shown out of MAX_BLADESMITHS.
            BuildingOwnedText.text = string.Format(LocalizationManager.GetTermTranslation("OwnedKey"), GameConstants.GetNumberForString(nextBuilding.ToString()) - 1, GameConstants.MAX_BLADESMITHS);
            BuyButton.gameObject.SetActive(playerHasRank);
            BuyButtonText.text = _buildingShopItem.UnitCoinPrice.ToString();
            BuildingDescriptionText.text = LocalizationManager.GetTermTranslation(_buildingShopItem.DescriptionKey);
            BuildingTimeSection.SetActive(true);
            BuildingTimeText.text = GameConstants.ShortTimeFormat(_buildingShopItem.BuildTimeSeconds);
            MinPlayerRankText.text = playerHasRank ? string.Empty : string.Format(LocalizationManager.GetTermTranslation("NotHighRankEnoughToBuy"), LocalizationManager.GetTermTranslation(_buildingShopItem.MinimumPlayerRank.Description()));
        }
    }

    /// <summary>
    /// Offers the single Smelter2 building. If the player already owns Smelter2, the entry shows as
    /// sold out with 2 of 2 owned and no coin icon; otherwise it shows 1 of 2 with its price, build
    /// time and rank gate.
    /// </summary>
    internal void InitSmelterBuildingItem()
    {
        name = "SmelterShopItem";
        gameObject.SetActive(true);
        CommonSectionParent.SetParent(BuildingSectionParent.transform, false);
        BuildingSectionParent.gameObject.SetActive(true);
        // Used only to choose the sprite; never added to player data.
        var ownedBuildingData = new PlayerData.BuildingData
        {
            BuildingLevel = 1,
            CurrentBuilding = Building.Smelter2,
            BuildingLevellingStatus = LevellingStatus.Idle
        };
        ItemImage.sprite = FSGSingleton<ResourceLoadingManager>.Instance.GetBuildingSprite(ownedBuildingData);
        _buildingShopItem = FSGSingleton<SettingsManager>.Instance.BuildingShopDataInstance.BuildingShopItems[Building.Smelter2];
        BuildingNameText.text = LocalizationManager.GetTermTranslation("SmelterBuildingKey");
        if (FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Smelter2) != null)
        {
            BuildingTimeText.text = string.Empty;
            BuildingTimeSection.SetActive(false);
            BuyButton.gameObject.SetActive(false);
            MinPlayerRankText.text = string.Empty;
            BuildingDescriptionText.text = string.Empty;
            BuildingOwnedText.text = string.Format(LocalizationManager.GetTermTranslation("OwnedKey"), 2, 2);
            BuyButtonText.text = string.Format("{0}", LocalizationManager.GetTermTranslation("NotAvailableKey"));
        }
        else
        {
            bool playerHasRank = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank >= _buildingShopItem.MinimumPlayerRank;
            CoinCostImage.enabled = true;
            BuyButton.gameObject.SetActive(playerHasRank);
            BuyButtonText.text = _buildingShopItem.UnitCoinPrice.ToString();
            BuildingDescriptionText.text = LocalizationManager.GetTermTranslation(_buildingShopItem.DescriptionKey);
            BuildingOwnedText.text = string.Format(LocalizationManager.GetTermTranslation("OwnedKey"), 1, 2);
            BuildingTimeSection.SetActive(true);
            BuildingTimeText.text = GameConstants.ShortTimeFormat(_buildingShopItem.BuildTimeSeconds);
            MinPlayerRankText.text = playerHasRank ? string.Empty : string.Format(LocalizationManager.GetTermTranslation("NotHighRankEnoughToBuy"), LocalizationManager.GetTermTranslation(_buildingShopItem.MinimumPlayerRank.Description()));
        }
    }
}
