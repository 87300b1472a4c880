/*
 * Maps game values to sprites: ingot, ore and currency types pick Inspector-assigned sprites,
 * building levels index a banner array, and building and weapon sprites are loaded by name from
 * Resources using paths built from their data. Each switch falls back to a default sprite and logs
 * an error for an unhandled value instead of returning null, while the Resources loads return null
 * when no asset sits at the built path. Weapons are validated first, and every problem found is
 * reported in one log message.
 */
using UnityEngine;
using UnityEngine.UI;
using FSG.Log;

public class ResourceLoadingManager : FSGSingleton<ResourceLoadingManager>
{

    [Header("Ingot Sprites")]
    public Sprite TinIngotSprite;
    public Sprite IronIngotSprite;
    public Sprite SteelIngotSprite;
    public Sprite BronzeIngotSprite;
    public Sprite CopperIngotSprite;

    [Header("MiniIngot Sprites")]
    public Sprite MiniTinIngotSprite;
    public Sprite MiniIronIngotSprite;
    public Sprite MiniSteelIngotSprite;
    public Sprite MiniBronzeIngotSprite;
    public Sprite MiniCopperIngotSprite;

    [Header("MiniIngot Sprites")]
    public Sprite GemSprite;
    public Sprite CoinSprite;
    public Sprite[] BannerLevels;

    [Header("Ore Sprites")]

    public Sprite LowGradeSprite;
    public Sprite MidGradeOreSprite;
    public Sprite HighGradeOreSprite;

    [Tooltip("Must be in the correct order")]
    public Sprite[] PlayerRankBadges;

    #region UI

    /// <summary>
    /// A None ingot hides the image instead of clearing its sprite; the GameObject is renamed
    /// either way, so the hierarchy shows the current type.
    /// </summary>
    public void SetIngotImage(Image ingotImage, IngotType ingotType, bool miniVersion)
    {
        if (ingotType == IngotType.None)
        {
            ingotImage.enabled = false;
            ingotImage.name = string.Format("> {0}", "-");
        }
        else
        {
            ingotImage.enabled = true;
            ingotImage.name = string.Format("> {0}", ingotType);
            ingotImage.sprite = GetIngotSprite(ingotType, miniVersion);
        }
    }

    public Sprite GetIngotSprite(IngotType ingotType, bool miniVersion = false)
    {
        switch (ingotType)
        {
            case IngotType.IronIngot:
                return miniVersion ? MiniIronIngotSprite : IronIngotSprite;
            case IngotType.BronzeIngot:
                return miniVersion ? MiniBronzeIngotSprite : BronzeIngotSprite;
            case IngotType.CopperIngot:
                return miniVersion ? MiniCopperIngotSprite : CopperIngotSprite;
            case IngotType.SteelIngot:
                return miniVersion ? MiniSteelIngotSprite : SteelIngotSprite;
            case IngotType.TinIngot:
                return miniVersion ? MiniTinIngotSprite : TinIngotSprite;
        }

        // Unknown types, including None, get the full-size tin sprite whatever miniVersion says.
        Debug.LogErrorFormat("No support for Ingot {0}", ingotType); return TinIngotSprite;
    }

    /// <summary>
    /// Currencies other than Coin and Gem log an error and show the coin sprite.
    /// </summary>
    internal Sprite GetCurrencySprite(Currency currency)
    {
        switch (currency)
        {
            case Currency.Coin: return CoinSprite;
            case Currency.Gem: return GemSprite;
            default:
                FSGDebug.LogErrorFormat("Currency {0} is not supported", currency); return CoinSprite;
        }
    }

    public Sprite GetOreSprite(OreType oreType)
    {
        switch (oreType)
        {
            case OreType.LowGrade:
                return LowGradeSprite;
            case OreType.MidGrade:
                return MidGradeOreSprite;
            case OreType.HighGrade:
                return HighGradeOreSprite;
        }
        Debug.LogErrorFormat("No support for ore {0}", oreType); return LowGradeSprite;
    }

