/*
 * Loads storage upgrade levels from a settings CSV into a single map keyed by level, with no
 * per-building layer. Rows from index 3 on are parsed and empty rows are skipped. Each row gives a
 * cost, upgrade seconds, an unlock level and the maximum storage space.
 */
using FSG.Log;
using FSG.Util.Helpers;
using System.Collections.Generic;

public class StorageLevelUpData : BaseSettings<StorageLevelUpData> {
    #region Fields/Properties

    /// <summary>
    /// Never cleared by the loader, so a reload logs every row as a repeated level.
    /// </summary>
    public Dictionary<int, StorageLevelData> StorageLevelDatas = new Dictionary<int, StorageLevelData>();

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

            string[] columns = row.Split(new char[] { ',' });

            // Columns in order are level, cost, seconds, unlock level and maximum space. The
            // unlock level is kept as a plain int rather than a PlayerRank. A parse failure throws
            // and ends the load.
            StorageLevelData storageLevelUpData = new StorageLevelData {
                BuildingLevel = int.Parse(columns[0]),
                CostToUpgrade = int.Parse(columns[1]),
                SecondsToUpgrade = int.Parse(columns[2]),
                MinLevelToUnlockUpgrade = int.Parse(columns[3]),
                MaxStorageSpace = int.Parse(columns[4]),
            };
            // A repeated level is logged and dropped, keeping the first row's values.
            if (StorageLevelDatas.ContainsKey(storageLevelUpData.BuildingLevel)) {
                FSGDebug.LogErrorFormat("Multiple storage levels error on level: {0}", storageLevelUpData.BuildingLevel);
            } else {
                StorageLevelDatas.Add(storageLevelUpData.BuildingLevel, storageLevelUpData);
            }
        }
    }
    #endregion

    #region Struct

    /// <summary>
    /// This is a value type, so an entry read from the map is a copy.
    /// </summary>
    public struct StorageLevelData {
        public int BuildingLevel;
        public int CostToUpgrade;
        public int SecondsToUpgrade;
        public int MinLevelToUnlockUpgrade;
        public int MaxStorageSpace;
        public override string ToString() {
            string returnString = string.Format("Storage Level: <color=#FFFFFF>{0}</color>.\n CostToUpgrade: <color=#FFFFFF>{1}</color>. SecondsToUpgrade: <color=#FFFFFF>{2}</color>.\nMinLevelToUnlockUpgrade: <color=#FFFFFF>{3}</color> MaxStorageSpace: <color=#FFFFFF>{4}</color>\n",
                                               BuildingLevel, CostToUpgrade, SecondsToUpgrade,
                                               MinLevelToUnlockUpgrade, MaxStorageSpace);
            return returnString;
        }
    }
    #endregion
}
