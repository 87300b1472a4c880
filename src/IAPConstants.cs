/// <summary>
/// Tells whether a PlayFab inventory item is an in-app purchase by matching its item class,
/// case-insensitively, against the coin and gem class names.
/// </summary>
public static class IAPConstants
{
#region Constants
    public const string COIN_IAP_CLASS_TEXT = "Coin_IAP";
    public const string GEM_IAP_CLASS_TEXT = "Gem_IAP";
#endregion

#region Public Functions
    public static bool IsIAPItem(PlayFab.ClientModels.ItemInstance itemInstance)
    {
        return (string.Compare(itemInstance.ItemClass, COIN_IAP_CLASS_TEXT, true) == 0 ||
                string.Compare(itemInstance.ItemClass, GEM_IAP_CLASS_TEXT, true) == 0);
    }
#endregion
}
