/*
 * Drives the in-app purchase screen. Showing it sets the coin and gem tab toggles, then fills the
 * purchase elements once the IAP manager reports it is initialized, starting initialization behind
 * a wait popup if needed. Selecting a tab re-runs the same refresh path, which hides the popup and
 * activates only the chosen currency's elements.
 */
using FSG.Log;
using FSG.Util.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class IAPScreenUI : ScreenUI
{
    [Header("Please Wait Popup")]
    public GameObject PleaseWaitPopup;

    [Header("IAP")]
    public Button CloseButton;
    public Toggle BuyCoinsToggle;
    public Toggle BuyGemsToggle;
    public ScrollRect IAPScrollRect;
    public IAPScreenElement[] CoinPurchaseElements;
    public IAPScreenElement[] GemPurchaseElements;

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so re-enabling does not stack duplicate
    /// handlers.
    /// </summary>
    private void OnEnable()
    {
        BuyCoinsToggle.onValueChanged.AddListener(OnBuyCoinsTabSelected);
        BuyGemsToggle.onValueChanged.AddListener(OnBuyGemsTabSelected);
        CloseButton.onClick.AddListener(OnCloseButtonClicked);
    }

    private void OnDisable()
    {
        BuyCoinsToggle.onValueChanged.RemoveListener(OnBuyCoinsTabSelected);
        BuyGemsToggle.onValueChanged.RemoveListener(OnBuyGemsTabSelected);
        CloseButton.onClick.RemoveListener(OnCloseButtonClicked);
    }

    /// <summary>
    /// Always returns true. Hiding only forwards to the base and stops the handheld activity
    /// indicator.
    /// </summary>
    public bool Show(bool state, bool showCoins)
    {
        base.Show(state);
        AllowInteractions(state);

        if (state)
        {
            // Sets the two toggles to opposite values through the helper rather than isOn, so the
            // coin tab is on exactly when showCoins is true.
            ToggleHelpers.SilentValueChange(BuyCoinsToggle, showCoins);
            ToggleHelpers.SilentValueChange(BuyGemsToggle, !showCoins);

            if (IAPManager.Instance.IsInitialized())
            {
                RefreshAndSwitchTab(showCoins);
            }
            else
            {
                PleaseWaitPopup.SetActive(true);
                // The callback rechecks initialization. On failure it only logs an error, and the
                // wait popup stays visible because only RefreshAndSwitchTab hides it.
                IAPManager.Instance.InitializePurchasing(() =>
                {
                    if (IAPManager.Instance.IsInitialized())
                    {
                        RefreshAndSwitchTab(showCoins);
                    }
                    else
                    {
                        FSGDebug.LogErrorFormat("Failed init?");
                    }
                });
            }
        }
        else
        {
            Handheld.StopActivityIndicator();
        }

        return true;
    }

    public void AllowInteractions(bool state)
    {
        CanvasGroup.blocksRaycasts = state;
    }

    private void OnCloseButtonClicked()
    {
        UIManager.Instance.ShowScreen(UIManager.Screen.HUD);

        AudioManager.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
    }

    private void RefreshAndSwitchTab(bool showCoins)
    {
        PleaseWaitPopup.SetActive(false);
        RefreshCurrencyValues(showCoins);
    }

    private void RefreshCurrencyValues(bool showCoins)
    {
        var playerRank = PlayerDataManager.Instance.PlayerDataInstance.CurrentPlayerRank.Description();
        // Both arrays are indexed by the coin array's length, so the gem array must be at least as
        // long as the coin array.
        for (var i = 0; i < CoinPurchaseElements.Length; i++)
        {
            CoinPurchaseElements[i].gameObject.SetActive(showCoins);
            GemPurchaseElements[i].gameObject.SetActive(!showCoins);
        }

        if (showCoins)
        {
            for (var i = 0; i < CoinPurchaseElements.Length; i++)
            {
                CoinPurchaseElements[i].Refresh(playerRank, i);
            }
        }
        else
        {
            for (var i = 0; i < GemPurchaseElements.Length; i++)
            {
                // Gem elements get indices offset by six: the first gem element is refreshed with
                // 6, the third with 8.
                GemPurchaseElements[i].Refresh(playerRank, i + 6);
            }
        }
    }

    private void OnBuyCoinsTabSelected(bool state)
    {
        // Only a toggle turning on refreshes and plays the sound; calls with false are ignored.
        if (state)
        {
            RefreshAndSwitchTab(true);

            AudioManager.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
        }
    }

    private void OnBuyGemsTabSelected(bool state)
    {
        if (state)
        {
            RefreshAndSwitchTab(false);

            AudioManager.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
        }
    }
}
