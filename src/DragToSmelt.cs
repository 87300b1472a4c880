using System;
using System.Collections.Generic;
using System.Linq;
using FSG.Util.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The drag-to-smelt section of the smelter screen: the inventory, the three drop zones and a
/// preview of what the smelt gives. An ore or a weapon is smelted on its own; two or three pure
/// ingots of different metals are smelted together into one alloy ingot.
/// </summary>
public class DragToSmelt : MonoBehaviour
{
    #region Public Variables

    [Header("Inventory")]
    public InventoryUI InventoryUIInstance;

    [Header("Drop Zones")]
    public SmelterDropRegion Zone1DropRegion;
    public SmelterDropRegion Zone2DropRegion;
    public SmelterDropRegion Zone3DropRegion;

    [Header("Smelt Result")]
    public GameObject SmeltResultParentGo;
    public Image ResultDominantImage;
    public Image ResultMinor1Image;
    public Image ResultMinor2Image;
    public TextMeshProUGUI ResultNameText;
    public TextMeshProUGUI ResultQuantityText;
    public TextMeshProUGUI ResultQualityText;
    public TextMeshProUGUI SmeltTimeText;
    public Button StartSmeltingButton;

    #endregion

    #region Private Variables

    /// <summary>
    /// Slot of the current smelter that the section was opened for
    /// </summary>
    private int _smelterSlotId;

    /// <summary>
    /// The zones in zone order, so a SmeltingDropZone value indexes its region
    /// </summary>
    private SmelterDropRegion[] DropRegions
    {
        get
        {
            return new[] { Zone1DropRegion, Zone2DropRegion, Zone3DropRegion };
        }
    }

    #endregion

    #region WorkFlow Methods

    private void OnEnable()
    {
        StartSmeltingButton.onClick.AddListener(OnStartSmeltingButtonClicked);
    }

    private void OnDisable()
    {
        StartSmeltingButton.onClick.RemoveListener(OnStartSmeltingButtonClicked);
    }

    #endregion

    #region Public Callback(s)

    /// <summary>
    /// Shows or hides the section. Either way the items still in a zone go back to the inventory
    /// panel, so every opening starts with empty zones.
    /// </summary>
    public void Show(bool state, int smelterSlotId)
    {
        _smelterSlotId = smelterSlotId;

        var _dropRegions = DropRegions;
        for (int i = 0; i < _dropRegions.Length; i++)
        {
            _dropRegions[i].Reset();
            // Each region reports this zone back to RefreshSmeltResult.
            _dropRegions[i].CurrentSmeltingDropZone = (SmelterDropRegion.SmeltingDropZone)i;
        }

        gameObject.SetActive(state);

        if (state)
        {
            InventoryUIInstance.Refresh(true, true, OreType.All, IngotType.All, IngotType.All, IngotType.All);
            RefreshSmeltResult();
        }
    }

    /// <summary>
    /// Called by a drop region after an item was dropped on it. An item the zone refuses goes back
    /// to the inventory panel; an accepted one leaves the panel until its zone is reset.
    /// </summary>
    public void RefreshSmeltResult(SmelterDropRegion.SmeltingDropZone zone)
    {
        var _dropRegion = DropRegions[(int)zone];
        var _inventoryUIElement = _dropRegion.CurrentInventoryUIElement;

        if (_inventoryUIElement != null)
        {
            if (CanSmeltWith(_inventoryUIElement.InventoryDataRef, _dropRegion))
            {
                _inventoryUIElement.gameObject.SetActive(false);
            }
            else
            {
                FSG.Log.FSGDebug.LogFormat("{0} refused {1}", zone, _inventoryUIElement.InventoryDataRef);
                _dropRegion.Reset();
            }
        }

        RefreshSmeltResult();
    }

    #endregion

    #region Utility Methods

