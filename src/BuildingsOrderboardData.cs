/*
 * Parses the building order board CSV into BuildingOrders, keyed by row position below the header.
 * Each non-blank row becomes a BuildingOrder, read by splitting on commas and taking the columns
 * in a fixed order.
 */
using System;
using System.Collections.Generic;
using FSG.Util.Helpers;
using UnityEngine;

[System.Serializable]
public class BuildingsOrderboardData : BaseSettings<BuildingsOrderboardData>
{
    public enum BuildingRequirementType
    {
        None,
        BuildingPurchase,
        BuildingUpgrade,
        PlayerRank
    }

    public class BuildingOrder
    {
        public int                      TaskIndex;
        public string                   TaskTitleKey;
        public string                   TaskDescriptionKey;
        public string                   TaskPreQuestDialogueKey;
        public string                   TaskPostQuestDialogueKey;
        public BuildingRequirementType  OrderType;
        public Building                 BuildingId;
        public int                      BuildingLevel;
        public PlayerRank               TargetPlayerRank;
        public int                      RewardGems;
        public int                      RewardCoins;
    }
    
    public Dictionary<int, BuildingOrder> BuildingOrders = new Dictionary<int, BuildingOrder>();

    public BuildingsOrderboardData()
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

            // Fields are split on every comma with no quoting, so a comma inside a text key shifts
            // later columns.
            var csvLine = currentLine.Split(',');

            int index = 0;

            // Every row must supply all columns, whatever its OrderType. BuildingId must be a
            // Building enum name, while TargetPlayerRank is a number cast to PlayerRank without a
            // range check. RewardCoins precedes RewardGems in the file. A missing column throws
            // IndexOutOfRangeException.
            var data = new BuildingOrder
            {
                TaskIndex = i - lineStartIndex,
                TaskTitleKey = csvLine[index++],
                TaskDescriptionKey = csvLine[index++],
                TaskPreQuestDialogueKey = csvLine[index++],
                TaskPostQuestDialogueKey = csvLine[index++],
                OrderType = (BuildingRequirementType)Enum.Parse(typeof(BuildingRequirementType), csvLine[index++]  ),
                BuildingId = (Building)Enum.Parse(typeof(Building), csvLine[index++]),
                BuildingLevel = int.Parse(csvLine[index++]),
                TargetPlayerRank = (PlayerRank)int.Parse(csvLine[index++]),
                RewardCoins = int.Parse(csvLine[index++]),
                RewardGems = int.Parse(csvLine[index++]),
            };
            
            BuildingOrders.Add(data.TaskIndex, data);
        }
    }

}
