/*
 * Loads IAP rows into IAPSData. The first column names the row, and each remaining column becomes
 * an integer keyed by its position among those columns.
 */
using System.Collections.Generic;
using FSG.Util.Helpers;
using UnityEngine;

public class IAPData : BaseSettings<IAPData>
{
    public Dictionary<string, Dictionary<int, int>> IAPSData = new Dictionary<string, Dictionary<int, int>>();

    public IAPData()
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
            // The first column is the outer key. A repeated key is logged and its row dropped, so
            // the first occurrence wins.
            var rank = csvLine[index];
            index++;

            if (IAPSData.ContainsKey(rank))
            {
                FSG.Log.FSGDebug.LogErrorFormat("There are more than 1 IAP with rank: {0}. Name must be unique.", rank);
            }
            else
            {
                Dictionary<int, int> iap = new Dictionary<int, int>();

                // Runs once for each column after the first, with j as its 0-based position, so
                // "X,10,20" gives {0:10, 1:20}. An empty or non-numeric column throws
                // FormatException from int.Parse.
                for (int j = 0; j < csvLine.Length - 1; j++)
                {
                    iap.Add(j, int.Parse(csvLine[index]));
                    index++;
                }
                IAPSData.Add(rank, iap);
            }
        }
    }
}
