/*
 * Maps an integer quality level to the cost multiplier that InventoryData.SellPrice applies to
 * ingot prices. The table is loaded from CSV rows of quality and multiplier, after a header row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FSG.Util.Helpers;
using UnityEngine;

public class QualityVsCostData : BaseSettings<QualityVsCostData>
{
	public Dictionary<int, float> QualityToCostTable = new Dictionary<int, float>();

	public QualityVsCostData()
	{
		
	}

	#region Serializers

    protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal)
    {
	    int startRow = 1;
	    
	    var parsedData = StringHelpers.SplitCSVString(settingsCSV, isLocal);

	    for (int i = startRow; i < parsedData.Length; i++)
	    {
		    string line = parsedData[i];
		    
		    // Data lines
		    if (string.IsNullOrEmpty(line))
				continue;
		    
		    var configPair = line.Split(new char[] { ',' });
			    	
		    int key = int.Parse(configPair[0]);
		    float qualityValue = float.Parse(configPair[1], CultureInfo.InvariantCulture);
		    // A repeated quality overwrites the earlier value, and entries from earlier loads stay
		    // unless a row replaces them.
		    if (QualityToCostTable.ContainsKey(key))
		    {
			    QualityToCostTable[key] = qualityValue;
		    }
		    else
		    {
			    QualityToCostTable.Add(key, qualityValue);
		    }
	    }
    }

    #endregion
}
