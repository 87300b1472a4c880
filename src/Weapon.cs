/*
 * Holds one weapon's serializable definition and crafted state, with derived values computed from
 * tuning tables in SettingsManager. Extra-weight, sharpness and quality-bucket values are worked
 * out on each read, and craft time also reads which building GridManager has selected, so that
 * selection has to be made first.
 */
using FSG.Log;
using System;
using UnityEngine;

[Serializable]
public class Weapon
{

    public string WeaponId;

    public int CanUnlockAtRank;

    public string WeaponDescriptionKey;

    public WeaponType CurrentWeaponType;

    public WeaponMaterial WeaponMaterialType;

    public string PreviousWeaponId;

    public string NextWeaponId;

    public float WeaponDamage;
    public float BaseFixedWeight;
    public float BaseAccuracy;
    public float BaseSharpness;
    public float MaxSharpness;
    public float BaseDurability;

    public float ForgeMinTaps;
    public float GrindMinSeconds;
    public float QuenchMinSeconds;
    public float HammeringMinTaps;

    public int RecipeCostGems;
    public int RecipeCostCoins;
    public int WeaponXPBase;

    public float FinalCraftTimeSeconds;

    /// <summary>
    /// Defaults to 1; ResourceLoadingManager checks it against the GameConstants quality bounds
    /// before loading a sprite.
    /// </summary>
    public int Quality = 1;

    public int ResaleValueCoins;

    public bool IsBroken = false;

    public int IngotQuantityUsed;

    public IngotType Minor1IngotType = IngotType.None;
    public IngotType Minor2IngotType = IngotType.None;
    public IngotType DominantIngotType;
    public int IngotQuantity;

    public int IngotExtraWeightQuantity
    {
        get
        {
            // Rounded up: 5 ingots with a modifier of 0.3 give 1.5, so 2 extra.
            return Mathf.CeilToInt(this.IngotQuantity * FSGSingleton<SettingsManager>.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["ExtraWeightModifier"]);
        }
    }

    public bool HasUsedExtraWeight
    {
        get
        {
            // True only when more ingots were used than the base quantity.
            return this.IngotQuantityUsed > this.IngotQuantity;
        }
    }

    public float FinalMaxSharpness
    {
        get
        {
            // Grows linearly with Quality; for example MaxSharpness 10, Quality 3 and a modifier
            // of 0.5 give 11.5.
            return this.MaxSharpness + (Quality * FSGSingleton<SettingsManager>.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["QualityDurabilityModifier"]);
        }
    }

    public float GetTotalCraftTime()
    {
        // Uses the currently selected building, not anything stored on the weapon; the level table
        // is indexed by that building and then by its level, and player data must exist for it. A
        // FinalCraftTimeSeconds of 60 with a multiplier of 0.8 gives 48.
        PlayerData.BuildingData bladesmithDataValue = FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding);

        var bladesmithLevelData = FSGSingleton<SettingsManager>.Instance.BladesmithLevelUpDataInstance.BladesmithLevelUpDatas[FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding];
        var bladesmithLevelUpData = bladesmithLevelData[bladesmithDataValue.BuildingLevel];

        float timeMultiplier = bladesmithLevelUpData.TimeMultiplier;
        float finalCraftTimeSeconds = FinalCraftTimeSeconds * timeMultiplier;

        return finalCraftTimeSeconds;
    }

    public override string ToString()
    {
        return string.Format("<color=#FFFFFF>{0}.</color>\n CanUnlockAtLevel: <color=#FFFFFF>{1}</color>. CurrentWeaponType: <color=#FFFFFF>{2}</color>. \n GrindTime: <color=#FFFFFF>{3}</color>. QuenchTime: <color=#FFFFFF>{4}</color>. HammeringTime: <color=#FFFFFF>{5}</color> ForgeTemperature: <color=#FFFFFF>{6}</color>. \nIngotType: <color=#FFFFFF>{7}</color>. IngotQuantity: <color=#FFFFFF>{8}</color>  Quality: <color=#FFFFFF>{9}</color>  NormalizedQuality: <color=#FFFFFF>{10}</color>." , WeaponId, CanUnlockAtRank, CurrentWeaponType, GrindMinSeconds, QuenchMinSeconds, HammeringMinTaps, ForgeMinTaps, DominantIngotType, IngotQuantity, Quality, NormalizedQuality);
    }

    public int NormalizedQuality
    {
        get
        {
            // Ceiling of Quality divided by 5: 1 to 5 give 1, 6 gives 2, 12 gives 3, and 0 gives
            // 0.
            if (Quality % 5 == 0)
            {
                return Quality / 5;
            }

            return Quality / 5 + 1;
        }
    }

    public int CoinReward { get; internal set; }
}
