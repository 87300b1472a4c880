/*
 * Keeps the crafting mini game's float tuning values in MiniGameDataValues, keyed by the string
 * constants declared here. The constructor gives each constant a default. DeserializeFromCSVString
 * then overlays CSV rows of the form "label,value": a known label overwrites its default, and an
 * unknown label is added with a warning. Values the CSV omits keep their defaults, so the
 * dictionary is always fully populated after construction.
 */
using System.Collections.Generic;
using System.Globalization;
using FSG.Util.Helpers;


[System.Serializable]
public class CraftingMiniGameData : BaseSettings<CraftingMiniGameData>
{
    // Change these to match types in CSV to load data
    public const string COINS_PER_SECOND             = "CoinsPerSeconds";
    
    /// <summary>
    /// Label-to-value table that callers index with the constants. It is filled by the constructor
    /// and overwritten in place by the CSV loader.
    /// </summary>
    public Dictionary<string, float> MiniGameDataValues;

    public const string QUALITY_MODIFIER_COST       = "QualityModifierCost";
    public const string EXTRA_WEIGHT_MODIFIER       = "ExtraWeightModifier";    // Affect the amount for each passing grind/forge act earn
    public const string GRIND_AFFECT_ON_WEIGHT      = "GrindAffectOnWeight";    // Affect the amount for the weight decrease
    public const string GRIND_ACTION_BASE_POINTS    = "GrindActionBasePoints";
    public const string FORGE_ACTION_BASE_POINTS    = "ForgeActionBasePoints";
    public const string BROKEN_WEAPON_MULTIPLIER    = "BrokenWeaponMultiplier";
    public const string WEAPON_DAMAGE_AFFECT        = "WeaponDamageAffect";
    public const string HAMMER_ACTION_BASE_POINTS   = "HammerActionBasePoints";
    public const string QUENCH_ACTION_BASE_POINTS   = "QuenchActionBasePoints";
    public const string QUALITY_DURABILITY_MODIFIER = "QualityDurabilityModifier";
    public const string WEAPON_SALE_INFLUENCE_BRONZE = "WeaponSaleInfluenceBronze";
    public const string WEAPON_SALE_INFLUENCE_IRON   = "WeaponSaleInfluenceIron";
    public const string WEAPON_SALE_INFLUENCE_STEEL  = "WeaponSaleInfluenceSteel";
    public const string FORGE_GOAL_MISSED_MULTIPLIER = "ForgeGoalMissedMultiplier";
    public const string QUENCH_GOAL_MISSED_MULTIPLIER   = "QuenchGoalMissedMultiplier";
    public const string HAMMER_MAX_MULTIPLIER           = "HammerMaximumMultiplier";
    /// <summary>
    /// Hammer durability, quench rating and forge rating each have one entry per metal (bronze,
    /// iron, copper, steel). Scale odds below have no copper entry.
    /// </summary>
    public const string BRONZE_HAMMER_DURABILITY        = "BronzeHammerDurability";
    public const string IRON_HAMMER_DURABILITY          = "IronHammerDurability";
    public const string COPPER_HAMMER_DURABILITY        = "CopperHammerDurability";
    public const string STEEL_HAMMER_DURABILITY         = "SteelHammerDurability";
    public const string BRONZE_QUENCH_RATING            = "BronzeQuenchRating";
    public const string IRON_QUENCH_RATING              = "IronQuenchRating";
    public const string COPPER_QUENCH_RATING            = "CopperQuenchRating";
    public const string STEEL_QUENCH_RATING             = "SteelQuenchRating";
    public const string BRONZE_FORGE_RATING             = "BronzeForgeRating";
    public const string IRON_FORGE_RATING               = "IronForgeRating";
    public const string COPPER_FORGE_RATING             = "CopperForgeRating";
    public const string STEEL_FORGE_RATING              = "SteelForgeRating";
    public const string IRON_SCALE_ODDS                 = "IronScaleOdds";
    public const string STEEL_SCALE_ODDS                = "SteelScaleOdds";
    public const string BRONZE_SCALE_ODDS               = "BronzeScaleOdds";
    /// <summary>
    /// Six reward multipliers, one per outcome named in each key. Their defaults range from 0.55 to
    /// 1.2.
    /// </summary>
    public const string REWARD_FAILED_CRAFTING_MULTIPLIER = "RewardFailedCraftingMultiplier";
    /// <summary>
    /// The CSV label is this string, which lacks the "Multiplier" suffix of the constant's name. A
    /// row must use "RewardFailedDurabilityTest" to override it.
    /// </summary>
    public const string REWARD_FAILED_DURABILITY_MULTIPLIER = "RewardFailedDurabilityTest";
    public const string REWARD_DAMAGED_DURABILITY_FAILED_SHARPNESS_MULTIPLIER = "RewardDamageDurabilityFailedSharpness";
    public const string REWARD_DAMAGED_DURABILITY_PASSED_SHARPNESS_MULTIPLIER = "RewardDamageDurabilityPassedSharpness";
    public const string REWARD_NO_DAMAGE_DURABILITY_FAILED_SHARPNESS_MULTIPLIER = "RewardNoDamageDurabilityFailedSharpness";
    public const string REWARD_NO_DAMAGE_DURABILITY_PASSED_SHARPNESS_MULTIPLIER = "RewardNoDamageDurabilityPassedSharpness";
    

