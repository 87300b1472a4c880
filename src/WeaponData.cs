/*
 * Builds the weapon catalogue from a CSV settings file, one Weapon per marked row, keyed by its
 * unique id. Row 0 is a header; each later row's first cell decides whether it loads. The
 * remaining cells are read left to right through a running column index. The last four columns
 * give ingot amounts, from which a single dominant ingot type and quantity are chosen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FSG.Log;
using FSG.Util.Helpers;
using UnityEngine;

[Serializable]
public class WeaponData : BaseSettings<WeaponData> {
    public Dictionary<string, Weapon> WeaponsData = new Dictionary<string, Weapon>();

    #region Serializers
    
    /// <summary>
    /// A loaded row needs 25 columns: marker, id, weapon type, description key, unlock rank,
    /// material, previous and next ids, XP base, forge taps, hammering taps, quench, grind, base
    /// and max sharpness, weight, durability, accuracy, craft time, coin and gem costs, then iron,
    /// steel, bronze and copper amounts. Fewer columns, a non-numeric value or an unknown enum name
    /// throws.
    /// </summary>
    protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal) {
        int startRow = 1;
		
        var parsedData = StringHelpers.SplitCSVString(settingsCSV, isLocal);
		
        for (int i = startRow; i < parsedData.Length; i++)
        {
            string line = parsedData[i];
           
            // Data lines
            if (string.IsNullOrEmpty(line))
                continue;
           
            var configPair = line.Split(new char[] { ',' });
           
            int columnIndex = 0;
            // This is a case-sensitive substring test. Any marker that holds an uppercase T loads,
            // while an empty or lowercase marker skips the row.
            bool isValidTestRow = configPair[columnIndex].Contains("T");
            ++columnIndex;
           
            if (!isValidTestRow)
                continue;
           
            string key = configPair[columnIndex];
            ++columnIndex;

            // The first row with an id wins. Later duplicates, including ids already present from
            // an earlier load, are logged and skipped.
            if (WeaponsData.ContainsKey(key))
            {
                FSGDebug.LogErrorFormat("There are more than 1 weapon with the name: {0}. Name must be unique.", key);
                continue;
            }

            var currentWeaponType = (WeaponType) Enum.Parse(typeof(WeaponType), configPair[columnIndex++]);
            var weaponDescriptionKey = configPair[columnIndex++];
            var canUnlockAtRank = int.Parse(configPair[columnIndex++]);
            var weaponMaterialType = (WeaponMaterial)Enum.Parse(typeof(WeaponMaterial), configPair[columnIndex++]);
            string previousWeaponId = configPair[columnIndex++]; 
            string nextWeaponId = configPair[columnIndex++]; 
            int weaponXPBase = int.Parse(configPair[columnIndex++]);
            int forgeMinTaps = int.Parse(configPair[columnIndex++]);
            int hammeringMinTaps = int.Parse(configPair[columnIndex++]);
            float quenchMinSeconds = float.Parse(configPair[columnIndex++], CultureInfo.InvariantCulture);
            
            float grindMinSeconds = float.Parse(configPair[columnIndex++], CultureInfo.InvariantCulture);
            float baseSharpness = float.Parse(configPair[columnIndex++], CultureInfo.InvariantCulture);
            float maxSharpness = float.Parse(configPair[columnIndex++], CultureInfo.InvariantCulture); 
            float baseFixedWeight = float.Parse(configPair[columnIndex++], CultureInfo.InvariantCulture);

            float baseDurability = float.Parse(configPair[columnIndex++], CultureInfo.InvariantCulture); 
            float baseAccuracy = float.Parse(configPair[columnIndex++], CultureInfo.InvariantCulture);
            float finalCraftTimeSeconds = float.Parse(configPair[columnIndex++], CultureInfo.InvariantCulture);
            // Costs may be fractional in the CSV and are rounded up, so 12.2 coins becomes 13.
            var recipeCostCoins = Mathf.CeilToInt(float.Parse(configPair[columnIndex++], CultureInfo.InvariantCulture));
            var recipeCostGems = Mathf.CeilToInt(float.Parse(configPair[columnIndex++], CultureInfo.InvariantCulture));
            
            var weapon = new Weapon()
            {
                WeaponId = key, 
                CurrentWeaponType = currentWeaponType,
                WeaponDescriptionKey = weaponDescriptionKey,
                CanUnlockAtRank = canUnlockAtRank,
                WeaponMaterialType = weaponMaterialType,
                PreviousWeaponId = previousWeaponId,
                NextWeaponId = nextWeaponId,
	            WeaponXPBase = weaponXPBase,
                ForgeMinTaps = forgeMinTaps,
                HammeringMinTaps = hammeringMinTaps,
                QuenchMinSeconds = quenchMinSeconds,
                GrindMinSeconds = grindMinSeconds,
                BaseSharpness = baseSharpness,
                MaxSharpness = maxSharpness,
                BaseFixedWeight = baseFixedWeight,
                BaseDurability = baseDurability,
                BaseAccuracy = baseAccuracy,
                FinalCraftTimeSeconds = finalCraftTimeSeconds,
                RecipeCostCoins = recipeCostCoins,
                RecipeCostGems = recipeCostGems
            };

            // Assume the all the weapons are either made of on material dominant.
            int iron = int.Parse(configPair[columnIndex++]);
            int steel = int.Parse(configPair[columnIndex++]);
            int bronze = int.Parse(configPair[columnIndex++]);
            int copper = int.Parse(configPair[columnIndex++]);
            
            // Only the first positive amount, in the order iron, steel, bronze, copper, is kept.
            // For iron 0, steel 0, bronze 4 and copper 2, the weapon gets BronzeIngot with
            // quantity 4. If all four are zero, DominantIngotType and IngotQuantity are not set
            // here.
            if (iron > 0)
            {
                weapon.DominantIngotType = IngotType.IronIngot;
                weapon.IngotQuantity = iron;
            }
            else if (steel > 0)
            {
                weapon.DominantIngotType = IngotType.SteelIngot;
                weapon.IngotQuantity = steel;
            }
            else if (bronze > 0)
            {
                weapon.DominantIngotType = IngotType.BronzeIngot;
                weapon.IngotQuantity = bronze;
            }
            else if (copper > 0)
            {
                weapon.DominantIngotType = IngotType.CopperIngot;
                weapon.IngotQuantity = copper;
            }
           
            // The key equals WeaponId, which is the id the duplicate check above looked for.
            WeaponsData.Add(weapon.WeaponId, weapon);
        }
    }
    
    #endregion
}
