/*
 * Loads the ingot shop catalogue from CSV into IngotShopItems. Each non-blank data row after the
 * header becomes one item, kept in file order.
 */
using System.Collections.Generic;
using FSG.Util.Helpers;

[System.Serializable]
public class IngotShopData : BaseSettings<IngotShopData>
{
    public class IngotShopItem
    {
        public int              Quantity;
        public int              QualityLevel;
        public int              UnitGemPrice;
        public string           DescriptionKey;
        public IngotType        CurrentIngotType;
        public PlayerRank       MinimumPlayerRank;
    }

    /// <summary>
    /// Items have no key, so file order is preserved and duplicate rows become duplicate items.
    /// </summary>
    public List<IngotShopItem>  IngotShopItems = new List<IngotShopItem>();

    public IngotShopData()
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

            var csvLine = currentLine.Split(',');

            // Columns are read by fixed position: ingot type name, description key, minimum rank
            // as a number, quantity, quality level, unit gem price. The rank is cast from an int
            // without a range check. A short row throws IndexOutOfRangeException, and extra
            // columns are ignored.
            var ingotShopItem = new IngotShopItem
            {
              CurrentIngotType   = (IngotType)System.Enum.Parse(typeof(IngotType), csvLine[0]),
              DescriptionKey     = csvLine[1],
              MinimumPlayerRank  = (PlayerRank)int.Parse(csvLine[2]),
              Quantity           = int.Parse(csvLine[3]),
              QualityLevel       = int.Parse(csvLine[4]),
              UnitGemPrice       = int.Parse(csvLine[5])  
            };
            
            IngotShopItems.Add(ingotShopItem);
        }
    }

}
