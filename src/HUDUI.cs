/*
 * Drives the main heads-up display: it routes its buttons to screen changes with sound effects,
 * listens for player-data and game-event notifications, and redraws task counters, currencies,
 * rank progress and event banners. RefreshData is the central pass, run on Show(true) and on each
 * data update; it reads the orderboard, player-data and event managers, starts the currency and
 * rank coroutines, and calls RefreshEventHUDElements. Which elements appear depends on
 * ShowMinimalHUD, recomputed from the current screen on every read, and on whether the orderboard
 * manager reports the tutorial (FTUE) phase. ShowDialog and ShowOrderboard are one-shot requests
 * that a later full refresh consumes.
 */
using FSG.Log;
using I2.Loc;
using MEC;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.Runtime.CompilerServices;

/// <summary>
/// Class to handle all HUD events/behaviour
/// </summary>
public class HUDUI : ScreenUI
{
    /// <summary>
    /// Anchored position the shop arrow is put back to each time ShowShopTutorialArrow(true) runs,
    /// so every showing starts from the same place.
    /// </summary>
    static readonly Vector2 TUTORIAL_HUD_ARROW_RESET_POSITION = new Vector2(80.0f, 45.0f);

    [Header("Coins Currency")]
    public Button CoinsButton;
    public Image AddCoinsImage;
    public TextMeshProUGUI CoinsText;

    [Header("Gems Currency")]
    public Button GemsButton;
    public Image AddGemsImage;
    public TextMeshProUGUI GemsText;

    [Header("PlayerRank")]
    public Button PlayerRankButton;
    public Image PlayerRankProgressImage;
    public TextMeshProUGUI ForgeNameText;
    public TextMeshProUGUI PlayerRankText;
    public RectTransform PlayerLevelRectTransform;

    [Header("HUD Buttons")]
    public Button ShopButton;
    public Image ShopButtonPointingArrowImage;
    public Button RecipeButton;
    public Button SettingsButton;

    [Header("LHS")]
    public Button WatchAdsButton;
    public Button MasterSmithOrderboardButton;
    public Button ChamberlainOrderboardButton;
    public Image ChamberlainCounterImage;
    public Image MasterSmithCounterImage;
    public Image ChamberlainPointingArrowImage;
    public Image MasterSmithPointingArrowImage;
    public TextMeshProUGUI ChamberlainCompletedText;
    public TextMeshProUGUI MasterSmithTasksCompletedText;

    [Header("Events - HUD Button")]
    public GameObject GameEventHUDGo;
    public Image GameEventIcon;
    public Button GameEventButton;
    public TextMeshProUGUI EventHUDInfoText;

    [Header("Events - Banners and Badges")]
    public Image CoinsEventBannerImage;
    public TextMeshProUGUI CoinsEventBannerText;
    public Image GemsEventBannerImage;
    public TextMeshProUGUI GemsEventBannerText;
    public Image ShopEventBannerImage;
    public GameObject AdsGemEventBadgeGo;
    public TextMeshProUGUI AdsGemEventBadgeText;

    /// <summary>
    /// Pending requests set from other code; RefreshData consumes at most one of them, clearing it
    /// before opening the Dialog or Orderboard screen, and only when the full HUD is shown, so a
    /// request made during a minimal screen waits for the next full refresh.
    /// </summary>
    public bool ShowDialog { get; internal set; }
    public bool ShowOrderboard { get; internal set; }

    /// <summary>
    /// True on the six listed screens, where RefreshData and RefreshEventHUDElements blank the
    /// forge name and hide or disable most HUD controls. It is evaluated on each access, so several
    /// reads in one refresh all see the current screen.
    /// </summary>
    bool ShowMinimalHUD
    {
        get
        {
            UIManager.Screen currentScreen = FSGSingleton<UIManager>.Instance.CurrentScreen;
            return currentScreen == UIManager.Screen.Ads
                || currentScreen == UIManager.Screen.Recipe
                || currentScreen == UIManager.Screen.Shop
                || currentScreen == UIManager.Screen.Bladesmith
                || currentScreen == UIManager.Screen.Smelter
                || currentScreen == UIManager.Screen.OrderboardScreen;
        }
    }

