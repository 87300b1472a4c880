/*
 * Loads the building shop catalogue from a settings CSV into a map from building to its shop item.
 * Each item holds a description key, minimum player rank, build time in seconds and coin price.
 * The single header row and any empty rows are skipped.
 */
using System.Collections.Generic;
using FSG.Util.Helpers;
using UnityEngine;

[System.Serializable]
public class BuildingShopData : BaseSettings<BuildingShopData> {
    #region Fields/Properties

    public Dictionary<Building, BuildingShopItem> BuildingShopItems = new Dictionary<Building, BuildingShopItem>();

    #endregion

    #region Private Methods

    protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal) {
        const int STARTINDEX = 1;
        string[] rows = StringHelpers.SplitCSVString(settingsCSV, isLocal);
        for (int i = STARTINDEX; i < rows.Length; i++) {
            string row = rows[i];
            if (string.IsNullOrEmpty(row)) {
                continue;
            }

            string[] columns = row.Split(new char[] { ',' });

            // Columns are the building enum name, description key, rank as an integer, build
            // seconds and coin price. Any parse failure throws and stops the load.
            BuildingShopItem buildingShopItem = new BuildingShopItem {
                BuildingId = (Building)System.Enum.Parse(typeof(Building), columns[0]),
                DescriptionKey = columns[1],
                MinimumPlayerRank = (PlayerRank)int.Parse(columns[2]),
                BuildTimeSeconds = int.Parse(columns[3]),
                UnitCoinPrice = int.Parse(columns[4]),
            };
            // Add throws on a building that is already present, so a repeated building ends the
            // load at that row. The level-up loaders in contrast log a repeat and skip it.
            BuildingShopItems.Add(buildingShopItem.BuildingId, buildingShopItem);
        }
    }
    #endregion

    #region Nested Classes

    public class BuildingShopItem {
        public Building BuildingId;
        public string DescriptionKey;
        public PlayerRank MinimumPlayerRank;
        public int BuildTimeSeconds;
        public int UnitCoinPrice;
    }
}
    #endregion