    /// <summary>
    /// An ore or a weapon is smelted on its own, so it needs the other zones empty. Ingots go in
    /// together, each a pure ingot of a metal no other zone holds; an alloyed ingot already carries
    /// its minor metals, so it can't take more. The same inventory stack can't fill two zones.
    /// </summary>
    private bool CanSmeltWith(PlayerData.InventoryData inventoryData, SmelterDropRegion dropRegion)
    {
        foreach (var _otherDropRegion in DropRegions)
        {
            if (_otherDropRegion == dropRegion || _otherDropRegion.CurrentInventoryUIElement == null)
            {
                continue;
            }

            var _otherInventoryData = _otherDropRegion.CurrentInventoryUIElement.InventoryDataRef;
            if (_otherInventoryData == inventoryData
                || !inventoryData.IsIngot
                || !_otherInventoryData.IsIngot
                || _otherInventoryData.DominantIngotType == inventoryData.DominantIngotType)
            {
                return false;
            }
        }

        return inventoryData.IsOre || inventoryData.IsWeapon || (inventoryData.IsIngot && inventoryData.IsPureIngot);
    }

    /// <summary>
    /// Items in the zones, in zone order
    /// </summary>
    private List<PlayerData.InventoryData> GetItemsToSmelt()
    {
        return DropRegions.Where(x => x.CurrentInventoryUIElement != null)
                          .Select(x => x.CurrentInventoryUIElement.InventoryDataRef)
                          .ToList();
    }

    /// <summary>
    /// What the items in the zones smelt into, as the slot data to store, or null when they make
    /// no smelt. An ore's ingots are only rolled when smelting starts. A weapon gives back the
    /// ingots it was made from, at its quality. Ingots give one ingot from one of each: copper and
    /// tin make bronze (the default prices agree: 150 + 100 = 250); any other mix keeps the first
    /// zone's metal as the dominant one and the others as its minor metals. The smelt time is the
    /// result's (or the ore's) time, scaled by the smelter's level.
    /// </summary>
    private PlayerData.SmelterSlotData GetSmeltResult()
    {
        var _itemsToSmelt = GetItemsToSmelt();
        if (_itemsToSmelt.Count == 0)
        {
            return null;
        }

        var _smelterSlotData = new PlayerData.SmelterSlotData { SlotId = _smelterSlotId };
        var _firstItem = _itemsToSmelt[0];
        string _smeltTimeKey;

        if (_firstItem.IsOre)
        {
            _smelterSlotData.OriginOre = _firstItem.OreType;
            _smeltTimeKey = _firstItem.OreType.ToString();
        }
        else if (_firstItem.IsWeapon)
        {
            var _weapon = _firstItem.WeaponRef;
            _smelterSlotData.OriginWeapon = _weapon;
            _smelterSlotData.DominantIngot = _weapon.DominantIngotType;
            _smelterSlotData.Minor1Ingot = _weapon.Minor1IngotType;
            _smelterSlotData.Minor2Ingot = _weapon.Minor2IngotType;
            // IngotQuantityUsed is only set once the weapon went through crafting.
            _smelterSlotData.Quantity = _weapon.IngotQuantityUsed > 0 ? _weapon.IngotQuantityUsed : _weapon.IngotQuantity;
            // A smelted-down weapon gives its ingots back at a share of its quality.
            _smelterSlotData.Quality = Mathf.CeilToInt(_weapon.Quality * FSGSingleton<SettingsManager>.Instance.GameDataInstance.GameDataValues[GameData.WEAPON_SMELT_QUALITY_MODIFIER]);
            _smeltTimeKey = _weapon.DominantIngotType.ToString();
        }
        else
        {
            if (_itemsToSmelt.Count < 2)
            {
                return null;
            }

            var _ingotTypes = _itemsToSmelt.Select(x => x.DominantIngotType).ToList();
            if (_ingotTypes.Count == 2 && _ingotTypes.Contains(IngotType.CopperIngot) && _ingotTypes.Contains(IngotType.TinIngot))
            {
                _smelterSlotData.DominantIngot = IngotType.BronzeIngot;
            }
            else
            {
                _smelterSlotData.DominantIngot = _ingotTypes[0];
                _smelterSlotData.Minor1Ingot = _ingotTypes[1];
                _smelterSlotData.Minor2Ingot = _ingotTypes.Count > 2 ? _ingotTypes[2] : IngotType.None;
            }

            _smelterSlotData.Quantity = 1;
            // Rounded up, as the bladesmith averages ingot quality.
            _smelterSlotData.Quality = Mathf.CeilToInt((float)_itemsToSmelt.Sum(x => x.IngotQuality) / _itemsToSmelt.Count);
            _smeltTimeKey = _smelterSlotData.DominantIngot.ToString();
        }

        _smelterSlotData.TotalSmeltTimeMs = FSGSingleton<SettingsManager>.Instance.SmeltTimeDataInstance.SmeltTimeDataValues[_smeltTimeKey] * _smelterSlotData.GetSmelterTimeMultiplier();
        // An ore event processes ore faster.
        if (_firstItem.IsOre && FSGSingleton<GameEventsManager>.Instance.IsOreEventInProgress)
        {
            _smelterSlotData.TotalSmeltTimeMs /= FSGSingleton<SettingsManager>.Instance.GameDataInstance.GameDataValues[GameData.ORE_EVENT_FASTER_ORE_PROCESSING_MULTIPLIER];
        }

        return _smelterSlotData;
    }

