/*
 * Loads the ore shop catalogue from CSV into OreShopItems. Each non-blank row after the header
 * becomes one OreShopItem, added in file order.
 */
using System.Collections.Generic;
using FSG.Util.Helpers;

[System.Serializable]
public class OreShopData : BaseSettings<OreShopData>
{
    public class OreShopItem
    {
        public int           Quantity;
        public int           UnitCoinPrice;
        public string        DescriptionKey;
        public OreType       CurrentOreType;
        public PlayerRank    MinimumPlayerRank;
    }

    public List<OreShopItem>  OreShopItems = new List<OreShopItem>();

    public OreShopData()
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

            // Columns are read by fixed position: ore type name, description key, minimum rank as
            // a number, quantity, unit coin price. There is no quality column. A short row throws
            // IndexOutOfRangeException, and a bad enum name or number throws from Parse.
            var oreShopItem = new OreShopItem
            {
              CurrentOreType    = (OreType)System.Enum.Parse(typeof(OreType), csvLine[0]),
              DescriptionKey    = csvLine[1],
              MinimumPlayerRank = (PlayerRank)int.Parse(csvLine[2]),
              Quantity          = int.Parse(csvLine[3]),
              UnitCoinPrice     = int.Parse(csvLine[4])
            };
            
            OreShopItems.Add(oreShopItem);
        }
    }
}
