/*
 * Holds per-rank XP thresholds, rank-up dialogue keys and four unlock item names, loaded from a
 * CSV settings file. PlayerData's CurrentPlayerRank reads RankXP from this table.
 */
using System;
using System.Collections.Generic;
using FSG.Util.Helpers;


[Serializable]
public class RankUpData : BaseSettings<RankUpData> {
    public class PlayerRankUnlockData {
        public int RankXP;
        public string UnlockItem1;
        public string UnlockItem2;
        public string UnlockItem3;
        public string UnlockItem4;

        public string RankUpDialogueKey;

        public override string ToString() {
            return string.Format("{0} - {1}. {2},{3},{4},{5}", RankUpDialogueKey, RankXP, UnlockItem1, UnlockItem2, UnlockItem3, UnlockItem4);
        }
    }

    public Dictionary<PlayerRank, PlayerRankUnlockData> RankUpValues = new Dictionary<PlayerRank, PlayerRankUnlockData>();

    #region Serializers

    /// <summary>
    /// Each data row after the header must list the rank name, XP, dialogue key and four unlock
    /// items, in that order. Fewer than seven columns, a non-numeric XP or an unknown rank name
    /// throws.
    /// </summary>
    protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal) {
        int startRow = 1;

        var parsedData = StringHelpers.SplitCSVString(settingsCSV, isLocal);

        for (int i = startRow; i < parsedData.Length; i++) {
            string line = parsedData[i];

            // Data lines
            if (string.IsNullOrEmpty(line))
                continue;

            var configPair = line.Split(new char[] {
                ','
            });

            int columnIndex = 0;
            var key = (PlayerRank) Enum.Parse(typeof(PlayerRank), configPair[columnIndex++]);
            var newData = new PlayerRankUnlockData {
                RankXP = int.Parse(configPair[columnIndex++]),
                RankUpDialogueKey = configPair[columnIndex++],
                UnlockItem1 = configPair[columnIndex++],
                UnlockItem2 = configPair[columnIndex++],
                UnlockItem3 = configPair[columnIndex++],
                UnlockItem4 = configPair[columnIndex++]
            };
            
            // Add throws on a duplicate rank, including on a second load into the same instance,
            // because the table is never cleared.
            RankUpValues.Add(key, newData);
        }
    }

    #endregion
}