    /// <summary>
    /// Rolls the ingot type, count and quality of an ore smelt from the ore grade's odds
    /// </summary>
    private void RollOreSmeltResult(PlayerData.SmelterSlotData smelterSlotData)
    {
        var _oreSmeltingOdds = FSGSingleton<SettingsManager>.Instance.OreSmeltingOddsDataInstance.OreSmeltingOddsDataValues[smelterSlotData.OriginOre];

        smelterSlotData.DominantIngot = EnumHelpers.FromString<IngotType>(RollChance(_oreSmeltingOdds.IngotTypeChance));
        // The count and quality keys end in their value, e.g. IngotCount3 and Quality12.
        smelterSlotData.Quantity = GameConstants.GetNumberForString(RollChance(_oreSmeltingOdds.IngotsCountChance));
        smelterSlotData.Quality = GameConstants.GetNumberForString(RollChance(_oreSmeltingOdds.QualityChance));

        FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent(AnalyticsConstants.SMELT_RANDOM_ROLL, new Dictionary<string, object>()
        {
            { "OreType", smelterSlotData.OriginOre.ToString() },
            { "IngotType", smelterSlotData.DominantIngot.ToString() },
            { "Quantity", smelterSlotData.Quantity },
            { AnalyticsConstants.SMELT_INGOT_QUALITY, smelterSlotData.Quality }
        });
    }

    /// <summary>
    /// Picks a key with odds in proportion to its weight; keys weighted 0 or less never come up.
    /// </summary>
    private string RollChance(Dictionary<string, float> chances)
    {
        float _roll = UnityEngine.Random.Range(0f, chances.Values.Where(x => x > 0).Sum());
        string _pickedKey = null;

        foreach (var _chance in chances)
        {
            if (_chance.Value <= 0)
            {
                continue;
            }

            _pickedKey = _chance.Key;
            if (_roll < _chance.Value)
            {
                break;
            }
            _roll -= _chance.Value;
        }

        return _pickedKey;
    }

    /// <summary>
    /// The lowest and highest value among the keys that can come up, e.g. "1-4" for IngotCount1-4
    /// </summary>
    private string GetChanceRange(Dictionary<string, float> chances)
    {
        var _values = chances.Where(x => x.Value > 0).Select(x => GameConstants.GetNumberForString(x.Key)).ToList();
        return _values.Min() == _values.Max() ? _values.Min().ToString() : $"{_values.Min()}-{_values.Max()}";
    }

