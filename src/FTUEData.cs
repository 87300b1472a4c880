/*
 * Reads the FTUE task sequence from CSV. Each data row names the order board its task belongs to,
 * and FTUETasks maps that row's position below the header to the task.
 */
using System;
using System.Collections.Generic;
using FSG.Util.Helpers;

[System.Serializable]
public class FTUEData : BaseSettings<FTUEData>
{
    public enum LinkedOrderboard
    {
        SmelterQuests,
        BuildingQuests,
        BladesmithQuests1,
        BladesmithQuests2
    }

    public class FTUETask
    {
        public int              FTUETaskIndex;
        public LinkedOrderboard CurrentLinkedOrderboard;
    }

    public Dictionary<int, FTUETask> FTUETasks = new Dictionary<int, FTUETask>();

    public FTUEData()
    {
    }

    protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal)
    {
        const int lineStartIndex = 1;
        
        var lines = settingsCSV.SplitCSVString(isLocal);

        for (int i = lineStartIndex; i < lines.Length; i++)
        {
            string currentLine = lines[i];

            if (string.IsNullOrEmpty(currentLine))
                continue;

            var csvLine = currentLine.Split(',');

            var index = 0;

            // Only the first column is read, as a LinkedOrderboard name, and further columns are
            // ignored. FTUETaskIndex equals the dictionary key, and blank lines leave gaps in
            // both.
            var data = new FTUETask
            {
                FTUETaskIndex = i - lineStartIndex,
                CurrentLinkedOrderboard = (LinkedOrderboard)Enum.Parse(typeof(LinkedOrderboard), csvLine[index++]),
            };

            FTUETasks.Add(data.FTUETaskIndex, data);
        }
    }

}