    /// <summary>
    /// Starts the rank bar empty so the first AnimatePlayerXPCoroutine grows it from zero toward
    /// the stored progress.
    /// </summary>
    void Awake()
    {
        PlayerRankProgressImage.fillAmount = 0.0f;
    }

    void Start()
    {
        // Shows the stored currency totals directly, with no count animation; later changes go
        // through RefreshData and AnimateHUDCurrencies, which compare against this text.
        ShowShopTutorialArrow(false);
        CoinsText.text = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.Coins.ToString();
        GemsText.text = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.Gems.ToString();
    }

    void OnEnable()
    {
        ShopButton.onClick.AddListener(OnShopButtonClicked);
        GemsButton.onClick.AddListener(OnGemsButtonClicked);
        CoinsButton.onClick.AddListener(OnCoinsButtonClicked);
        RecipeButton.onClick.AddListener(OnRecipeButtonClicked);
        // RefreshData reruns on every player-data update and RefreshEventHUDElements on every
        // event check, so both must tolerate frequent repeated calls.
        FSGSingleton<PlayerDataManager>.Instance.OnDataUpdated += RefreshData;
        FSGSingleton<GameEventsManager>.Instance.OnCurrentEventCheck += RefreshEventHUDElements;
        WatchAdsButton.onClick.AddListener(OnWatchAdsButtonClicked);
        SettingsButton.onClick.AddListener(OnSettingsButtonClicked);
        PlayerRankButton.onClick.AddListener(OnPlayerRankButtonClicked);
        ChamberlainOrderboardButton.onClick.AddListener(OnChamberlainOrderboardButtonClicked);
        MasterSmithOrderboardButton.onClick.AddListener(OnMasterSmithOrderboardButtonClicked);
        GameEventButton.onClick.AddListener(OnGameEventButtonClicked);
    }

    void OnDisable()
    {
        ShopButton.onClick.RemoveListener(OnShopButtonClicked);
        GemsButton.onClick.RemoveListener(OnGemsButtonClicked);
        CoinsButton.onClick.RemoveListener(OnCoinsButtonClicked);
        RecipeButton.onClick.RemoveListener(OnRecipeButtonClicked);
        WatchAdsButton.onClick.RemoveListener(OnWatchAdsButtonClicked);
        SettingsButton.onClick.RemoveListener(OnSettingsButtonClicked);
        PlayerRankButton.onClick.RemoveListener(OnPlayerRankButtonClicked);
        ChamberlainOrderboardButton.onClick.RemoveListener(OnChamberlainOrderboardButtonClicked);
        MasterSmithOrderboardButton.onClick.RemoveListener(OnMasterSmithOrderboardButtonClicked);

        // The manager unsubscriptions are skipped when the singleton's Instance is null, while the
        // button listeners are always removed.
        if (FSGSingleton<PlayerDataManager>.Instance != null)
        {
            FSGSingleton<PlayerDataManager>.Instance.OnDataUpdated -= RefreshData;
        }
        if (FSGSingleton<GameEventsManager>.Instance != null)
        {
            FSGSingleton<GameEventsManager>.Instance.OnCurrentEventCheck -= RefreshEventHUDElements;
        }
        GameEventButton.onClick.RemoveListener(OnGameEventButtonClicked);
    }

    public override void Show(bool state)
    {
        // Only becoming visible triggers a refresh; hiding leaves the last drawn values in place.
        base.Show(state);

        if(state)
        {
            RefreshData();
        }
    }

