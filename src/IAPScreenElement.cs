/*
 * Shows one purchasable in-app currency pack and buys it when its button is pressed. Refresh must
 * run before a purchase: it maps the index to a store product, chooses coins or gems, reads the
 * rank's amount from settings, and applies any running event multiplier. The click handler locks
 * the IAP screen, logs a start-of-purchase event, and on the purchase callback unlocks the screen
 * and, on success, grants the stored amount through the player-data manager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using FSG.Log;

/// <summary>
/// UI element class for the IAP screen element prefab
/// </summary>
public class IAPScreenElement : MonoBehaviour
{
    [Header("IAP Info")]
    public TextMeshProUGUI IAPNameText;
    public TextMeshProUGUI IAPAmountText;
    public TextMeshProUGUI SaleText;
    public TextMeshProUGUI IAPEventAmountText;
    public TextMeshProUGUI IAPDescriptionText;

    [Header("Button")]
    public Button PurchaseButton;
    public TextMeshProUGUI PriceCostText;

    /// <summary>
    /// Set by Refresh and read by the purchase callback; _currencyAmount holds the amount actually
    /// granted, including any event bonus.
    /// </summary>
    Sku    _sku;
    Product    _product;
    Currency    _currency;
    int    _currencyAmount;

    void OnEnable()
    {
        PurchaseButton.onClick.AddListener(OnPurchaseButtonClick);
    }

    void OnDisable()
    {
        PurchaseButton.onClick.RemoveListener(OnPurchaseButtonClick);
    }

    /// <summary>
    /// Refresh data values based on the passed in player rank and iap index
    /// </summary>
    /// <param name="rank"></param>
    /// <param name="iapIndex"></param>
    public void Refresh(string rank, int iapIndex)
    {
        // The same index selects both the Sku value and the entry in the rank's amount list, so
        // the two orderings must match.
        _sku = (Sku)iapIndex;
        _product = FSGSingleton<IAPManager>.Instance.ProductsList[_sku];
        // The pack is coins when the Sku name contains "coin" (case-sensitive); every other pack
        // is treated as gems.
        _currency = _sku.ToString().Contains("coin") ? Currency.Coin : Currency.Gem;
        _currencyAmount = FSGSingleton<SettingsManager>.Instance.IAPDataInstance.IAPSData[rank][iapIndex];

        SaleText.gameObject.SetActive(false);
        IAPEventAmountText.gameObject.SetActive(false);
        IAPAmountText.fontStyle = FontStyles.Normal;
        // The pre-event amount is kept here so the struck-through label shows the base value while
        // the event label shows the bonus amount.
        int baseAmount = _currencyAmount;
        // Since _currency is either Coin or Gem, at most one of these two calls changes anything.
        SetEventIAPAmount(FSGSingleton<GameEventsManager>.Instance.IsCoinEventInProgress, Currency.Coin, "CoinEventMoreIAPCoinsMultiplier");
        SetEventIAPAmount(FSGSingleton<GameEventsManager>.Instance.IsGemEventInProgress, Currency.Gem, "GemEventMoreIAPGemsMultiplier");

        IAPAmountText.text = baseAmount.ToString();
        PriceCostText.text = _product.metadata.localizedPriceString;
    }

    void OnPurchaseButtonClick()
    {
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
        // The whole IAP screen stays locked until the purchase callback runs, whichever way it
        // ends.
        FSGSingleton<UIManager>.Instance.IAPUIInstance.AllowInteractions(false);

        FSGSingleton<PlayFabManager>.Instance.SendPlayfabStartPurchaseEvent(_sku);

        FSGSingleton<IAPManager>.Instance.BuyConsumable(_sku, (bool success) =>
        {
            if (success)
            {
                FSGSingleton<UIManager>.Instance.IAPUIInstance.AllowInteractions(true);
                FSGDebug.LogWarningFormat("Received success purchase {0}. Granting {2} {1}.", _sku, _currency, _currencyAmount);
                // The button's world position is passed to AddCurrency with the granted amount.
                FSGSingleton<PlayerDataManager>.Instance.AddCurrency(_currency, _currencyAmount, null, null, PurchaseButton.transform.position);
            }
            else
            {
                FSGSingleton<UIManager>.Instance.IAPUIInstance.AllowInteractions(true);
                FSGDebug.LogWarningFormat("Received failed purchase on purchase {0}", _sku);
            }
        });
    }

    void SetEventIAPAmount(bool isEventInProgress, Currency currency, string eventIAPMultiplierKey)
    {
        if (isEventInProgress && _currency == currency)
        {
            // Convert.ToInt32 rounds a float to the nearest integer, with ties going to the even
            // one. Example: 100 with multiplier 1.5 gives 150; 25 gives 37.5, which becomes 38.
            int iapWithEventMultiplier = Convert.ToInt32(_currencyAmount * FSGSingleton<SettingsManager>.Instance.GameDataInstance.GameDataValues[eventIAPMultiplierKey]);

            SaleText.gameObject.SetActive(true);

            IAPEventAmountText.gameObject.SetActive(true);
            IAPEventAmountText.text = iapWithEventMultiplier.ToString();
            IAPAmountText.fontStyle = FontStyles.Strikethrough;
            // The pack's amount is replaced by the bonus value, so a successful purchase grants
            // this amount rather than the base.
            _currencyAmount = iapWithEventMultiplier;
        }
    }
}
