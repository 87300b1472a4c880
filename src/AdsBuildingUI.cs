/*
 * Shows the rewarded-ad offer screen. Each time it is shown, RefreshView reads the ad manager's
 * readiness to enable the watch button and pick the localized message, and it shows the gem-event
 * text only while a gem event runs. Pressing watch hands OnWatchedAdCallback to the ad manager and
 * stops ambience audio. The callback refreshes the view, credits the gems, may replace the
 * message, and restarts ambience. Both close buttons return to the HUD.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AdsBuildingUI : ScreenUI
{
    public Button CloseButton;
    public Button CancelButton;
    public Button WatchAdButton;
    public TextMeshProUGUI WatchAdsMessageText;
    public TextMeshProUGUI GemEventAdsText;

    private const string ADS_AVAILABLE_KEY = "AdsAvailableKey";
    private const string ADS_AVAILABLE_DURING_GEM_EVENT_KEY = "AdsAvailableDuringGemEventKey";
    private const string ADS_NOT_AVAILABLE_KEY = "AdsNotAvailableKey";
    private const string ADS_GEMS_EARNED_KEY = "AdsGemsEarnedKey";

    private void OnEnable()
    {
        // Listeners are added here and removed in OnDisable, so enabling the screen again does not
        // register a handler twice.
        CloseButton.onClick.AddListener(OnCloseButtonClicked);
        CancelButton.onClick.AddListener(OnCloseButtonClicked);
        WatchAdButton.onClick.AddListener(OnWatchAdButtonClicked);
    }

    private void OnDisable()
    {
        CloseButton.onClick.RemoveListener(OnCloseButtonClicked);
        CancelButton.onClick.RemoveListener(OnCloseButtonClicked);
        WatchAdButton.onClick.RemoveListener(OnWatchAdButtonClicked);
    }

    public override void Show(bool state)
    {
        base.Show(state);

        if (state)
        {
            RefreshView();
        }
    }

    private void RefreshView()
    {
        bool isAdReady = FSGSingleton<AdsManager>.Instance.IsRewardedAdReady;
        WatchAdButton.interactable = isAdReady;

        WatchAdsMessageText.text = I2.Loc.LocalizationManager.GetTermTranslation(isAdReady ? ADS_AVAILABLE_KEY : ADS_NOT_AVAILABLE_KEY);
        GemEventAdsText.gameObject.SetActive(FSGSingleton<GameEventsManager>.Instance.IsGemEventInProgress);
    }
    
    private void OnCloseButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
    }

    private void OnWatchAdButtonClicked()
    {
        FSGSingleton<AdsManager>.Instance.ShowRewardedAd(OnWatchedAdCallback);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
        // Ambience stays stopped until OnWatchedAdCallback restarts it when the ad returns.
        FSGSingleton<AudioManager>.Instance.StopAmbienceAudio();
    }
    
    private void OnWatchedAdCallback(int earnedGems)
    {
        // The refresh runs first so the earned-gems message below can overwrite the text it
        // writes.
        RefreshView();
        
        // The credit call runs for any count, including 0, and passes the watch button's world
        // position along with the amount.
        FSGSingleton<PlayerDataManager>.Instance.AddCurrency(Currency.Gem,
            earnedGems,
            null,
            null,
            WatchAdButton.transform.position);
        
        // The localized term is a format string; {0} gets the gem count, so 5 gems fills in 5. A
        // skipped or failed ad earns 0 gems and keeps the message RefreshView wrote.
        if (earnedGems > 0)
        {
            WatchAdsMessageText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation(ADS_GEMS_EARNED_KEY), earnedGems);
        }
        FSGSingleton<AudioManager>.Instance.PlayAmbienceAudio();
    }
}