    void OnGemsButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.IAPGems);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
    }

    void OnCoinsButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.IAPCoins);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
    }

    void OnSettingsButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Settings);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.SettingsButtonClick);
    }

    void OnRecipeButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Recipe);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.RecipeBookOpen);
    }

    void OnWatchAdsButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Ads);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
    }

    void OnChamberlainOrderboardButtonClicked()
    {
        // The tab toggle is set before the screen is shown so the orderboard screen opens on the
        // Chamberlain list; the MasterSmith handler below does the same with its own toggle.
        FSGSingleton<UIManager>.Instance.OrderboardScreenUIInstance.ChamberlainToggle.isOn = true;
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.ArenaOpen);
    }

    void OnMasterSmithOrderboardButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.OrderboardScreenUIInstance.MasterSmithToggle.isOn = true;
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.ArenaOpen);
    }

    void OnShopButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Shop);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.StoreOpen);
    }

    void OnPlayerRankButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Tavern);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.TavernOpen);
        // Opening the tavern also stops the ambience track, the one screen change here that
        // affects ambient audio.
        FSGSingleton<AudioManager>.Instance.StopAmbienceAudio();
    }

    void OnGameEventButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.GameEvent);
    }

    /// <summary>
    /// Set all UI elements to data values
    /// </summary>
    public void RefreshData()
    {
        // Returning before any UI is touched means a refresh arriving before player data is loaded
        // leaves the HUD exactly as it was.
        if (FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance == null)
        {
            FSG.Log.FSGDebug.LogWarningFormat("Trying to refresh HUD before data is loaded - return.");
            return;
        }
        int numberOfChamberlainTasks = 0;
        bool inFTUEZone = FSGSingleton<OrderboardManager>.Instance.IsInFTUE;

        // During the tutorial, only the task tied to the active tutorial orderboard counts, so the
        // count is 0 or 1; outside it, each finished task adds one, giving 0 to 2. Example:
        // outside the tutorial with the building task done and the second bladesmith task not
        // done, the badge shows 1 and is visible.
        if (inFTUEZone)
        {
            FTUEData.FTUETask activeFTUETask = FSGSingleton<OrderboardManager>.Instance.GetFTUETask();
            if (activeFTUETask.CurrentLinkedOrderboard == FTUEData.LinkedOrderboard.BuildingQuests
                && FSGSingleton<OrderboardManager>.Instance.IsBuildingTaskComplete())
            {
                numberOfChamberlainTasks = 1;
            }
            if (activeFTUETask.CurrentLinkedOrderboard == FTUEData.LinkedOrderboard.BladesmithQuests2
                && FSGSingleton<OrderboardManager>.Instance.IsBladesmith2TaskComplete())
            {
                numberOfChamberlainTasks = 1;
            }
        }
        else
        {
            if (FSGSingleton<OrderboardManager>.Instance.IsBuildingTaskComplete()) numberOfChamberlainTasks++;
            if (FSGSingleton<OrderboardManager>.Instance.IsBladesmith2TaskComplete()) numberOfChamberlainTasks++;
        }

        ChamberlainCompletedText.text = string.Format("{0}", numberOfChamberlainTasks);
        // The badge is hidden at zero, so "0" is never displayed.
        ChamberlainCounterImage.gameObject.SetActive(numberOfChamberlainTasks > 0);

        int numberOfMasterSmithTasks = 0;
        // Same rule as the Chamberlain count, using the smelter and first bladesmith tasks.
        if (inFTUEZone)
        {
            FTUEData.FTUETask activeFTUETask = FSGSingleton<OrderboardManager>.Instance.GetFTUETask();
            if (activeFTUETask.CurrentLinkedOrderboard == FTUEData.LinkedOrderboard.SmelterQuests
                && FSGSingleton<OrderboardManager>.Instance.IsSmelterTaskComplete())
            {
                numberOfMasterSmithTasks = 1;
            }
            if (activeFTUETask.CurrentLinkedOrderboard == FTUEData.LinkedOrderboard.BladesmithQuests1
                && FSGSingleton<OrderboardManager>.Instance.IsBladesmith1TaskComplete())
            {
                numberOfMasterSmithTasks = 1;
            }
        }
        else
        {
            if (FSGSingleton<OrderboardManager>.Instance.IsBladesmith1TaskComplete()) numberOfMasterSmithTasks++;
            if (FSGSingleton<OrderboardManager>.Instance.IsSmelterTaskComplete()) numberOfMasterSmithTasks++;
        }

        MasterSmithTasksCompletedText.text = string.Format("{0}", numberOfMasterSmithTasks);
        MasterSmithCounterImage.gameObject.SetActive(numberOfMasterSmithTasks > 0);

        // Started on every refresh; the coroutine itself decides whether the displayed numbers
        // need animating.
        Timing.RunCoroutine(AnimateHUDCurrencies());
        ForgeNameText.text = ShowMinimalHUD ? string.Empty : FSGSingleton<PlayFabManager>.Instance.PlayerDisplayName;

        CoinsButton.interactable = !ShowMinimalHUD;
        GemsButton.interactable = !ShowMinimalHUD;
        ShopButton.gameObject.SetActive(!ShowMinimalHUD);
        AddGemsImage.gameObject.SetActive(!ShowMinimalHUD);
        AddCoinsImage.gameObject.SetActive(!ShowMinimalHUD);
        // The recipe button is also hidden throughout the tutorial, not only on minimal screens.
        RecipeButton.gameObject.SetActive(!ShowMinimalHUD && !inFTUEZone);
        SettingsButton.gameObject.SetActive(!ShowMinimalHUD);
        WatchAdsButton.gameObject.SetActive(!ShowMinimalHUD);
        ChamberlainOrderboardButton.gameObject.SetActive(!ShowMinimalHUD);
        MasterSmithOrderboardButton.gameObject.SetActive(!ShowMinimalHUD);
        // These activations are the defaults; the tutorial switch at the end of this method can
        // override the two orderboard buttons.
        PlayerLevelRectTransform.gameObject.SetActive(!ShowMinimalHUD);

        PlayerData.GameData gameData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
        // Since && binds tighter than ||, the arrow shows when the smelter upgrade is done but the
        // second bladesmith is not bought, or when the tin tutorial is seen but the low-grade ore
        // one is not.
        ShowShopTutorialArrow(gameData.HasUpgradedSmelterTutorial && !gameData.HasPurchasedBladesmith2Tutorial || (gameData.HasSeenCollectedTinTutorial && !gameData.HasSeenBuyLowGradeOreTutorial));

        // Event banners are refreshed after the HUD elements above have their visibility set,
        // using the same ShowMinimalHUD test.
        RefreshEventHUDElements();

        if (!ShowMinimalHUD)
        {
            // Each early return skips both the rank animation and the tutorial orderboard override
            // below, so the buttons keep the defaults set above.
            if (ShowDialog)
            {
                ShowDialog = false;
                FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Dialog);
                return;
            }
            else if (ShowOrderboard)
            {
                ShowOrderboard = false;
                FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
                return;
            }
            else
            {
                // The rank bar animates only on full-HUD refreshes that open no pending screen.
                Timing.RunCoroutine(AnimatePlayerXPCoroutine());
            }
        }

        if (inFTUEZone)
        {
            FTUEData.LinkedOrderboard selectedOrderboard = FSGSingleton<OrderboardManager>.Instance.GetFTUETask().CurrentLinkedOrderboard;

            // During the tutorial only the board linked to the current tutorial task stays
            // available: building and second-bladesmith tasks keep the Chamberlain button, smelter
            // and first-bladesmith tasks keep the MasterSmith button. Any other linked value
            // leaves both buttons as set earlier.
            switch (selectedOrderboard)
            {
                case FTUEData.LinkedOrderboard.BuildingQuests:
                case FTUEData.LinkedOrderboard.BladesmithQuests2:
                    ChamberlainOrderboardButton.gameObject.SetActive(!ShowMinimalHUD);
                    MasterSmithOrderboardButton.gameObject.SetActive(false);
                    break;
                case FTUEData.LinkedOrderboard.SmelterQuests:
                case FTUEData.LinkedOrderboard.BladesmithQuests1:
                    ChamberlainOrderboardButton.gameObject.SetActive(false);
                    MasterSmithOrderboardButton.gameObject.SetActive(!ShowMinimalHUD);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Refresh the currencies UI elements by adding new currency without changing the player's overall amount stored locally on the device or in the cloud
    /// </summary>
    /// <param name="coinAmount"></param>
    /// <param name="gemAmount"></param>
    public void RefreshCurrencyValues(int coinAmount, int gemAmount)
    {
        // Only the displayed text changes: the current text is parsed back to a number and the
        // amount added. Zero or negative amounts are ignored, and stored player data is untouched.
        // Example: text "120" with coinAmount 30 becomes "150".
        if (coinAmount > 0)
        {
            CoinsText.text = string.Format("{0:0}", GameConstants.GetNumberForString(CoinsText.text) + coinAmount);
        }

        if (gemAmount > 0)
        {
            GemsText.text = string.Format("{0:0}", GameConstants.GetNumberForString(GemsText.text) + gemAmount);
        }
    }

    /// <summary>
    /// If the new coin/gem amount is greater than player data's, then animate the currencies incrementing
    /// HUD code that does not relate to player data's values is final at this point
    /// </summary>
    IEnumerator<float> AnimateHUDCurrencies()
    {
        float elapsedTime = 0;
        float timeToAnimate = 1.0f;

        // The starting values come from the displayed text, so any preview added by
        // RefreshCurrencyValues is the starting point of the animation.
        int initGems = GameConstants.GetNumberForString(GemsText.text);
        int initCoins = GameConstants.GetNumberForString(CoinsText.text);

        // The animation runs only when at least one displayed value is above its stored value; if
        // both are at or below, the text is left unchanged. Example: displayed 120 coins, stored
        // 100: after half a second the text reads 110, ending at 100.
        if (initGems <= FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.Gems
            && initCoins <= FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.Coins)
        {
            yield break;
        }
        else
        {
            while (elapsedTime < timeToAnimate)
            {
                elapsedTime += Time.deltaTime;
                // Clamp01 keeps the lerp factor at 1 on the last frame even when deltaTime
                // overshoots the one-second duration.
                float delta = Mathf.Clamp01(elapsedTime / timeToAnimate);
                float gems = Mathf.Lerp(initGems, FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.Gems, delta);
                float coins = Mathf.Lerp(initCoins, FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.Coins, delta);
                // A currency whose displayed value already equals its stored value is not
                // rewritten during the loop, though both texts are set to their stored totals
                // after it.
                if(initGems != FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.Gems)
                {
                    GemsText.text = string.Format("{0:0}", gems);
                }
                if(initCoins != FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.Coins)
                {
                    CoinsText.text = string.Format("{0:0}", coins);
                }
                yield return Timing.WaitForOneFrame;
            }

            GemsText.text = string.Format("{0:0}", FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.Gems);
            CoinsText.text = string.Format("{0:0}", FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.Coins);
        }
    }

    /// <summary>
    /// Animate the player's level progress image and the text for their level
    /// MUST BE CALLED AFTER the new rank is achieved and the player data has been updated
    /// </summary>
    IEnumerator<float> AnimatePlayerXPCoroutine()
    {
        float elapsedTime = 0;
        float initWaitTime = 1.0f;
        float timeToAnimate = 1.0f;
        // The starting fill is captured before the one-second wait, so the animation begins from
        // wherever the bar stood when the refresh happened.
        float initFillAmount = PlayerRankProgressImage.fillAmount;

        yield return Timing.WaitForSeconds(initWaitTime);

        float targetValue = FSGSingleton<PlayerDataManager>.Instance.NormalizedRankStatus;
        // A fill above the target means progress dropped, as after reaching a new rank, so the bar
        // restarts from empty. Example: fill 0.9 and target 0.2 animate from 0 to 0.2.
        if (initFillAmount > targetValue)
        {
            initFillAmount = 0.0f;
        }

        if (initFillAmount < targetValue)
        {
            // Each step waits a frame before setting the fill; the target is reread every frame,
            // and Mathf.Lerp clamps the factor so values past one second stay at the target.
            while (elapsedTime < timeToAnimate)
            {
                elapsedTime += Time.deltaTime;
                yield return Timing.WaitForOneFrame;
                PlayerRankProgressImage.fillAmount = Mathf.Lerp(initFillAmount, FSGSingleton<PlayerDataManager>.Instance.NormalizedRankStatus, elapsedTime / timeToAnimate);
            }
        }

        // The rank label is set after the bar finishes, or right after the wait when no growth is
        // needed; the rank's enum name is used as the localization term.
        PlayerRankText.text = I2.Loc.LocalizationManager.GetTermTranslation(FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank.ToString());
    }

    /// <summary>
    /// Show/hide game event UI elements in the HUD
    /// </summary>
    void RefreshEventHUDElements()
    {
        // Dictionary indexing throws if any of the multiplier keys used below is absent from the
        // settings data.
        Dictionary<string, float> gameDataValues = FSGSingleton<SettingsManager>.Instance.GameDataInstance.GameDataValues;
        if (!ShowMinimalHUD)
        {
            // Each banner is a localized format string filled with the configured multiplier for
            // that event.
            CoinsEventBannerText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("HUDCoinsEventBannerKey"), gameDataValues["CoinEventMoreIAPCoinsMultiplier"]);
            GemsEventBannerText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("HUDGemsEventBannerKey"), gameDataValues["GemEventMoreIAPGemsMultiplier"]);
        }

        CoinsEventBannerImage.gameObject.SetActive(!ShowMinimalHUD && FSGSingleton<GameEventsManager>.Instance.IsCoinEventInProgress);
        GemsEventBannerImage.gameObject.SetActive(!ShowMinimalHUD && FSGSingleton<GameEventsManager>.Instance.IsGemEventInProgress);
        ShopEventBannerImage.gameObject.SetActive(!ShowMinimalHUD && FSGSingleton<GameEventsManager>.Instance.IsOreEventInProgress);
        AdsGemEventBadgeGo.SetActive(!ShowMinimalHUD && FSGSingleton<GameEventsManager>.Instance.IsGemEventInProgress);

        GameEventHUDGo.gameObject.SetActive(!ShowMinimalHUD && FSGSingleton<GameEventsManager>.Instance.IsEventInProgress);
        // Icon, info text and badge text are updated whenever an event runs, even while hidden on
        // a minimal screen, so they are current when the full HUD returns.
        if (FSGSingleton<GameEventsManager>.Instance.IsEventInProgress)
        {
            GameEventIcon.sprite = FSGSingleton<UIManager>.Instance.GameEventUIInstance.CurrentEventBannerSprite;
            EventHUDInfoText.text = FSGSingleton<GameEventsManager>.Instance.EventHUDInfoText;

            if (FSGSingleton<GameEventsManager>.Instance.IsGemEventInProgress)
            {
                AdsGemEventBadgeText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("AdsBadgeKey"), gameDataValues["GemEventAdsGemRewardMultiplier"]);
            }
        }
    }

    /// <summary>
    /// Hide the arrows that point to the orderboard buttons after the player has reached the configured rank or after the configured time
    /// </summary>
    public void HandleTutorialArrows()
    {
        // The configured rank is stored as a float and truncated to int before comparing. Example:
        // config 3.0 with player rank 2 shows the arrows; rank 3 or higher hides them.
        bool showUntilPlayerRank = (int)FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank < (int)FSGSingleton<SettingsManager>.Instance.GameDataInstance.GameDataValues["ShowOrderboardArrowUntilPlayerRank"];
        float timeToHideSeconds = FSGSingleton<SettingsManager>.Instance.GameDataInstance.GameDataValues["ShowOrderboardArrowDurationSeconds"];

        // Both orderboard arrows are switched together by the rank test.
        MasterSmithPointingArrowImage.gameObject.SetActive(showUntilPlayerRank);
        ChamberlainPointingArrowImage.gameObject.SetActive(showUntilPlayerRank);

        // The configured value is in seconds; zero or less keeps the
        // arrows visible until the rank condition turns them off.
        if (showUntilPlayerRank && timeToHideSeconds > 0) Timing.CallDelayed(timeToHideSeconds, () =>
        {
            MasterSmithPointingArrowImage.gameObject.SetActive(false);
            ChamberlainPointingArrowImage.gameObject.SetActive(false);
        });
    }

    public void ShowShopTutorialArrow(bool state)
    {
        // Shown arrows are moved back to the reset position; hidden ones keep their last position.
        ShopButtonPointingArrowImage.gameObject.SetActive(state);
        if (state)
        {
            ShopButtonPointingArrowImage.rectTransform.anchoredPosition = TUTORIAL_HUD_ARROW_RESET_POSITION;
        }
    }
}
