/*
 * Parses the smelter order board CSV into SmelterOrders, keyed by row position below the header.
 * Each non-blank row is split on commas and read in a fixed column order into a SmelterOrder. That
 * order holds text keys, a requirement type, ore and ingot types, a quantity, a minimum quality
 * and rewards.
 */
using System;
using System.Collections.Generic;
using FSG.Util.Helpers;

[System.Serializable]
public class SmelterOrderboardData : BaseSettings<SmelterOrderboardData>
{
    public enum SmelterRequirementType
    {
        None,
        SellIngot,
        CraftIngot,
        SmeltOre,
        PurchaseOre,
        GiveIngot
    }

    public class SmelterOrder
    {
        public int                      TaskIndex;
        public string                   TaskTitleKey;
        public string                   TaskDescriptionKey;
        public string                   TaskPreQuestDialogueKey;
        public string                   TaskPostQuestDialogueKey;
        public SmelterRequirementType   OrderType;
        public OreType                  OreRequirement;
        public IngotType                IngotRequirement;
        public int                      Quantity;
        public int                      MinQuality;         // Only used for Crafting and Selling    
        public int                      RewardGems;
        public int                      RewardCoins;
    }

    public Dictionary<int, SmelterOrder>  SmelterOrders = new Dictionary<int, SmelterOrder>();

    public SmelterOrderboardData()
    {
    }

    protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal)
    {
        const int lineStartIndex = 1;
       
        var lines = settingsCSV.SplitCSVString(isLocal);
        
        for(int i = lineStartIndex; i < lines.Length; i++)
        {
            string currentLine = lines[i];

            if (string.IsNullOrEmpty(currentLine))
                continue;

            // There is no quoting, so a comma inside a text key shifts every later column.
            var csvLine = currentLine.Split(',');

            int index = 0;

            // Every row must hold valid OreType and IngotType names, whatever its OrderType,
            // because both are parsed unconditionally and Enum.Parse throws on an unknown name.
            // RewardCoins is read before RewardGems. A row with too few columns throws
            // IndexOutOfRangeException.
            var data = new SmelterOrder
            {
                TaskIndex = i - lineStartIndex,
                TaskTitleKey = csvLine[index++],
                TaskDescriptionKey = csvLine[index++],
                TaskPreQuestDialogueKey = csvLine[index++],
                TaskPostQuestDialogueKey = csvLine[index++],
                OrderType = (SmelterRequirementType)Enum.Parse(typeof(SmelterRequirementType), csvLine[index++]  ),
                OreRequirement = (OreType)Enum.Parse(typeof(OreType), csvLine[index++]),
                IngotRequirement = (IngotType)Enum.Parse(typeof(IngotType), csvLine[index++]),
                Quantity = int.Parse(csvLine[index++]),
                MinQuality = int.Parse(csvLine[index++]),
                RewardCoins = int.Parse(csvLine[index++]),
                RewardGems = int.Parse(csvLine[index++]),
            };
            
            SmelterOrders.Add(data.TaskIndex, data);
        }
    }

}
