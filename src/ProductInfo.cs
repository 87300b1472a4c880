/*
 * Builds one product entry from a comma-separated line holding the sku, display name, currency and
 * amount.
 */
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

    public static ProductInfo DeserializeFromCSVString(string csvString)
    {
        var productInfo = new ProductInfo();

        // Empty entries are dropped before indexing, so columns count only non-empty values; a
        // line with fewer than four values throws an index error.
        var fields = csvString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        productInfo.Sku = EnumHelpers.FromString<Sku>(fields[0]);
        productInfo.DisplayName = fields[1];
        productInfo.Currency = EnumHelpers.FromString<Currency>(fields[2]);
        productInfo.Amount = uint.Parse(fields[3]);

        return productInfo;
    }
}