    public CraftingMiniGameData()
    {
        // Defaults for all keys. A CSV row with the same label replaces the value rather than
        // adding a second entry.
        Dictionary<string, float> data = new Dictionary<string, float>
        {
            { COINS_PER_SECOND, 300 },
            { QUALITY_MODIFIER_COST, 3 },
            { GRIND_ACTION_BASE_POINTS, 4 },
            { FORGE_ACTION_BASE_POINTS, 1 },
            { HAMMER_ACTION_BASE_POINTS, 2 },
            { QUENCH_ACTION_BASE_POINTS, 3 },
            { EXTRA_WEIGHT_MODIFIER, 0.25f },
            { GRIND_AFFECT_ON_WEIGHT, 0.15f },
            { BROKEN_WEAPON_MULTIPLIER, 0.5f },
            { WEAPON_DAMAGE_AFFECT, 0.9f },
            { QUALITY_DURABILITY_MODIFIER, 3 },
            { WEAPON_SALE_INFLUENCE_BRONZE, 0.6f },
            { WEAPON_SALE_INFLUENCE_IRON, 10 },
            { WEAPON_SALE_INFLUENCE_STEEL, 25 },
            { FORGE_GOAL_MISSED_MULTIPLIER, 2 },
            { QUENCH_GOAL_MISSED_MULTIPLIER, 2 },
            { HAMMER_MAX_MULTIPLIER, 2 },
            {BRONZE_HAMMER_DURABILITY, 10 },
            {IRON_HAMMER_DURABILITY, 25 },
            {COPPER_HAMMER_DURABILITY, 8 },
            {STEEL_HAMMER_DURABILITY, 18 },
            {BRONZE_QUENCH_RATING, 15 },
            {IRON_QUENCH_RATING, 20 },
            {COPPER_QUENCH_RATING, 15 },
            {STEEL_QUENCH_RATING, 25 },
            {BRONZE_FORGE_RATING, 20 },
            {IRON_FORGE_RATING, 25 },
            {COPPER_FORGE_RATING, 20 },
            {STEEL_FORGE_RATING, 30 },
            {BRONZE_SCALE_ODDS, 1.5f },
            {IRON_SCALE_ODDS, 2f },
            {STEEL_SCALE_ODDS, 3f },
            {REWARD_FAILED_CRAFTING_MULTIPLIER, 0.55f},
            {REWARD_FAILED_DURABILITY_MULTIPLIER, 0.65f},
            {REWARD_DAMAGED_DURABILITY_FAILED_SHARPNESS_MULTIPLIER, 0.75f},
            {REWARD_DAMAGED_DURABILITY_PASSED_SHARPNESS_MULTIPLIER, 1.0f},
            {REWARD_NO_DAMAGE_DURABILITY_FAILED_SHARPNESS_MULTIPLIER, 0.85f},
            {REWARD_NO_DAMAGE_DURABILITY_PASSED_SHARPNESS_MULTIPLIER, 1.2f },
        };

        MiniGameDataValues = data;
    }

    protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal)
    {
        // Every line is read, including the first. A header line whose second field is not a
        // number is logged as a failed line instead of being skipped.
        var lines = settingsCSV.SplitCSVString(isLocal);

        foreach (var line in lines)
        {
            if (string.IsNullOrEmpty(line))
            {
                continue;
            }

            // A line without a comma has no second field and is logged as a failed line.
            var csvLine = line.Split(',');
            var csvLabel = csvLine[0];

            // Parsing uses invariant culture, so values need a decimal point regardless of device
            // locale. "0.25" parses as 0.25 on every device.
            if (csvLine.Length > 1 && float.TryParse(csvLine[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float value))
            {
                // Known labels overwrite in place. For example, "QualityModifierCost,5" changes
                // that value from 3 to 5.
                if (MiniGameDataValues.ContainsKey(csvLabel))
                {
                    MiniGameDataValues[csvLabel] = value;
                }
                else
                {
                    // A misspelt label lands here. It adds a separate entry and leaves the
                    // intended default unchanged, so this warning is the only sign of it.
                    MiniGameDataValues.Add(csvLabel, value);
                    FSG.Log.FSGDebug.LogWarningFormat("Data element {0} - {1} is not in default dictionary - adding now.", csvLabel, value );
                }
                
            }
            else
            {
                // The line is skipped, and any default for its label stays in effect.
                FSG.Log.FSGDebug.LogErrorFormat("Failed parsing line: {0}.", line);
            }
        }
    }
}
