/*
 * Loads smelter upgrade levels from a settings CSV into a map from building to a map from level to
 * SmelterLevelData. Rows from index 3 on are parsed and empty rows are skipped. A repeated
 * building and level pair is logged and dropped, so the first row wins.
 */
using FSG.Log;
using FSG.Util.Helpers;
using System.Collections.Generic;
using System.Globalization;

public class SmelterLevelUpData : BaseSettings<SmelterLevelUpData> {
    #region Fields/Properties

    /// <summary>
    /// Filled only by the loader below and not cleared before it. A second load keeps the first
    /// entries and logs each of its rows as a duplicate.
    /// </summary>
    public Dictionary<Building, Dictionary<int, SmelterLevelData>> SmelterLevelUpDatas = new Dictionary<Building, Dictionary<int, SmelterLevelData>>();

    #endregion

    #region Private Methods

    protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal) {
        const int STARTINDEX = 3;
        string[] rows = StringHelpers.SplitCSVString(settingsCSV, isLocal);
        for (int i = STARTINDEX; i < rows.Length; i++) {
            string row = rows[i];
            if (string.IsNullOrEmpty(row)) {
                continue;
            }

            // Columns are the building enum name, level, cost, seconds, rank as an integer, tile
            // count, and a time multiplier parsed with the invariant culture. A parse failure or a
            // short row throws and stops the load, and a comma inside a field shifts every later
            // column.
            string[] columns = row.Split(new char[] { ',' });

            SmelterLevelData smelterLevelUpData = new SmelterLevelData {
                BuildingId = (Building)System.Enum.Parse(typeof(Building), columns[0]),
                BuildingLevel = int.Parse(columns[1]),
                CostToUpgrade = int.Parse(columns[2]),
                SecondsToUpgrade = int.Parse(columns[3]),
                MinPlayerRankToUnlockUpgrade = (PlayerRank)int.Parse(columns[4]),
                TileCount = int.Parse(columns[5]),
                TimeMultiplier = float.Parse(columns[6], CultureInfo.InvariantCulture),
            };
            if (SmelterLevelUpDatas.ContainsKey(smelterLevelUpData.BuildingId)) {
                Dictionary<int, SmelterLevelData> newLevelUpData = SmelterLevelUpDatas[smelterLevelUpData.BuildingId];
                // For example, two rows for the same building at level 2 keep the first row's data
                // and log the second.
                if (newLevelUpData.ContainsKey(smelterLevelUpData.BuildingLevel)) {
                    FSGDebug.LogErrorFormat("There are more than 1 Building with the name: {0} and level: {1}.", smelterLevelUpData.BuildingId, smelterLevelUpData.BuildingLevel);
                } else {
                    newLevelUpData.Add(smelterLevelUpData.BuildingLevel, smelterLevelUpData);
                }
            } else {
                Dictionary<int, SmelterLevelData> newLevelUpData = new Dictionary<int, SmelterLevelData> { { smelterLevelUpData.BuildingLevel, smelterLevelUpData } };
                SmelterLevelUpDatas.Add(smelterLevelUpData.BuildingId, newLevelUpData);
            }
        }
    }
    #endregion

    #region Struct

    /// <summary>
    /// Holds the same fields as the bladesmith data plus TileCount. It is a value type, so an entry
    /// looked up from the map is a copy.
    /// </summary>
    public struct SmelterLevelData {
        public int BuildingLevel;
        public Building BuildingId;
        public int CostToUpgrade;
        public int SecondsToUpgrade;
        public PlayerRank MinPlayerRankToUnlockUpgrade;
        public int TileCount;
        public float TimeMultiplier;

        public override string ToString() {
            // Unity rich-text color tags show each value in white wherever rich text is rendered.
            string returnString = string.Format("<color=#FFFFFF>{0}.</color>\n BuildingLevel: <color=#FFFFFF>{1}</color>.\n CostToUpgrade: <color=#FFFFFF>{2}</color>. SecondsToUpgrade: <color=#FFFFFF>{3}</color>. MinLevelToUnlockUpgrade: <color=#FFFFFF>{4}</color> \nTileCount: <color=#FFFFFF>{5}</color>. TimeMultiplier: <color=#FFFFFF>{6}</color>.\n",
                                                BuildingId, BuildingLevel, CostToUpgrade,
                                                SecondsToUpgrade, MinPlayerRankToUnlockUpgrade,
                                                TileCount, TimeMultiplier);
            return returnString;
        }
    }
    #endregion
}
