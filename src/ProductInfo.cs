using FSG.Util.Helpers;
using System;
using UnityEngine;

public class ProductInfo
{
    #region Public Data
    public Sku Sku;
    public string DisplayName;
    public Currency Currency;
    public uint Amount;
    #endregion

    /// <summary>
    /// Expects at least four comma-separated fields: sku, display name, currency, amount.
    /// </summary>
    public static ProductInfo DeserializeFromCSVString(string csvString)
    {
        var csvData = new ProductInfo();

        // Empty fields are dropped, so an empty display name shifts later fields left and breaks
        // the parse; commas inside names also break it.
        var textRows = csvString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        csvData.Sku = EnumHelpers.FromString<Sku>(textRows[0]);
        csvData.DisplayName = textRows[1];
        csvData.Currency = EnumHelpers.FromString<Currency>(textRows[2]);
        // Fails on negative or non-numeric amounts, since the type is unsigned.
        csvData.Amount = uint.Parse((textRows[3]));

        return csvData;
    }
}
