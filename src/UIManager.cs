/*
 * Acts as a singleton that switches between full screens. ShowScreen hides every screen, records
 * the outgoing one in PreviousScreen, and shows the requested one. It then asks the grid manager
 * to refresh world data. Some screens, such as Ads, Shop and Smelter, also show the HUD beneath
 * them. The popups are hidden once in Awake and are not part of screen switching. Start opens the
 * loading screen.
 */
using System;
using FSG.Log;
using UnityEngine;
using Object = UnityEngine.Object;

public class UIManager : FSGSingleton<UIManager>
{
    public enum Screen
    {
        None,
        Ads,
        HUD,
        IAPGems,
        IAPCoins,
        Leaderboard,
        Settings,
        CraftingGame,
        CustomerSupport,
        Bladesmith,
        Smelter,
        Recipe,
        Tavern,
        LoadingScreen,
        Shop,
        OrderboardScreen,
        Dialog,
        TestingHut,
        GameEvent
    }

    public HUDUI HUDUIInstance;
    public IAPScreenUI IAPUIInstance;
    public TutorialUI TutorialUIInstance;
    public ShopScreenUI ShopScreenUIInstance;
    public AdsBuildingUI AdsBuildingUIInstance;
    public SettingsScreenUI SettingsUIInstance;
    public LeaderboardsScreen LeaderboardsUIInstance;
    public RecipeScreenUI RecipeScreenUIInstance;
    public TavernScreenUI TavernScreenUIInstance;
    public LoadingScreenUI LoadingScreenUIInstance;
    public SmelterScreenUI SmelterScreenUIInstance;
    public CustomerSupportUI CustomerSupportUIInstance;
    public OrderboardScreenUI OrderboardScreenUIInstance;
    public BladesmithScreenUI BladesmithScreenUIInstance;
    public NotEnoughStoragePopup NotEnoughStoragePopupInstance;
    public SellInventoryItemPopup SellInventoryItemPopupInstance;
    public NotEnoughCurrencyPopup NotEnoughCurrencyPopupInstance;
    public CraftingMiniGameManager CraftingMiniGameManagerInstance;
    public FloatingAnimations FloatingAnimationsInstance;
    public TestingHut TestingHutInstance;
    public DialogUI DialogUIInstance;
    public GameEventUI GameEventUIInstance;

    /// <summary>
    /// Starts as None, the enum's default value, so the first ShowScreen from Start goes ahead and
    /// records None as the previous screen.
    /// </summary>
    public Screen CurrentScreen { get; private set; }
    /// <summary>
    /// Only one step back is kept, not a history. After HUD then Shop, ShowPreviousScreen returns
    /// to HUD and sets this to Shop, so calling it again goes back to Shop.
    /// </summary>
    public Screen PreviousScreen { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        // HideUI does not include the popups, so they are hidden here once at startup.
        NotEnoughStoragePopupInstance.Show(false);
        NotEnoughCurrencyPopupInstance.Show(false,Currency.Coin);
        SellInventoryItemPopupInstance.Show(false,null,null);
    }

    private void Start()
    {
        ShowScreen(Screen.LoadingScreen);
    }

    public void ShowPreviousScreen()
    {
        ShowScreen(PreviousScreen);
    }

    public void ShowScreen(Screen screenToShow)
    {
        // Asking for the screen already shown does nothing. No Show call runs, so a screen that
        // refreshes in Show, like the ads screen, is not refreshed, and neither is the grid.
        if (CurrentScreen == screenToShow)
        {
            return;
        }

        // Hiding first lets each case below turn on only what it needs. A screen left out of
        // HideUI would stay visible across switches.
        HideUI();

        PreviousScreen = CurrentScreen;
        CurrentScreen = screenToShow;
        switch (CurrentScreen)
        {
            case Screen.LoadingScreen:
                LoadingScreenUIInstance.Show(true);
                break;
            case Screen.None:
                // HideUI has already hidden the HUD, so None leaves no screen visible.
                HUDUIInstance.Show(false);
                break;
            case Screen.HUD:
                HUDUIInstance.Show(true);
                break;
            case Screen.Ads:
                HUDUIInstance.Show(true);
                AdsBuildingUIInstance.Show(true);
                break;
            case Screen.IAPGems:
                IAPUIInstance.Show(true, false);
                break;
            case Screen.IAPCoins:
                IAPUIInstance.Show(true,true);
                break;
            case Screen.Settings:
                SettingsUIInstance.Show(true);
                break;
            case Screen.CraftingGame:
                CraftingMiniGameManagerInstance.Show(true);
                break;
            case Screen.Leaderboard:
                LeaderboardsUIInstance.Show(true);
                break;
            case Screen.CustomerSupport:
                CustomerSupportUIInstance.Show(true);
                break;
            case Screen.Bladesmith:
                BladesmithScreenUIInstance.Show(true);
                break;
            case Screen.Smelter:
                HUDUIInstance.Show(true);
                SmelterScreenUIInstance.Show(true);
                break;
            case Screen.Recipe:
                HUDUIInstance.Show(true);
                RecipeScreenUIInstance.Show(true);
                break;
            case Screen.Tavern:
                TavernScreenUIInstance.Show(true);
                break;
            case Screen.OrderboardScreen:
                HUDUIInstance.Show(true);
                OrderboardScreenUIInstance.Show(true);
                break;
            case Screen.Shop:
                HUDUIInstance.Show(true);
                ShopScreenUIInstance.Show(true);
                break;
            case Screen.Dialog:
                FSGDebug.LogFormat("Showing dialog");
                DialogUIInstance.Show(true);
                break;
            case Screen.TestingHut:
                TestingHutInstance.Show(true);
                break;
            case Screen.GameEvent:
                GameEventUIInstance.Show(true);
                break;
            default:
                // Every enum member has a case above, so this logs only for a value cast from
                // outside the enum.
                FSGDebug.LogErrorFormat("Unhandled UI Mode '{0}' - please handle!",CurrentScreen);
                break;
        }

        // Runs after every real screen change, whichever screen was chosen.
        FSGSingleton<GridManager>.Instance.RefreshWorldData();
    }

    private void HideUI()
    {
        HUDUIInstance.Show(false);
        IAPUIInstance.Show(false);
        TestingHutInstance.Show(false);
        SettingsUIInstance.Show(false);
        ShopScreenUIInstance.Show(false);
        AdsBuildingUIInstance.Show(false);
        RecipeScreenUIInstance.Show(false);
        TavernScreenUIInstance.Show(false);
        LeaderboardsUIInstance.Show(false);
        SmelterScreenUIInstance.Show(false);
        LoadingScreenUIInstance.Show(false);
        CustomerSupportUIInstance.Show(false);
        OrderboardScreenUIInstance.Show(false);
        BladesmithScreenUIInstance.Show(false);
        CraftingMiniGameManagerInstance.Show(false);
        DialogUIInstance.Show(false);
        GameEventUIInstance.Show(false);
    }
}
