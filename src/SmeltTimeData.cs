/*
 * Holds smelt times and base sell prices keyed by ore grade or ingot type name, so both enums
 * share one key space. The constructor seeds defaults for three ore grades and five ingot types.
 * DeserializeFromCSVString then overwrites or extends them from rows of key, smelt time and sell
 * price. InventoryData.SellPrice reads BaseSellPriceDataValues for ores and ingots.
 */
using System;
using FSG.Util.Helpers;
using System.Collections.Generic;
using System.Globalization;
using FSG.Log;
using UnityEngine;

[Serializable]
public class SmeltTimeData : BaseSettings<SmeltTimeData> {
    public Dictionary<string,float> SmeltTimeDataValues;
    public Dictionary<string,int> BaseSellPriceDataValues;
    
    public SmeltTimeData() {
        var defaultSmeltTimeDataValues = new Dictionary<string, float>();
        defaultSmeltTimeDataValues.Add(OreType.LowGrade.ToString(), 1800);
        defaultSmeltTimeDataValues.Add(OreType.MidGrade.ToString(), 10800);
        defaultSmeltTimeDataValues.Add(OreType.HighGrade.ToString(), 21600);
		
        defaultSmeltTimeDataValues.Add(IngotType.CopperIngot.ToString(), 900);
        defaultSmeltTimeDataValues.Add(IngotType.TinIngot.ToString(), 1200);
        defaultSmeltTimeDataValues.Add(IngotType.BronzeIngot.ToString(), 1200);
        defaultSmeltTimeDataValues.Add(IngotType.IronIngot.ToString(), 1800);
        defaultSmeltTimeDataValues.Add(IngotType.SteelIngot.ToString(), 360);
        SmeltTimeDataValues = defaultSmeltTimeDataValues;
        
        
        // Base prices are per unit; SellPrice multiplies them by the stack quantity.
        var defaultBaseSellPriceDataValues = new Dictionary<string, int>();
        defaultBaseSellPriceDataValues.Add(OreType.LowGrade.ToString(), 100);
        defaultBaseSellPriceDataValues.Add(OreType.MidGrade.ToString(), 1000);
        defaultBaseSellPriceDataValues.Add(OreType.HighGrade.ToString(), 5000);
		
        defaultBaseSellPriceDataValues.Add(IngotType.CopperIngot.ToString(), 150);
        defaultBaseSellPriceDataValues.Add(IngotType.TinIngot.ToString(), 100);
        defaultBaseSellPriceDataValues.Add(IngotType.BronzeIngot.ToString(), 250);
        defaultBaseSellPriceDataValues.Add(IngotType.IronIngot.ToString(), 500);
        defaultBaseSellPriceDataValues.Add(IngotType.SteelIngot.ToString(), 1000);
        BaseSellPriceDataValues = defaultBaseSellPriceDataValues;
    }

    #region Serializers
    
    /// <summary>
    /// Each row after the header needs at least three columns. Time and price are parsed
    /// independently, so a bad value in one column logs an error and keeps that column's previous
    /// value while the other column still updates. Example: "IronIngot,2000,x" sets the iron time
    /// to 2000 and leaves its price at 500.
    /// </summary>
    protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal) {
        var parsedData = StringHelpers.SplitCSVString(settingsCSV, isLocal);
       
        for (int i = 1; i < parsedData.Length; i++)
        {
            string line = parsedData[i];
           
            // Data lines
            if (string.IsNullOrEmpty(line))
                continue;
           
            var configPair = line.Split(new [] { ',' });
            string key = configPair[0];
   

            float floatValue = 0f;

            // Smelt times.
            if (float.TryParse(configPair[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out floatValue))
            {
                // update our dic
                if (SmeltTimeDataValues.ContainsKey(key))
                {
                    SmeltTimeDataValues[key] = floatValue;
                }
                else
                {
                    // Unknown keys are added with a warning rather than rejected, so a misspelled
                    // name creates a new entry that lookups by enum name will not find.
                    SmeltTimeDataValues.Add(key, floatValue);
                    FSGDebug.LogWarningFormat("Data element {0} - {1} is not in default dictionary - adding now.", key, floatValue);
                }
            }
            else
            {
                FSGDebug.LogErrorFormat("Failed parsing line: {0} - {1}.", key, configPair[1]);
            }
            
            int intValue = 0;

            // Sell values.
            if (int.TryParse(configPair[2], out intValue))
            {
                // update our dic
                if (BaseSellPriceDataValues.ContainsKey(key))
                {
                    BaseSellPriceDataValues[key] = intValue;
                }
                else
                {
                    BaseSellPriceDataValues.Add(key, intValue);
                    FSGDebug.LogWarningFormat("Data element {0} - {1} is not in default dictionary - adding now.", key, intValue);
                }
            }
            else
            {
                FSGDebug.LogErrorFormat("Failed parsing line: {0} - {1}.", key, configPair[2]);
            }
        }
    }
    #endregion
}
