/*
 * Parses the bladesmith order board CSV into BladesmithOrders, with one BladesmithOrder for each
 * non-blank data row. Each order is keyed by its row's position below the header.
 * DeserializeFromCSVString overrides the BaseSettings hook: it splits the text into lines with
 * SplitCSVString, skips the header, splits each row on commas, and reads the columns in a fixed
 * order.
 */
using System;
using System.Collections.Generic;
using FSG.Util.Helpers;


[System.Serializable]
public class BladesmithOrderboardData : BaseSettings<BladesmithOrderboardData>
{
    public enum BladesmithRequirementType
    {
        None,
        SellWeapon,
        CraftWeapon,
        UnlockRecipe,
        GiveWeapon
    }

    public class BladesmithOrder
    {
        public int                      TaskIndex;
        public string                   TaskTitleKey;
        public string                   TaskDescriptionKey;
        public string                   TaskPreQuestDialogueKey;
        public string                   TaskPostQuestDialogueKey;
        public BladesmithRequirementType OrderType;
        public string                   WeaponId;       //Type of weapon - should be from a list of Weapon ids - NOT current level
        public int                      Quantity;
        public int                      MinQuality;     // Only used for Crafting and Selling    
        public int                      RewardGems;
        public int                      RewardCoins;
    }

    public Dictionary<int, BladesmithOrder> BladesmithOrders = new Dictionary<int, BladesmithOrder>();

    public BladesmithOrderboardData()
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

            // Every comma splits, and there is no quoting, so a text key that contains a comma
            // would shift all later columns.
            var csvLine = currentLine.Split(',');

            int index = 0;

            // Columns must appear in this order, with RewardCoins read before RewardGems. A short
            // row throws IndexOutOfRangeException, and a bad number or enum name throws from
            // Parse. Extra columns are ignored.
            var data = new BladesmithOrder
            {
                TaskIndex = i - lineStartIndex,
                TaskTitleKey = csvLine[index++],
                TaskDescriptionKey = csvLine[index++],
                TaskPreQuestDialogueKey = csvLine[index++],
                TaskPostQuestDialogueKey = csvLine[index++],
                OrderType = (BladesmithRequirementType)Enum.Parse(typeof(BladesmithRequirementType), csvLine[index++]  ),
                WeaponId = csvLine[index++],
                Quantity = int.Parse(csvLine[index++]),
                MinQuality = int.Parse(csvLine[index++]),
                RewardCoins = int.Parse(csvLine[index++]),
                RewardGems = int.Parse(csvLine[index++]),
            };
            
            BladesmithOrders.Add(data.TaskIndex, data);
        }
    }

}
