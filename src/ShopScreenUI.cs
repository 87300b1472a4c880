/*
 * Runs the shop screen, where three tabs switch between ore, ingot and building offers, and each
 * tab change or showing of the screen calls RefreshData. RefreshData resets a pool of
 * ShopElementUI instances, grows the pool when a tab needs more elements than it holds, and fills
 * the first ones with that tab's offers. Depending on tutorial flags, it then shows the tutorial
 * UI anchored to the control the player should use next. Elements are reused across tabs and never
 * destroyed, so any not needed by the current tab stay hidden after their reset. ShopElementUI
 * calls RefreshData again after every confirmed purchase attempt.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopScreenUI : ScreenUI
{

    public enum ShopTab
    {
        Ores,
        Ingots,
        Buildings
    }

    [Header("Common buttons")]
    public Button CloseButton = null;

    [Header("Content Section")]
    public ShopElementUI ShopElementUIPrefab = null;
    public RectTransform ContentRectTransform = null;
    public ContentSizeFitter ShopContentParent = null;
    [Header("Tabs Section")]
    public Toggle OreToggle = null;
    public Toggle IngotToggle = null;
    public Toggle BuidlingsToggle = null;

    /// <summary>
    /// The tab drawn by RefreshData; it starts on Ores, matching the toggle states set in Awake.
    /// </summary>
    ShopTab _currentShopTab = ShopTab.Ores;

    /// <summary>
    /// Pool of instantiated elements. It only grows, and elements beyond the current tab's count
    /// remain hidden after Reset.
    /// </summary>
    List<ShopElementUI> _shopElements = new List<ShopElementUI>();

    private void Awake()
    {
        OreToggle.isOn = true;
        IngotToggle.isOn = false;
        BuidlingsToggle.isOn = false;
    }

    private void OnEnable()
    {
        CloseButton.onClick.AddListener(OnCloseButtonClicked);
        // onValueChanged fires both when a toggle turns on and when it turns off; each handler
        // acts only on true, so a toggle turning off triggers no refresh.
        OreToggle.onValueChanged.AddListener(OnOresTabSelected);
        IngotToggle.onValueChanged.AddListener(OnIngotsTabSelected);
        BuidlingsToggle.onValueChanged.AddListener(OnBuildingsTabSelected);
    }

    private void OnDisable()
    {
        CloseButton.onClick.RemoveListener(OnCloseButtonClicked);
        OreToggle.onValueChanged.RemoveListener(OnOresTabSelected);
        IngotToggle.onValueChanged.RemoveListener(OnIngotsTabSelected);
        BuidlingsToggle.onValueChanged.RemoveListener(OnBuildingsTabSelected);
    }

    private void OnOresTabSelected(bool state)
    {
        if (state)
        {
            _currentShopTab = ShopTab.Ores;
            RefreshData();
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
        }
    }

    private void OnIngotsTabSelected(bool state)
    {
        if (state)
        {
            _currentShopTab = ShopTab.Ingots;
            RefreshData();
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
        }
    }

    private void OnBuildingsTabSelected(bool state)
    {
        if (state)
        {
            _currentShopTab = ShopTab.Buildings;
            RefreshData();
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
        }
    }

    /// <summary>
    /// Shows the screen.
    /// </summary>  
    /// <param name="state"> Indicates if the group will be shown or hidden.</param>
    public override void Show(bool state)
    {
        base.Show(state);
        if (state)
        {
            Debug.LogFormat("SHop show");
            RefreshData();
        }
    }

    /// <summary>
    /// Resets every pooled element first, so none keeps an offer or a pending confirmation from the
    /// previous tab, and then redraws the current tab.
    /// </summary>
    public void RefreshData()
    {
        foreach (var shopElement in _shopElements)
        {
            shopElement.Reset();
        }
        var gameDatas = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;

        switch (_currentShopTab)
        {
            case ShopTab.Ores:
                {
                    // Ores and buildings pin the content to the top centre; ingots pin it to the
                    // top left.
                    ContentRectTransform.pivot = new Vector2(0.5f, 1);
                    var oreShopItems = FSGSingleton<SettingsManager>.Instance.OreShopDataInstance.OreShopItems;
                    if (_shopElements.Count < oreShopItems.Count)
                    {
                        // Spawns only the shortfall; for example, with 2 pooled elements and 5 ore
                        // offers, 3 more are created.
                        SpawnShopElements(oreShopItems.Count - _shopElements.Count);
                    }

                    for (var i = 0; i < oreShopItems.Count; i++)
                    {
                        _shopElements[i].InitOreShopItem(oreShopItems[i]);
                    }

                    // Before the first low grade ore purchase, the tutorial points at the first
                    // element's buy button; during the Bladesmith2 step, it points at the
                    // buildings tab.
                    if (gameDatas.HasSeenCollectedTinTutorial && !gameDatas.HasSeenBuyLowGradeOreTutorial)
                    {
                        FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(96, 8), _shopElements[0].BuyButton.transform, new Vector3(0, 0, 340));
                    }
                    else if (gameDatas.HasSeenCollectedSmeltOreTutorial && gameDatas.HasUpgradedSmelterTutorial && !gameDatas.HasPurchasedBladesmith2Tutorial)
                    {
                        FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(38, 90), BuidlingsToggle.transform, Vector3.zero);
                    }
                }
                break;
            case ShopTab.Ingots:
                {
                    ContentRectTransform.pivot = new Vector2(0, 1);
                    var ingotShopItems = FSGSingleton<SettingsManager>.Instance.IngotShopDataInstance.IngotShopItems;
                    if (_shopElements.Count < ingotShopItems.Count)
                    {
                        SpawnShopElements(ingotShopItems.Count - _shopElements.Count);
                    }

                    for (var i = 0; i < ingotShopItems.Count; i++)
                    {
                        _shopElements[i].InitIngotShopItem(ingotShopItems[i]);
                    }
                    
                    if (gameDatas.HasSeenCollectedTinTutorial && !gameDatas.HasSeenBuyLowGradeOreTutorial)
                    {
                        // Neither tutorial step can be completed on the ingots tab, so the hint
                        // points at the tab that completes the pending step: ores or buildings.
                        FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(60, 90), OreToggle.transform, Vector3.zero);
                    }
                    else if (gameDatas.HasSeenCollectedSmeltOreTutorial && gameDatas.HasUpgradedSmelterTutorial && !gameDatas.HasPurchasedBladesmith2Tutorial)
                    {
                        FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(38, 90), BuidlingsToggle.transform, Vector3.zero);
                    }
                }
                break;
            case ShopTab.Buildings:
                {
                    ContentRectTransform.pivot = new Vector2(0.5f, 1);
                    // Uses the first two pooled elements without spawning any, so at least two
                    // must already exist in the pool.
                    _shopElements[0].InitBladesmithData();
                    _shopElements[1].InitSmelterBuildingItem();
                    
                    if (gameDatas.HasSeenCollectedTinTutorial && !gameDatas.HasSeenBuyLowGradeOreTutorial)
                    {
                        FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(60, 90), OreToggle.transform, Vector3.zero);
                    }
                    else if (gameDatas.HasSeenCollectedSmeltOreTutorial && gameDatas.HasUpgradedSmelterTutorial && !gameDatas.HasPurchasedBladesmith2Tutorial)
                    {
                        // During the Bladesmith2 step, the hint points at the bladesmith element's
                        // buy button, since that element is always at index 0 on this tab.
                        FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(96, 8), _shopElements[0].BuyButton.transform, new Vector3(0, 0, 340));
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Instantiates count copies of the prefab under the content parent and adds them to the pool;
    /// RefreshData fills them afterward.
    /// </summary>
    void SpawnShopElements(int count)
    {
        for (var i = 0; i < count; i++)
        {
            ShopElementUI shopElement = Instantiate(ShopElementUIPrefab, ShopContentParent.transform);
            _shopElements.Add(shopElement);
        }
    }

    private void OnCloseButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
        // Also hides any tutorial UI this screen showed, so it does not stay over the HUD.
        FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(false, Vector2.zero, null, null);
    }
}
