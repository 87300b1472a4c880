/*
 * Loads bladesmith upgrade levels from a settings CSV into a two-level map, first by building and
 * then by level, so any level of a building can be looked up directly. Each data row becomes a
 * BladesmithLevelData value. Header rows and empty rows are skipped, and a repeated building and
 * level pair is logged and skipped.
 */
using FSG.Log;
using FSG.Util.Helpers;
using System.Collections.Generic;
using System.Globalization;

public class BladesmithLevelUpData : BaseSettings<BladesmithLevelUpData> {
    #region Fields/Properties

    /// <summary>
    /// Filled only by DeserializeFromCSVString and never cleared there. Loading twice keeps the
    /// first entries and logs every row of the second load as a duplicate.
    /// </summary>
    public Dictionary<Building, Dictionary<int, BladesmithLevelData>> BladesmithLevelUpDatas = new Dictionary<Building, Dictionary<int, BladesmithLevelData>>();

    #endregion

    #region Private Methods

    protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal) {
        // Rows 0 to 2 are treated as headers, so data starts at index 3.
        const int STARTINDEX = 3;
        string[] rows = StringHelpers.SplitCSVString(settingsCSV, isLocal);
        for (int i = STARTINDEX; i < rows.Length; i++) {
            string row = rows[i];
            if (string.IsNullOrEmpty(row)) {
                continue;
            }
            // This is a plain comma split with no quote handling, so a field containing a comma
            // shifts every later column. The multiplier in column 5 is parsed with the invariant
            // culture, so 1.5 must be written with a dot on every device locale.
            string[] columns = row.Split(new char[] { ',' });

            // Parsing throws on a bad row or a bad enum name, which
            // aborts the rest of the load; a rank is stored as its integer value.
            BladesmithLevelData bladesmithLevelUpData = new BladesmithLevelData {
                BuildingId = (Building)System.Enum.Parse(typeof(Building), columns[0]),
                BuildingLevel = int.Parse(columns[1]),
                CostToUpgrade = int.Parse(columns[2]),
                SecondsToUpgrade = int.Parse(columns[3]),
                MinPlayerRankToUnlockUpgrade = (PlayerRank)int.Parse(columns[4]),
                TimeMultiplier = float.Parse(columns[5], CultureInfo.InvariantCulture),
            };
            // A repeated building and level keeps the entry already stored and only logs an error,
            // so the first row in the file wins.
            if (BladesmithLevelUpDatas.ContainsKey(bladesmithLevelUpData.BuildingId)) {
                Dictionary<int, BladesmithLevelData> newLevelUpData = BladesmithLevelUpDatas[bladesmithLevelUpData.BuildingId];
                if (newLevelUpData.ContainsKey(bladesmithLevelUpData.BuildingLevel)) {
                    FSGDebug.LogErrorFormat("There are more than 1 Building with the name: {0} and level: {1}.", bladesmithLevelUpData.BuildingId, bladesmithLevelUpData.BuildingLevel);
                } else {
                    newLevelUpData.Add(bladesmithLevelUpData.BuildingLevel, bladesmithLevelUpData);
                }
            } else {
                Dictionary<int, BladesmithLevelData> newLevelUpData = new Dictionary<int, BladesmithLevelData> { { bladesmithLevelUpData.BuildingLevel, bladesmithLevelUpData } };
                BladesmithLevelUpDatas.Add(bladesmithLevelUpData.BuildingId, newLevelUpData);
            }
        }
    }
    #endregion

    #region Struct

    /// <summary>
    /// This is a value type, so an entry read from the map is a copy; changing its fields leaves
    /// the stored data unchanged.
    /// </summary>
    public struct BladesmithLevelData {
        public int BuildingLevel;
        public Building BuildingId;
        public int CostToUpgrade;
        public int SecondsToUpgrade;
        public PlayerRank MinPlayerRankToUnlockUpgrade;
        public float TimeMultiplier;

        public override string ToString() {
            // Uses Unity rich-text color tags, which show each value in white wherever rich text
            // is rendered.
            string returnString = string.Format("<color=#FFFFFF>{0}.</color>\n BuildingLevel: <color=#FFFFFF>{1}</color>.CostToUpgrade: <color=#FFFFFF>{2}</color>. SecondsToUpgrade: <color=#FFFFFF>{3}</color>. MinLevelToUnlockUpgrade: <color=#FFFFFF>{4}</color> \nTimeMultiplier: <color=#FFFFFF>{5}</color>.\n",
                                                BuildingId, BuildingLevel, CostToUpgrade,
                                                SecondsToUpgrade, MinPlayerRankToUnlockUpgrade,
                                                TimeMultiplier);
            return returnString;
        }
    }
    #endregion
}