    /// <summary>
    /// Shows what the zones smelt into. For an ore that is each metal it can give with its chance,
    /// and the range of counts and qualities.
    /// </summary>
    private void RefreshSmeltResult()
    {
        var _smelterSlotData = GetSmeltResult();

        StartSmeltingButton.interactable = _smelterSlotData != null;
        SmeltResultParentGo.SetActive(_smelterSlotData != null);

        if (_smelterSlotData != null)
        {
            SmeltTimeText.text = $"{GameConstants.ShortTimeFormat(_smelterSlotData.TotalSmeltTimeMs)}";

            if (_smelterSlotData.OriginOre != OreType.None)
            {
                var _oreSmeltingOdds = FSGSingleton<SettingsManager>.Instance.OreSmeltingOddsDataInstance.OreSmeltingOddsDataValues[_smelterSlotData.OriginOre];
                var _ingotTypeChances = _oreSmeltingOdds.IngotTypeChance.Where(x => x.Value > 0).ToList();
                float _totalChance = _ingotTypeChances.Sum(x => x.Value);
                var _mostLikelyIngotType = EnumHelpers.FromString<IngotType>(_ingotTypeChances.OrderByDescending(x => x.Value).First().Key);

                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(ResultDominantImage, _mostLikelyIngotType, false);
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(ResultMinor1Image, IngotType.None, true);
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(ResultMinor2Image, IngotType.None, true);
                ResultNameText.text = string.Join("\n", _ingotTypeChances.Select(x => string.Format("{0} {1:0}%",
                    I2.Loc.LocalizationManager.GetTermTranslation(EnumHelpers.Description(EnumHelpers.FromString<IngotType>(x.Key))),
                    x.Value / _totalChance * 100)));
                ResultQuantityText.text = $"x{GetChanceRange(_oreSmeltingOdds.IngotsCountChance)}";
                ResultQualityText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("QualityKey"), GetChanceRange(_oreSmeltingOdds.QualityChance));
            }
            else
            {
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(ResultDominantImage, _smelterSlotData.DominantIngot, false);
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(ResultMinor1Image, _smelterSlotData.Minor1Ingot, true);
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(ResultMinor2Image, _smelterSlotData.Minor2Ingot, true);
                ResultNameText.text = I2.Loc.LocalizationManager.GetTermTranslation(EnumHelpers.Description(_smelterSlotData.DominantIngot));
                ResultQuantityText.text = $"x{_smelterSlotData.Quantity}";
                ResultQualityText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("QualityKey"), _smelterSlotData.Quality);
            }
        }

        // Tutorial steps smelting tin into bronze, then low grade ore: point at the first zone
        // until the zones hold the step's smelt, then at the start button.
        var _playerData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
        var _isSmeltTinStep = _playerData.HasSeenWeaponUnlockTutorial && !_playerData.HasSeenSmeltTinTutorial;
        var _isSmeltOreStep = _playerData.HasSeenBuyLowGradeOreTutorial && !_playerData.HasSeenSmeltOreTutorial;
        if (_isSmeltTinStep || _isSmeltOreStep)
        {
            var _isStepSmeltReady = _smelterSlotData != null && (_isSmeltTinStep ? _smelterSlotData.DominantIngot == IngotType.BronzeIngot && _smelterSlotData.OriginWeapon == null
                                                                                 : _smelterSlotData.OriginOre == OreType.LowGrade);
            FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(0, 60), _isStepSmeltReady ? StartSmeltingButton.transform : Zone1DropRegion.transform);
        }
    }

    #endregion

    #region Event Methods

    /// <summary>
    /// Uses one of each item in the zones, rolls an ore's ingots and hands the smelt to the slot
    /// </summary>
    private void OnStartSmeltingButtonClicked()
    {
        var _smelterSlotData = GetSmeltResult();
        if (_smelterSlotData == null)
        {
            return;
        }

        foreach (var _inventoryData in GetItemsToSmelt())
        {
            FSGSingleton<PlayerDataManager>.Instance.UseInventoryItem(_inventoryData, 1);
        }

        if (_smelterSlotData.OriginOre != OreType.None)
        {
            RollOreSmeltResult(_smelterSlotData);
        }

        // Ticks, as IsReadyToBeCollected reads it; the total time above is in seconds.
        _smelterSlotData.SmeltStartTimeMs = DateTime.UtcNow.Ticks;

        FSGSingleton<UIManager>.Instance.SmelterScreenUIInstance.StartSmelting(_smelterSlotData);
    }

    #endregion
}