    public Sprite GetBuildingLevelSprite(int level)
    {
        // Out-of-range levels are logged and treated as 0, which the clamp then maps to the first
        // banner: with five banners, level 3 gives index 2, while level 0 or 9 gives index 0. The
        // array must hold at least one sprite.
        if (level < 1 || level > BannerLevels.Length)
        {
            FSGDebug.LogWarningFormat("Invalid level request {0}. Will return 0.", level);
            level = 0;
        }
        var adjustedLevel = Mathf.Clamp(level - 1, 0, BannerLevels.Length - 1); // Level 0 starts as a BannerLevel 1 since level 0 is when the World is brand new.
        return BannerLevels[adjustedLevel];
    }

    public Sprite GetBuildingSprite(PlayerData.BuildingData buildingData)
    {
        string buildingPath = GetBuildingPath(buildingData);
        return Resources.Load<Sprite>(buildingPath);
    }

    string GetBuildingPath(PlayerData.BuildingData buildingData)
    {
        const string buildingFolder = "Buildings";
        // Every idle building loads its Level1 sprite whatever its actual level, because
        // buildingLevel is fixed at 1; any other status loads the _Upgrading sprite. The name part
        // is the building enum name after GameConstants.RemoveNumbersFromString.
        if (buildingData.BuildingLevellingStatus == LevellingStatus.Idle)
        {
            int buildingLevel = 1;
            return string.Format("{2}/{0}_Level{1}", GameConstants.RemoveNumbersFromString(buildingData.CurrentBuilding.ToString()), buildingLevel, buildingFolder);
        }
        
        return string.Format("{1}/{0}_Upgrading", GameConstants.RemoveNumbersFromString(buildingData.CurrentBuilding.ToString()), buildingFolder);
    }

    public Sprite LoadWeaponSprite(Weapon weapon)
    {
        // Returns null without touching Resources when the weapon fails validation.
        if (CheckWeaponDataSanity(weapon))
        {
            string weaponPath = GetWeaponPath(weapon);
            return Resources.Load<Sprite>(weaponPath);
        }

        return null;
    }
    #endregion

    #region Weapon

    bool CheckWeaponDataSanity(Weapon weapon)
    {
        // Messages accumulate so one log lists every problem found, and the weapon counts as valid
        // only when none were added.
        string errorMessage = string.Empty;

        if (weapon.CurrentWeaponType == WeaponType.None)
        {
            errorMessage += string.Format("{0} is not a valid weapon name \n", weapon.CurrentWeaponType);
        }

        if (weapon.WeaponMaterialType == WeaponMaterial.None)
        {
            errorMessage += string.Format("{0} is not a valid weapon material. \n", weapon.WeaponMaterialType);
        }

        if (weapon.Quality < GameConstants.MIN_MATERIAL_QUALITY || weapon.Quality > GameConstants.MAX_MATERIAL_QUALITY)
        {
            errorMessage += string.Format("{0} is not a valid weapon quality (Must be between {1} and {2}).", weapon.Quality, GameConstants.MIN_MATERIAL_QUALITY, GameConstants.MAX_MATERIAL_QUALITY);
        }

        bool isValidWeapon = string.IsNullOrEmpty(errorMessage);

        if (!isValidWeapon)
        {
            FSGDebug.LogErrorFormat("{0}", errorMessage);
        }

        return isValidWeapon;
    }

    private string GetWeaponPath(Weapon weaponData)
    {
        // Builds Weapons/<type>/<type>_<material>_<n>, where n is NormalizedQuality; for example
        // quality 7 gives suffix 2.
        return string.Format("{0}/{1}/{1}_{2}_{3}", "Weapons", weaponData.CurrentWeaponType, weaponData.WeaponMaterialType, weaponData.NormalizedQuality);
    }

    #endregion
}
