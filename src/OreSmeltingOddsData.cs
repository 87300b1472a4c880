/*
 * Holds smelting odds for each ore grade: weighted chances for which ingot type comes out, how
 * many ingots come out, and at what quality. Every OreSmeltingOdds starts from built-in weights,
 * keyed by ingot-type names and by the string constants below. DeserializeFromCSVString reads a
 * settings CSV whose rows are grouped by position, with columns 1, 2 and 3 carrying the low, mid
 * and high grade values. It then replaces the three entries in OreSmeltingOddsDataValues, which
 * stays empty until that method runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FSG.Util.Helpers;
using UnityEngine;

[Serializable]
public class OreSmeltingOddsData : BaseSettings<OreSmeltingOddsData>
{
	#region Ore - low
	
	[Serializable]
	public class OreSmeltingOdds
	{
		/// <summary>
		/// Keyed by IngotType names; the defaults 45 + 45 + 10 + 0 sum to 100.
		/// </summary>
		public Dictionary<string, float> IngotTypeChance;
		/// <summary>
		/// Keyed by the INGOTS_PRODUCED_COUNT constants; the defaults 15 + 50 + 25 + 10 sum to 100.
		/// </summary>
		public Dictionary<string, float> IngotsCountChance;
		/// <summary>
		/// Keyed by the QUALITY constants; the twenty defaults of 5 each sum to 100.
		/// </summary>
		public Dictionary<string, float> QualityChance;

		public OreSmeltingOdds()
		{
			var dominantValues = new Dictionary<string, float>();
			dominantValues.Add(IngotType.CopperIngot.ToString(), 45);
			dominantValues.Add(IngotType.TinIngot.ToString(), 45);
			dominantValues.Add(IngotType.IronIngot.ToString(), 10);
			dominantValues.Add(IngotType.SteelIngot.ToString(), 0);
			IngotTypeChance = dominantValues;
		
			var ingotCount = new Dictionary<string, float>();
			ingotCount.Add(INGOTS_PRODUCED_COUNT_1, 15);
			ingotCount.Add(INGOTS_PRODUCED_COUNT_2, 50);
			ingotCount.Add(INGOTS_PRODUCED_COUNT_3, 25);
			ingotCount.Add(INGOTS_PRODUCED_COUNT_4, 10);
			IngotsCountChance = ingotCount;
		
			var qualityValues = new Dictionary<string, float>();
			qualityValues.Add(QUALITY_1_CHANCE, 5);
			qualityValues.Add(QUALITY_2_CHANCE, 5);
			qualityValues.Add(QUALITY_3_CHANCE, 5);
			qualityValues.Add(QUALITY_4_CHANCE, 5);
			qualityValues.Add(QUALITY_5_CHANCE, 5);
			qualityValues.Add(QUALITY_6_CHANCE, 5);
			qualityValues.Add(QUALITY_7_CHANCE, 5);
			qualityValues.Add(QUALITY_8_CHANCE, 5);
			qualityValues.Add(QUALITY_9_CHANCE, 5);
			qualityValues.Add(QUALITY_10_CHANCE, 5);
			qualityValues.Add(QUALITY_11_CHANCE, 5);
			qualityValues.Add(QUALITY_12_CHANCE, 5);
			qualityValues.Add(QUALITY_13_CHANCE, 5);
			qualityValues.Add(QUALITY_14_CHANCE, 5);
			qualityValues.Add(QUALITY_15_CHANCE, 5);
			qualityValues.Add(QUALITY_16_CHANCE, 5);
			qualityValues.Add(QUALITY_17_CHANCE, 5);
			qualityValues.Add(QUALITY_18_CHANCE, 5);
			qualityValues.Add(QUALITY_19_CHANCE, 5);
			qualityValues.Add(QUALITY_20_CHANCE, 5);
			QualityChance = qualityValues;
		}

		public override string ToString()
		{
			string s = string.Format("TODO...Ingot chance. Tin:{0}", IngotTypeChance[IngotType.TinIngot.ToString()]);
			
			return s;
		}
	}
	
	#endregion
	
	#region String literals for saving settings to server
	
	/// <summary>
	/// These names are the keys of QualityChance and IngotsCountChance, and CSV rows must use them
	/// verbatim in their first column. A row key that differs adds a new entry beside the default
	/// instead of replacing it.
	/// </summary>
	public const string QUALITY_1_CHANCE = "Quality1";
	public const string QUALITY_2_CHANCE = "Quality2";
	public const string QUALITY_3_CHANCE = "Quality3";
	public const string QUALITY_4_CHANCE = "Quality4";
	public const string QUALITY_5_CHANCE = "Quality5";
	public const string QUALITY_6_CHANCE = "Quality6";
	public const string QUALITY_7_CHANCE = "Quality7";
	public const string QUALITY_8_CHANCE = "Quality8";
	public const string QUALITY_9_CHANCE = "Quality9";
	public const string QUALITY_10_CHANCE = "Quality10";
	public const string QUALITY_11_CHANCE = "Quality11";
	public const string QUALITY_12_CHANCE = "Quality12";
	public const string QUALITY_13_CHANCE = "Quality13";
	public const string QUALITY_14_CHANCE = "Quality14";
	public const string QUALITY_15_CHANCE = "Quality15";
	public const string QUALITY_16_CHANCE = "Quality16";
	public const string QUALITY_17_CHANCE = "Quality17";
	public const string QUALITY_18_CHANCE = "Quality18";
	public const string QUALITY_19_CHANCE = "Quality19";
	public const string QUALITY_20_CHANCE = "Quality20";
	
	public const string INGOTS_PRODUCED_COUNT_1 = "IngotCount1";
	public const string INGOTS_PRODUCED_COUNT_2 = "IngotCount2";
	public const string INGOTS_PRODUCED_COUNT_3 = "IngotCount3";
	public const string INGOTS_PRODUCED_COUNT_4 = "IngotCount4";
	
	#endregion
	
	/// <summary>
	/// Filled only by DeserializeFromCSVString, with one entry each for LowGrade, MidGrade and
	/// HighGrade.
	/// </summary>
	public Dictionary<OreType, OreSmeltingOdds> OreSmeltingOddsDataValues = new Dictionary<OreType, OreSmeltingOdds>();
	
	public OreSmeltingOddsData()
	{
	}

	/// <summary>
	/// The row index decides the table. Row 0 is a header, rows 1–4 set ingot-type chances, rows
	/// 5–8 set ingot counts, rows 9–28 set qualities, and later rows are logged and ignored. An
	/// empty line is skipped but still uses up its row index, so later rows keep their positions.
	/// Example: row 6 "IngotCount2,50,40,30" sets IngotsCountChance["IngotCount2"] to 50 for low,
	/// 40 for mid and 30 for high grade.
	/// </summary>
	protected override void DeserializeFromCSVString(string settingsCSV, bool isLocal)
    {
	    var parsedData = StringHelpers.SplitCSVString(settingsCSV, isLocal);

	    // Fresh instances start from the default weights, so any key the CSV leaves out keeps its
	    // default.
	    var oreLowGrade = new OreSmeltingOdds();
	    var oreMidGrade = new OreSmeltingOdds();
	    var oreHighGrade = new OreSmeltingOdds();
	    
	    /*0 - Header*/
	    for (int i = 1; i < parsedData.Length; i++)
	    {
		    string line = parsedData[i];
		    
		    // Data lines
		    if (string.IsNullOrEmpty(line))
				continue;
		    
		    string key = null;
		    
		    // This is a plain comma split with no quoting. Each data row needs at least four
		    // columns, and float.Parse throws on a value that is not a number.
		    var configPair = line.Split(new []{ ',' });
		    	
		    key = configPair[0];
		    if (i < 5)
		    {
			    // Enum.Parse throws if the key is not an IngotType; the parsed value is stored
			    // under its enum name.
			    var possibleIngotType = (IngotType) Enum.Parse(typeof(IngotType), key);
			    oreLowGrade.IngotTypeChance[possibleIngotType.ToString()] = float.Parse(configPair[1], CultureInfo.InvariantCulture);
			    oreMidGrade.IngotTypeChance[possibleIngotType.ToString()] = float.Parse(configPair[2], CultureInfo.InvariantCulture);
			    oreHighGrade.IngotTypeChance[possibleIngotType.ToString()] = float.Parse(configPair[3], CultureInfo.InvariantCulture);
		    }
		    else if (i < 9)
		    {
			    oreLowGrade.IngotsCountChance[key] = float.Parse(configPair[1], CultureInfo.InvariantCulture);
			    oreMidGrade.IngotsCountChance[key] = float.Parse(configPair[2], CultureInfo.InvariantCulture);
			    oreHighGrade.IngotsCountChance[key] = float.Parse(configPair[3], CultureInfo.InvariantCulture);
		    }
		    else if (i < 29)
		    {
			    oreLowGrade.QualityChance[key] = float.Parse(configPair[1], CultureInfo.InvariantCulture);
			    oreMidGrade.QualityChance[key] = float.Parse(configPair[2], CultureInfo.InvariantCulture);
			    oreHighGrade.QualityChance[key] = float.Parse(configPair[3], CultureInfo.InvariantCulture);
		    }
		    else
		    {
			    // Reached for row 29 and beyond.
			    FSG.Log.FSGDebug.LogErrorFormat("Key {0} on row {1} will be ignored.", key, i);
		    }
	    }
	    
	    // Each grade's set is replaced whole, so a reload discards all earlier odds for that
	    // grade.
	    if (OreSmeltingOddsDataValues.ContainsKey(OreType.LowGrade))
	    {
		    OreSmeltingOddsDataValues[OreType.LowGrade] = oreLowGrade;
	    }
	    else
	    {
		    OreSmeltingOddsDataValues.Add(OreType.LowGrade, oreLowGrade);
	    }
	    
	    if (OreSmeltingOddsDataValues.ContainsKey(OreType.MidGrade))
	    {
		    OreSmeltingOddsDataValues[OreType.MidGrade] = oreMidGrade;
	    }
	    else
	    {
		    OreSmeltingOddsDataValues.Add(OreType.MidGrade, oreMidGrade);
	    }
	    
	    if (OreSmeltingOddsDataValues.ContainsKey(OreType.HighGrade))
	    {
		    OreSmeltingOddsDataValues[OreType.HighGrade] = oreHighGrade;
	    }
	    else
	    {
		    OreSmeltingOddsDataValues.Add(OreType.HighGrade, oreHighGrade);
	    }
    }
}
