/*
 * Drives the order board screen: when it is shown, when a tab is selected, or as the callback
 * passed to a claim, RefreshVisuals reads the current tasks from OrderboardManager and player data
 * and rewrites the widgets. While an FTUE task exists, one single task card is shown and only the
 * section linked to that task is filled. Otherwise the Chamberlain tab shows the building and
 * second bladesmith sections and the Master Smith tab shows the first bladesmith and smelter
 * sections. Each section method also writes its values into the shared FTUE widgets, so the last
 * section written wins there. Claim handlers disable their button, ask OrderboardManager to claim,
 * and pass RefreshVisuals as the callback; a redraw sets each claim button's interactable state
 * again from task completion.
 */
using FSG;
using FSG.Util;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen ui for orderboard screen
/// </summary>
public class OrderboardScreenUI : ScreenUI
{
    /// <summary>
    /// Width of a full progress bar while an FTUE task is active; the FTUE card's bar and the
    /// section bar receive the same value.
    /// </summary>
    private const float FTUE_TASK_STATUS_FULL_BAR_WIDTH = 494;
    /// <summary>
    /// Full bar width used when no FTUE task is active.
    /// </summary>
    private const float TASK_STATUS_FULL_BAR_WIDTH = 314;

    /// <summary>
    /// Evaluated on every read, so a bar's width matches whether an FTUE task exists at the moment
    /// of the refresh. Example: with 3 of 10 done, a bar is 494 * 3 / 10 = 148.2 wide in FTUE mode
    /// and 314 * 3 / 10 = 94.2 otherwise.
    /// </summary>
    private float TaskStatusFullBarWidth =>
        FSGSingleton<OrderboardManager>.Instance.GetFTUETask() != null
            ? FTUE_TASK_STATUS_FULL_BAR_WIDTH
            : TASK_STATUS_FULL_BAR_WIDTH;

    /// <summary>
    /// The two tab toggles are kept mutually exclusive by the tab handlers below, which switch the
    /// other toggle off by hand.
    /// </summary>
    [Header("Common buttons")]
    public Button CloseButton;
    /// <summary>
    /// Moved by RefreshVisuals between the single-card and multi-section positions.
    /// </summary>
    public RectTransform CloseButtonRectTransform;
    /// <summary>
    /// Hidden as a whole while an FTUE task is active.
    /// </summary>
    public GameObject OrderboardTabs;
    public Toggle ChamberlainToggle;
    public Toggle MasterSmithToggle;

    /// <summary>
    /// The container is shown only on the Master Smith tab outside FTUE mode; inside it, the
    /// section root and the 'no tasks' text swap visibility depending on whether a smelter order
    /// exists.
    /// </summary>
    [Header("Smelter Task")]
    public GameObject SmelterTaskContainer;
    public GameObject SmelterTaskSectionGo;
    public TMPro.TextMeshProUGUI NoSmelterTasksText;
    public Button SmelterTaskClaimButton;
    public TMPro.TextMeshProUGUI SmelterTaskTitle;
    public TMPro.TextMeshProUGUI SmelterTaskStatus;
    public TMPro.TextMeshProUGUI SmelterTaskDescription;
    public Image SmelterTaskIcon;
    public Image SmelterTaskStatusBar;
    public GameObject SmelterTaskCoinReward;
    public TMPro.TextMeshProUGUI SmelterTaskCoinRewardText;
    public GameObject SmelterTaskGemReward;
    public TMPro.TextMeshProUGUI SmelterTaskGemRewardText;
    /// <summary>
    /// Shown for GiveIngot orders, carrying the resale value of matching ingots.
    /// </summary>
    public GameObject SmelterGiveIngotsCoinReward;
    public TMPro.TextMeshProUGUI SmelterGiveIngotsCoinRewardText;

    /// <summary>
    /// Shown only on the Chamberlain tab outside FTUE mode.
    /// </summary>
    [Header("Building Task")]
    public GameObject BuildingTaskContainer;
    public GameObject BuildingTaskSectionGo;
    public TMPro.TextMeshProUGUI NoBuildingTasksText;
    public Button BuildingTaskClaimButton;
    public TMPro.TextMeshProUGUI BuildingTaskTitle;
    public TMPro.TextMeshProUGUI BuildingTaskStatus;
    public TMPro.TextMeshProUGUI BuildingTaskDescription;
    public Image BuildingTaskIcon;
    public Image BuildingTaskStatusBar;
    public GameObject BuildingTaskCoinReward;
    public GameObject BuildingTaskGemReward;

    public TMPro.TextMeshProUGUI BuildingTaskCoinRewardText;

    public TMPro.TextMeshProUGUI BuildingTaskGemRewardText;

    /// <summary>
    /// Shown only on the Master Smith tab outside FTUE mode.
    /// </summary>
    [Header("Bladesmith 1 Task")]
    public GameObject Bladesmith1TaskContainer;
    public GameObject Bladesmith1TaskSectionGo;
    public TMPro.TextMeshProUGUI NoBladesmith1TasksText;
    public Button Bladesmith1TaskClaimButton;
    public TMPro.TextMeshProUGUI Bladesmith1TaskTitle;
    public TMPro.TextMeshProUGUI Bladesmith1TaskStatus;
    public TMPro.TextMeshProUGUI Bladesmith1TaskDescription;
    public Image Bladesmith1TaskIcon;
    public Image Bladesmith1TaskStatusBar;
    public GameObject Bladesmith1TaskCoinReward;
    public TMPro.TextMeshProUGUI Bladesmith1TaskCoinRewardText;
    public GameObject Bladesmith1TaskGemReward;
    public TMPro.TextMeshProUGUI Bladesmith1TaskGemRewardText;
    /// <summary>
    /// Extra coin reward for GiveWeapon orders, filled from the resale value OrderboardManager
    /// reports for matching weapons.
    /// </summary>
    public GameObject Bladesmith1WeaponValueCoinReward;
    public TMPro.TextMeshProUGUI Bladesmith1WeaponValueCoinRewardText;
    
    /// <summary>
    /// Shown only on the Chamberlain tab outside FTUE mode; same layout as the first bladesmith
    /// section.
    /// </summary>
    [Header("Bladesmith 2 Task")]
    public GameObject Bladesmith2TaskContainer;
    public GameObject Bladesmith2TaskSectionGo;
    public TMPro.TextMeshProUGUI NoBladesmith2TasksText;
    public Button Bladesmith2TaskClaimButton;
    public TMPro.TextMeshProUGUI Bladesmith2TaskTitle;
    public TMPro.TextMeshProUGUI Bladesmith2TaskStatus;
    public TMPro.TextMeshProUGUI Bladesmith2TaskDescription;
    public Image Bladesmith2TaskIcon;
    public Image Bladesmith2TaskStatusBar;
    public GameObject Bladesmith2TaskCoinReward;
    public TMPro.TextMeshProUGUI Bladesmith2TaskCoinRewardText;
    public GameObject Bladesmith2TaskGemReward;
    public TMPro.TextMeshProUGUI Bladesmith2TaskGemRewardText;
    public GameObject Bladesmith2WeaponValueCoinReward;
    public TMPro.TextMeshProUGUI Bladesmith2WeaponValueCoinRewardText;

    
    /// <summary>
    /// Single card shared by all four sections. Every Show method writes here as well, so outside
    /// FTUE mode it mostly holds the last section written, the second bladesmith one, while the
    /// container is hidden.
    /// </summary>
    [Header("FTUE Task")]
    public GameObject FTUETaskContainer;
    public Image FTUEBackgroundImage;
    /// <summary>
    /// Shown instead of the FTUE claim button while the linked task is incomplete; it closes the
    /// screen through the same handler as CloseButton.
    /// </summary>
    public Button FTUEOkButton;
    
    public Button FTUETaskClaimButton;
    public TMPro.TextMeshProUGUI FTUETaskTitle;
    public TMPro.TextMeshProUGUI FTUETaskStatus;
    public TMPro.TextMeshProUGUI FTUETaskDescription;
    public Image FTUETaskStatusBar;
    public Image FTUETaskIcon;
    public GameObject FTUETaskCoinReward;
    public TMPro.TextMeshProUGUI FTUETaskCoinRewardText;
    public GameObject FTUETaskGemReward;
    public TMPro.TextMeshProUGUI FTUETaskGemRewardText;
    public GameObject FTUETaskWeaponValueCoinReward;
    public TMPro.TextMeshProUGUI FTUETaskWeaponValueCoinRewardText;


    /// <summary>
    /// Close button anchored positions for the single FTUE card layout and for the multi-section
    /// layout; only the y offset differs.
    /// </summary>
    private static readonly Vector2 CLOSE_BUTTON_SINGLE_TASK_ANCHORED_POSITION = new Vector2(-40, -65);
    private static readonly Vector2 CLOSE_BUTTON_MULTI_TASK_ANCHORED_POSITION = new Vector2(-40, -50);

    /// <summary>
    /// Awake runs before OnEnable, so no listener is registered yet and setting isOn here triggers
    /// no refresh; the Chamberlain tab starts selected.
    /// </summary>
    private void Awake()
    {
        ChamberlainToggle.isOn = true;
        MasterSmithToggle.isOn = false;
    }

    /// <summary>
    /// Listeners are added here and removed in OnDisable, keeping one subscription per handler for
    /// each enable cycle; adding without the matching removal would stack duplicates, so a single
    /// click would claim or close more than once.
    /// </summary>
    private void OnEnable()
    {
        CloseButton.onClick.AddListener(OnCloseButtonClicked);
        ChamberlainToggle.onValueChanged.AddListener(OnChamberlainTabSelected);
        MasterSmithToggle.onValueChanged.AddListener(OnMasterSmithTabSelected);
        
        SmelterTaskClaimButton.onClick.AddListener(OnSmelterTaskClaimButtonClicked);
        BuildingTaskClaimButton.onClick.AddListener(OnBuildingTaskClaimButtonClicked);
        Bladesmith1TaskClaimButton.onClick.AddListener(OnBladesmith1TaskClaimButtonClicked);
        Bladesmith2TaskClaimButton.onClick.AddListener(OnBladesmith2TaskClaimButtonClicked);
        FTUETaskClaimButton.onClick.AddListener(OnFTUETaskClaimButtonClicked);
        // The FTUE OK button reuses the close handler.
        FTUEOkButton.onClick.AddListener(OnCloseButtonClicked);
    }

    private void OnDisable()
    {
        CloseButton.onClick.RemoveListener(OnCloseButtonClicked);
        ChamberlainToggle.onValueChanged.RemoveListener(OnChamberlainTabSelected);
        MasterSmithToggle.onValueChanged.RemoveListener(OnMasterSmithTabSelected);
        
        SmelterTaskClaimButton.onClick.RemoveListener(OnSmelterTaskClaimButtonClicked);
        BuildingTaskClaimButton.onClick.RemoveListener(OnBuildingTaskClaimButtonClicked);
        Bladesmith1TaskClaimButton.onClick.RemoveListener(OnBladesmith1TaskClaimButtonClicked);
        Bladesmith2TaskClaimButton.onClick.RemoveListener(OnBladesmith2TaskClaimButtonClicked);
        FTUETaskClaimButton.onClick.RemoveListener(OnFTUETaskClaimButtonClicked);
        FTUEOkButton.onClick.RemoveListener(OnCloseButtonClicked);
    }

    /// <summary>
    /// Refreshes only when the screen is shown; hiding leaves the widgets as they are.
    /// </summary>
    public override void Show(bool state)
    {
        base.Show(state);

        if (state)
            RefreshVisuals();
    }

    /// <summary>
    /// Refreshes both toggles and their tasks
    /// </summary>
    private void RefreshVisuals()
    {
        // Until the first FTUE dialog has been seen, the predialog for the next FTUE task is
        // played and nothing is redrawn, so the widgets keep their previous state.
        PlayerData.GameData gameData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
        if (!gameData.HasSeenFTUEFirstDialog)
        {
            FSGSingleton<OrderboardManager>.Instance.PlayPredialogForNextFTUETask();
            return;
        }
        
        // A non-null FTUE task switches the whole screen into single-card mode.
        FTUEData.FTUETask ftueTask = FSGSingleton<OrderboardManager>.Instance.GetFTUETask();
        
        // With an FTUE task, only the FTUE container and its background show. Without one, the
        // tabs and close button show, and the selected toggle picks which pair of section
        // containers is visible.
        CloseButton.gameObject.SetActive(ftueTask == null);
        OrderboardTabs.SetActive(ftueTask == null);
        FTUETaskContainer.SetActive(ftueTask != null);
        BuildingTaskContainer.SetActive(ChamberlainToggle.isOn && ftueTask == null);
        Bladesmith2TaskContainer.SetActive(ChamberlainToggle.isOn && ftueTask == null);
        Bladesmith1TaskContainer.SetActive(MasterSmithToggle.isOn && ftueTask == null);
        SmelterTaskContainer.SetActive(MasterSmithToggle.isOn && ftueTask == null);
        FTUEBackgroundImage.enabled = ftueTask != null;

        // Uses the single-card position when an FTUE task exists and the multi-section position
        // otherwise.
        CloseButtonRectTransform.anchoredPosition = ftueTask != null ? 
            CLOSE_BUTTON_SINGLE_TASK_ANCHORED_POSITION : CLOSE_BUTTON_MULTI_TASK_ANCHORED_POSITION;

        // Only the linked section is filled, so the shared FTUE widgets carry that task's values.
        // A linked orderboard value outside these four cases fills nothing and leaves the FTUE
        // widgets from the last refresh.
        if (ftueTask != null)
        {
            switch (ftueTask.CurrentLinkedOrderboard)
            {
                case FTUEData.LinkedOrderboard.SmelterQuests:
                    ShowSmelterOrder();
                    break;
                case FTUEData.LinkedOrderboard.BuildingQuests:
                    ShowBuildingOrder();
                    break;
                case FTUEData.LinkedOrderboard.BladesmithQuests1:
                    ShowBladesmithOrderboard1Order();
                    break;
                case FTUEData.LinkedOrderboard.BladesmithQuests2:
                    ShowBladesmithOrderboard2Order();
                    break;
            }

            // Must come after the switch, because the Show method has just set the claim button's
            // visibility from task completion. The tutorial pointer is shown on it when the task
            // can be claimed; no hide call is made here otherwise.
            if (FTUETaskClaimButton.gameObject.activeSelf)
            {
                FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(90, -30), FTUETaskClaimButton.transform);
            }
        }
        else
        {
            // All four sections are filled whatever tab is selected. Hidden containers receive
            // values that stay unseen until their tab is selected, and selecting a tab refreshes
            // again.
            ShowSmelterOrder();
            ShowBuildingOrder();
            ShowBladesmithOrderboard1Order();
            ShowBladesmithOrderboard2Order();
        }
        
    }

    /// <summary>
    /// Refreshes the smelter tasks section
    /// </summary>
    private void ShowSmelterOrder()
    {
        // A null order means the smelter board has no task; the else branch then shows the 'no
        // tasks' text and hides both claim buttons and the OK button.
        SmelterOrderboardData.SmelterOrder smelterOrder = FSGSingleton<OrderboardManager>.Instance.GetSmelterTask();

        if (smelterOrder != null)
        {
            SmelterTaskSectionGo.SetActive(true);
            NoSmelterTasksText.gameObject.SetActive(false);
            bool _ = FSGSingleton<OrderboardManager>.Instance.IsSmelterTaskComplete();
            // Progress counter kept in player data and compared against the order's Quantity
            // below.
            PlayerData.OrderboardStatusData.SmelterOrderStatus smelterOrderStatus =
                FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData
                    .SmelterOrderStatusData;

            // Chained assignments write each value to the section widget and to the shared FTUE
            // widget in one step.
            FTUETaskTitle.text = SmelterTaskTitle.text =
                I2.Loc.LocalizationManager.GetTermTranslation(smelterOrder.TaskTitleKey);
            
            FTUETaskDescription.text = SmelterTaskDescription.text =
                I2.Loc.LocalizationManager.GetTermTranslation(smelterOrder.TaskDescriptionKey);
            
            // A reward widget is hidden when its amount is 0, but its text is still set, e.g. to
            // "x0". The ingot resale rewards are hidden here first and shown again only by the
            // GiveIngot case, so an earlier GiveIngot order cannot leave them visible.
            bool hasCoinReward = smelterOrder.RewardCoins > 0;
            FTUETaskWeaponValueCoinReward.SetActive(false);
            SmelterGiveIngotsCoinReward.SetActive(false);
            SmelterTaskCoinReward.SetActive(hasCoinReward);
            FTUETaskCoinReward.SetActive(hasCoinReward);
            FTUETaskCoinRewardText.text =
                SmelterTaskCoinRewardText.text = string.Format("x{0}", smelterOrder.RewardCoins);

            bool hasGemReward = smelterOrder.RewardGems > 0;
            SmelterTaskGemReward.SetActive(hasGemReward);
            FTUETaskGemReward.SetActive(hasGemReward);
            FTUETaskGemRewardText.text =
                SmelterTaskGemRewardText.text = string.Format("x{0}", smelterOrder.RewardGems);

            // Progress is the full width times completed over quantity; because the product is a
            // float, the fraction is kept. Example outside FTUE mode: 7 of 20 gives 314 * 7 / 20 =
            // 109.9. Over-completion such as 25 of 20 gives 392.5, which is clamped to 314, and a
            // negative count clamps to 0.
            float newSmelterTasksStatusBarWidth =
                Mathf.Clamp(
                    TaskStatusFullBarWidth * smelterOrderStatus.QuantityCompleted /
                    smelterOrder.Quantity,
                    0,
                    TaskStatusFullBarWidth);
            // Only the width varies. The y of -6 is written every time, so the bar's height offset
            // relative to its anchors stays fixed.
            Vector2 newSmelterSizeDelta = new Vector2(newSmelterTasksStatusBarWidth, -6);
            SmelterTaskStatusBar.rectTransform.sizeDelta =
                FTUETaskStatusBar.rectTransform.sizeDelta = 
                    newSmelterSizeDelta;

            // Each requirement type picks a status template, an item name and an icon. The
            // template receives the translated name, the completed count clamped into 0..Quantity,
            // and Quantity; 25 of 20 therefore displays 20 and 20.
            switch (smelterOrder.OrderType)
            {
                // CraftIngot and SellIngot differ only in their status template; both name and
                // draw the required ingot, using the enum's description as the term key.
                case SmelterOrderboardData.SmelterRequirementType.CraftIngot:
                {
                    string statusString = I2.Loc.LocalizationManager.GetTermTranslation("OrderboardCraftingStatusKey");
                    FTUETaskStatus.text =
                        SmelterTaskStatus.text = string.Format(
                            statusString,
                            I2.Loc.LocalizationManager.GetTermTranslation(
                                FSG.Util.Helpers.EnumHelpers.Description(smelterOrder.IngotRequirement)),
                            Mathf.Clamp(smelterOrderStatus.QuantityCompleted, 0, smelterOrder.Quantity),
                            smelterOrder.Quantity);
                    FTUETaskIcon.sprite =
                        SmelterTaskIcon.sprite =
                            FSGSingleton<ResourceLoadingManager>.Instance.GetIngotSprite(
                                smelterOrder.IngotRequirement);
                    break;
                }
                case SmelterOrderboardData.SmelterRequirementType.SellIngot:
                    {
                        string statusString = I2.Loc.LocalizationManager.GetTermTranslation("OrderboardSellingStatusKey");
                        FTUETaskStatus.text =
                            SmelterTaskStatus.text = string.Format(
                                statusString,
                                I2.Loc.LocalizationManager.GetTermTranslation(
                                    FSG.Util.Helpers.EnumHelpers.Description(smelterOrder.IngotRequirement)),
                                Mathf.Clamp(smelterOrderStatus.QuantityCompleted, 0, smelterOrder.Quantity),
                                smelterOrder.Quantity);
                        FTUETaskIcon.sprite =
                            SmelterTaskIcon.sprite =
                                FSGSingleton<ResourceLoadingManager>.Instance.GetIngotSprite(
                                    smelterOrder.IngotRequirement);
                        break;
                    }
                // The ore-based types use OreRequirement and the ore sprite instead of the ingot
                // fields.
                case SmelterOrderboardData.SmelterRequirementType.SmeltOre:
                {
                    string statusString = I2.Loc.LocalizationManager.GetTermTranslation("OrderboardSmeltingStatusKey");
                    FTUETaskStatus.text =
                        SmelterTaskStatus.text = string.Format(
                            statusString,
                            I2.Loc.LocalizationManager.GetTermTranslation(
                                FSG.Util.Helpers.EnumHelpers.Description(smelterOrder.OreRequirement)),
                            Mathf.Clamp(smelterOrderStatus.QuantityCompleted, 0, smelterOrder.Quantity),
                            smelterOrder.Quantity);
                    FTUETaskIcon.sprite =
                        SmelterTaskIcon.sprite =
                            FSGSingleton<ResourceLoadingManager>.Instance.GetOreSprite(
                                smelterOrder.OreRequirement);
                    break;
                }
                case SmelterOrderboardData.SmelterRequirementType.PurchaseOre:
                {
                    string statusString = I2.Loc.LocalizationManager.GetTermTranslation("OrderboardPurchasingStatusKey");
                    FTUETaskStatus.text =
                        SmelterTaskStatus.text = string.Format(
                            statusString,
                            I2.Loc.LocalizationManager.GetTermTranslation(
                                FSG.Util.Helpers.EnumHelpers.Description(smelterOrder.OreRequirement)),
                            Mathf.Clamp(smelterOrderStatus.QuantityCompleted, 0, smelterOrder.Quantity),
                            smelterOrder.Quantity);
                    FTUETaskIcon.sprite =
                        SmelterTaskIcon.sprite =
                            FSGSingleton<ResourceLoadingManager>.Instance.GetOreSprite(
                                smelterOrder.OreRequirement);
                    break;
                }
                // GiveIngot also shows the resale value of matching ingots as a coin reward. The
                // section's widget is shown even when the amount is 0, while the FTUE widget
                // appears only above 0.
                case SmelterOrderboardData.SmelterRequirementType.GiveIngot:
                    {
                        string statusString = I2.Loc.LocalizationManager.GetTermTranslation("OrderboardOwnedStatusKey");
                        FTUETaskStatus.text =
                            SmelterTaskStatus.text = string.Format(
                                statusString,
                                I2.Loc.LocalizationManager.GetTermTranslation(
                                    FSG.Util.Helpers.EnumHelpers.Description(smelterOrder.IngotRequirement)),
                                Mathf.Clamp(smelterOrderStatus.QuantityCompleted, 0, smelterOrder.Quantity),
                                smelterOrder.Quantity);
                        FTUETaskIcon.sprite =
                            SmelterTaskIcon.sprite =
                                FSGSingleton<ResourceLoadingManager>.Instance.GetIngotSprite(
                                    smelterOrder.IngotRequirement);
                        int ingotValueRewardAmount = 0;

                        SmelterGiveIngotsCoinReward.SetActive(true);
                        // The amount arrives through the out parameter, replacing the starting 0.
                        FSGSingleton<OrderboardManager>.Instance.GetMatchingIngotsAndResaleValue(
                            out ingotValueRewardAmount);
                        FTUETaskWeaponValueCoinReward.SetActive(ingotValueRewardAmount > 0);
                        FTUETaskWeaponValueCoinRewardText.text =
                            SmelterGiveIngotsCoinRewardText.text = string.Format("x{0}", ingotValueRewardAmount);
                        break;
                    }
                // An unknown type blanks the status, replaces the description with a placeholder
                // and logs the task index. The bar width, rewards and title set above are kept.
                default:
                    FTUETaskStatus.text = SmelterTaskStatus.text = string.Empty;
                    FTUETaskDescription.text = SmelterTaskDescription.text = "Invalid order";
                    Debug.LogWarningFormat("{0} is an invalid smelter order",
                        smelterOrder.TaskIndex);
                    break;
            }

            // Claim state is set after the switch, so it also applies to an invalid order. Setting
            // interactable from completion re-enables a claim button that its click handler
            // disabled, once the redraw runs.
            bool isSmelterTaskComplete = FSGSingleton<OrderboardManager>.Instance.IsSmelterTaskComplete();
            FTUEOkButton.gameObject.SetActive(!isSmelterTaskComplete);
            FTUETaskClaimButton.gameObject.SetActive(isSmelterTaskComplete);
            SmelterTaskClaimButton.gameObject.SetActive(isSmelterTaskComplete);
            FTUETaskClaimButton.interactable = 
                SmelterTaskClaimButton.interactable =
                    isSmelterTaskComplete;
        }
        else
        {
            // With no order, only titles, status texts and buttons are cleared; the FTUE
            // description, icon, rewards and bar keep their last values.
            FTUETaskTitle.text = SmelterTaskTitle.text = string.Empty;
            FTUETaskStatus.text = SmelterTaskStatus.text = string.Empty;
            SmelterTaskClaimButton.gameObject.SetActive(false);
            FTUEOkButton.gameObject.SetActive(false);
            FTUETaskClaimButton.gameObject.SetActive(false);
            SmelterTaskSectionGo.SetActive(false);
            NoSmelterTasksText.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Refreshes the building task section
    /// </summary>
    private void ShowBuildingOrder()
    {
        bool _ = FSGSingleton<OrderboardManager>.Instance.IsBuildingTaskComplete();
        // A null task shows the 'no tasks' text instead of the section.
        BuildingsOrderboardData.BuildingOrder buildingTask = FSGSingleton<OrderboardManager>.Instance.GetBuildingTask();

        if (buildingTask != null)
        {
            BuildingTaskSectionGo.SetActive(true);
            NoBuildingTasksText.gameObject.SetActive(false);
            // Here the claim state is set before the switch, unlike in the smelter section.
            bool isBuildingTaskComplete = FSGSingleton<OrderboardManager>.Instance.IsBuildingTaskComplete();
            FTUEOkButton.gameObject.SetActive(!isBuildingTaskComplete);
            FTUETaskClaimButton.gameObject.SetActive(isBuildingTaskComplete);
            BuildingTaskClaimButton.gameObject.SetActive(isBuildingTaskComplete);
            FTUETaskClaimButton.interactable = BuildingTaskClaimButton.interactable = isBuildingTaskComplete;

            FTUETaskTitle.text = BuildingTaskTitle.text = I2.Loc.LocalizationManager.GetTermTranslation(buildingTask.TaskTitleKey);
            FTUETaskDescription.text = BuildingTaskDescription.text = I2.Loc.LocalizationManager.GetTermTranslation(buildingTask.TaskDescriptionKey);

            // Rewards follow the smelter pattern. This section has no resale reward of its own, so
            // only the FTUE resale widget is hidden.
            bool hasCoinReward = buildingTask.RewardCoins > 0;
            FTUETaskWeaponValueCoinReward.SetActive(false);
            BuildingTaskCoinReward.SetActive(hasCoinReward);
            FTUETaskCoinReward.SetActive(hasCoinReward);
            FTUETaskCoinRewardText.text = BuildingTaskCoinRewardText.text = string.Format("x{0}", buildingTask.RewardCoins);

            bool hasGemReward = buildingTask.RewardGems > 0;
            BuildingTaskGemReward.SetActive(hasGemReward);
            FTUETaskGemReward.SetActive(hasGemReward);
            FTUETaskGemRewardText.text = BuildingTaskGemRewardText.text = string.Format("x{0}", buildingTask.RewardGems);

            // Building orders have no quantity. Each case shows a rank or yes/no status and sets
            // the bar either full or empty.
            switch (buildingTask.OrderType)
            {
                case BuildingsOrderboardData.BuildingRequirementType.PlayerRank: 
                {
                    // The status shows the player's current rank, translated with the rank enum's
                    // name as the term key.
                    FTUETaskStatus.text = BuildingTaskStatus.text = string.Format(
                        I2.Loc.LocalizationManager.GetTermTranslation("OrderboardPlayerRankStatusKey"),
                        I2.Loc.LocalizationManager.GetTermTranslation(
                            FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank
                                .ToString()));
                    // All or nothing: the bar is full once the current rank is at least one below
                    // the target. With a target rank value of 5, a current value of 4 fills it and
                    // 3 leaves it empty.
                    Vector2 newPlayerRankSizeDelta = new Vector2(
                        FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank >=
                        buildingTask.TargetPlayerRank - 1 
                            ? TaskStatusFullBarWidth
                            : 0,
                        -6);
                    BuildingTaskStatusBar.rectTransform.sizeDelta = 
                        FTUETaskStatusBar.rectTransform.sizeDelta = newPlayerRankSizeDelta;
                    // The icon is the badge for the target rank, indexed by the enum's integer
                    // value, so PlayerRankBadges needs an entry at that index.
                    FTUETaskIcon.sprite = BuildingTaskIcon.sprite = 
                    FSGSingleton<ResourceLoadingManager>.Instance.PlayerRankBadges[(int)buildingTask.TargetPlayerRank];
                    break;
                }
                case BuildingsOrderboardData.BuildingRequirementType.BuildingPurchase: 
                {
                    // Any building data found for the id counts as purchased; it sets both the
                    // yes/no status and the full bar.
                    PlayerData.BuildingData buildingData = FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(buildingTask.BuildingId);
                    FTUETaskStatus.text = BuildingTaskStatus.text = string.Format(
                        I2.Loc.LocalizationManager.GetTermTranslation("OrderboardBuildingPurchasedStatusKey"),
                        I2.Loc.LocalizationManager.GetTermTranslation(FSG.Util.Helpers.EnumHelpers.Description(buildingTask.BuildingId)),
                        buildingData != null ? I2.Loc.LocalizationManager.GetTermTranslation("YesKey"): I2.Loc.LocalizationManager.GetTermTranslation("NoKey"));
                    Vector2 newBuildingSizeDelta = new Vector2(buildingData != null ? TaskStatusFullBarWidth : 0, -6);
                    BuildingTaskStatusBar.rectTransform.sizeDelta = 
                        FTUETaskStatusBar.rectTransform.sizeDelta = newBuildingSizeDelta;
                    // The icon is drawn from a temporary level-1 BuildingData for the target
                    // building, not from the player's own building data.
                    FTUETaskIcon.sprite = BuildingTaskIcon.sprite = 
                        FSGSingleton<ResourceLoadingManager>.Instance.GetBuildingSprite(new PlayerData.BuildingData
                        {
                            CurrentBuilding = buildingTask.BuildingId,
                            BuildingLevel = 1
                        });
                    break;
                }
                case BuildingsOrderboardData.BuildingRequirementType.BuildingUpgrade:
                {
                    // Completion here comes from OrderboardManager rather than from player data.
                    // It sets the yes/no text and fills the bar fully or not at all.
                    bool isComplete = FSGSingleton<OrderboardManager>.Instance.IsBuildingTaskComplete();
                    // Bladesmith buildings use the workshop template; every other building uses
                    // the smelter template.
                    if (FSGSingleton<GridManager>.Instance.IsABladesmith(buildingTask.BuildingId))
                    {
                        FTUETaskStatus.text = BuildingTaskStatus.text = string.Format(
                            I2.Loc.LocalizationManager.GetTermTranslation("OrderboardWorkshopUpgradedStatusKey"),
                            isComplete ? I2.Loc.LocalizationManager.GetTermTranslation("YesKey") : I2.Loc.LocalizationManager.GetTermTranslation("NoKey"));
                    }
                    else
                    {
                        FTUETaskStatus.text = BuildingTaskStatus.text = string.Format(
                            I2.Loc.LocalizationManager.GetTermTranslation("OrderboardSmelterUpgradedStatusKey"),
                            isComplete ? I2.Loc.LocalizationManager.GetTermTranslation("YesKey") : I2.Loc.LocalizationManager.GetTermTranslation("NoKey"));
                    }
                    
                    Vector2 newBuildingSizeDelta = new Vector2(isComplete ? TaskStatusFullBarWidth : 0, -6);
                    BuildingTaskStatusBar.rectTransform.sizeDelta = 
                        FTUETaskStatusBar.rectTransform.sizeDelta = newBuildingSizeDelta;
                    FTUETaskIcon.sprite = BuildingTaskIcon.sprite = 
                        FSGSingleton<ResourceLoadingManager>.Instance.GetBuildingSprite(new PlayerData.BuildingData
                        {
                            CurrentBuilding = buildingTask.BuildingId,
                            BuildingLevel = 1
                        });
                    break;
                }
                // An unknown type shows a placeholder, logs the index and type through FSGDebug,
                // and keeps the claim state set above.
                default:
                    FTUETaskStatus.text = BuildingTaskStatus.text = string.Empty;
                    FTUETaskDescription.text = BuildingTaskDescription.text = "Invalid order";
                    FSG.Log.FSGDebug.LogWarningFormat("{0} is an invalid building order - {1}", 
                        buildingTask.TaskIndex, buildingTask.OrderType);
                    break;
            }
        }
        else
        {
            FTUETaskTitle.text = BuildingTaskTitle.text = string.Empty;
            FTUETaskStatus.text = BuildingTaskStatus.text = string.Empty;
            BuildingTaskClaimButton.gameObject.SetActive(false);
            FTUEOkButton.gameObject.SetActive(false);
            FTUETaskClaimButton.gameObject.SetActive(false);
            BuildingTaskSectionGo.SetActive(false);
            NoBuildingTasksText.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Refreshes the bladesmith 1 task section
    /// </summary>
    private void ShowBladesmithOrderboard1Order()
    {
        bool _ = FSGSingleton<OrderboardManager>.Instance.IsBladesmith1TaskComplete();
        // A null task shows the 'no tasks' text instead of the section.
        BladesmithOrderboardData.BladesmithOrder bladesmithTask =
            FSGSingleton<OrderboardManager>.Instance.GetBladesmith1Task();

        if (bladesmithTask != null)
        {
            Bladesmith1TaskSectionGo.SetActive(true);
            NoBladesmith1TasksText.gameObject.SetActive(false);
            // Counter for the first bladesmith board; the second section reads its own counter.
            PlayerData.OrderboardStatusData.BladesmithOrderStatus bladesmithOrderStatus =
                FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData
                    .BladesmithOrderStatusData1;

            // Claim state is set before the switch, so the default case below can still disable
            // the claim buttons afterwards.
            bool isBladesmithTaskComplete =
                FSGSingleton<OrderboardManager>.Instance.IsBladesmith1TaskComplete();
            FTUEOkButton.gameObject.SetActive(!isBladesmithTaskComplete);
            FTUETaskClaimButton.gameObject.SetActive(isBladesmithTaskComplete);
            Bladesmith1TaskClaimButton.gameObject.SetActive(isBladesmithTaskComplete);
            FTUETaskClaimButton.interactable = 
                Bladesmith1TaskClaimButton.interactable =
                    isBladesmithTaskComplete;
            
            FTUETaskTitle.text = Bladesmith1TaskTitle.text = I2.Loc.LocalizationManager.GetTermTranslation(bladesmithTask.TaskTitleKey);
            FTUETaskDescription.text = Bladesmith1TaskDescription.text = I2.Loc.LocalizationManager.GetTermTranslation(bladesmithTask.TaskDescriptionKey);

            // Both resale rewards are hidden first; only the GiveWeapon case shows them again.
            bool hasCoinReward = bladesmithTask.RewardCoins > 0;
            FTUETaskWeaponValueCoinReward.SetActive(false);
            Bladesmith1WeaponValueCoinReward.SetActive(false);
            Bladesmith1TaskCoinReward.SetActive(hasCoinReward);
            FTUETaskCoinReward.SetActive(hasCoinReward);
            FTUETaskCoinRewardText.text = 
                Bladesmith1TaskCoinRewardText.text = string.Format("x{0}", bladesmithTask.RewardCoins);

            bool hasGemReward = bladesmithTask.RewardGems > 0;
            Bladesmith1TaskGemReward.SetActive(hasGemReward);
            FTUETaskGemReward.SetActive(hasGemReward);
            FTUETaskGemRewardText.text = 
                Bladesmith1TaskGemRewardText.text = string.Format("x{0}", bladesmithTask.RewardGems);
            // The icon is loaded for the order's weapon at its minimum quality, clamped into the
            // material quality range. Quality is set on the object DeepClone returns, not on the
            // settings entry.
            Weapon icon = GameConstants.DeepClone(
                FSGSingleton<SettingsManager>.Instance.WeaponDataInstance.WeaponsData[bladesmithTask.WeaponId]);
            icon.Quality = Mathf.Clamp(bladesmithTask.MinQuality, GameConstants.MIN_MATERIAL_QUALITY, GameConstants.MAX_MATERIAL_QUALITY);
            FTUETaskIcon.sprite =
                Bladesmith1TaskIcon.sprite =
                    FSGSingleton<ResourceLoadingManager>.Instance.LoadWeaponSprite(icon);
            
            // Each case sets its own bar width, unlike the second bladesmith section, which sets
            // it once before its switch. The default case leaves the bar at its previous width.
            switch (bladesmithTask.OrderType)
            {
                case BladesmithOrderboardData.BladesmithRequirementType.CraftWeapon:
                {
                    string statusString = I2.Loc.LocalizationManager.GetTermTranslation("OrderboardCraftingStatusKey");
                    // Same formula as the smelter bar, using the weapon order's counter. Example
                    // outside FTUE mode: 2 of 3 gives 314 * 2 / 3 ≈ 209.3.
                    float newBladesmithTasksStatusBarWidth =
                        Mathf.Clamp(
                            TaskStatusFullBarWidth * bladesmithOrderStatus.QuantityCompleted /
                            bladesmithTask.Quantity,
                            0,
                            TaskStatusFullBarWidth);
                    Vector2 newBladesmithSizeDelta = new Vector2(newBladesmithTasksStatusBarWidth, -6);
                    Bladesmith1TaskStatusBar.rectTransform.sizeDelta =
                        FTUETaskStatusBar.rectTransform.sizeDelta = 
                            newBladesmithSizeDelta;
                    FTUETaskStatus.text =
                        Bladesmith1TaskStatus.text = string.Format(
                            statusString,
                            I2.Loc.LocalizationManager.GetTermTranslation(bladesmithTask.WeaponId),
                            Mathf.Clamp(bladesmithOrderStatus.QuantityCompleted, 0, bladesmithTask.Quantity),
                            bladesmithTask.Quantity);
                    break;
                }
                case BladesmithOrderboardData.BladesmithRequirementType.SellWeapon:
                {
                    string statusString = I2.Loc.LocalizationManager.GetTermTranslation("OrderboardSellingStatusKey");
                    Bladesmith1TaskStatus.text = statusString;
                    float newBladesmithTasksStatusBarWidth =
                        Mathf.Clamp(
                            TaskStatusFullBarWidth * bladesmithOrderStatus.QuantityCompleted /
                            bladesmithTask.Quantity,
                            0,
                            TaskStatusFullBarWidth);
                    Vector2 newBladesmithSizeDelta = new Vector2(newBladesmithTasksStatusBarWidth, -6);
                    Bladesmith1TaskStatusBar.rectTransform.sizeDelta =
                        FTUETaskStatusBar.rectTransform.sizeDelta = newBladesmithSizeDelta;
                    FTUETaskStatus.text =
                        Bladesmith1TaskStatus.text = string.Format(
                            statusString,
                            I2.Loc.LocalizationManager.GetTermTranslation(bladesmithTask.WeaponId),
                            Mathf.Clamp(bladesmithOrderStatus.QuantityCompleted, 0, bladesmithTask.Quantity),
                            bladesmithTask.Quantity);
                    break;
                }
                // Recipe orders are binary: the bar is full and the status reads yes once the
                // weapon id is among the discovered weapons. This case writes no quantity.
                case BladesmithOrderboardData.BladesmithRequirementType.UnlockRecipe:
                {
                    bool isUnlocked =
                        FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.DiscoveredWeapons
                            .ContainsKey(bladesmithTask.WeaponId);
                    FTUETaskStatus.text = Bladesmith1TaskStatus.text = string.Format(
                        I2.Loc.LocalizationManager.GetTermTranslation("OrderboardUnlockedRecipeStatusKey"),
                        isUnlocked ? I2.Loc.LocalizationManager.GetTermTranslation("YesKey") : I2.Loc.LocalizationManager.GetTermTranslation("NoKey"));
                    Vector2 newBladesmithSizeDelta = new Vector2(isUnlocked ? TaskStatusFullBarWidth : 0, -6);
                    Bladesmith1TaskStatusBar.rectTransform.sizeDelta =
                        FTUETaskStatusBar.rectTransform.sizeDelta = newBladesmithSizeDelta;
                    break;
                }
                // GiveWeapon also shows the resale value of matching weapons. OrderboardManager is
                // called with true here and with false in the second section.
                case BladesmithOrderboardData.BladesmithRequirementType.GiveWeapon:
                {
                    string statusString = I2.Loc.LocalizationManager.GetTermTranslation("OrderboardOwnedStatusKey");
                    float newBladesmithTasksStatusBarWidth =
                        Mathf.Clamp(
                            TaskStatusFullBarWidth * bladesmithOrderStatus.QuantityCompleted /
                            bladesmithTask.Quantity,
                            0,
                            TaskStatusFullBarWidth);
                    Vector2 newBladesmithSizeDelta = new Vector2(newBladesmithTasksStatusBarWidth, -6);
                    Bladesmith1TaskStatusBar.rectTransform.sizeDelta =
                        FTUETaskStatusBar.rectTransform.sizeDelta = newBladesmithSizeDelta;
                    FTUETaskStatus.text =
                        Bladesmith1TaskStatus.text = string.Format(
                            statusString,
                            I2.Loc.LocalizationManager.GetTermTranslation(bladesmithTask.WeaponId),
                            Mathf.Clamp(bladesmithOrderStatus.QuantityCompleted, 0, bladesmithTask.Quantity),
                            bladesmithTask.Quantity);

                    int weaponValueRewardAmount = 0;

                    // This section's resale widget is shown even when the amount is 0; the FTUE
                    // widget appears only above 0.
                    Bladesmith1WeaponValueCoinReward.SetActive(true);
                    FSGSingleton<OrderboardManager>.Instance.GetMatchingWeaponsAndResaleValue(true, out weaponValueRewardAmount);
                    FTUETaskWeaponValueCoinReward.SetActive(weaponValueRewardAmount > 0);
                    FTUETaskWeaponValueCoinRewardText.text = 
                        Bladesmith1WeaponValueCoinRewardText.text = string.Format("x{0}", weaponValueRewardAmount);
                    break;
                }
                // An unknown type shows a placeholder and also makes both claim buttons
                // non-interactable, overriding the completion-based setting above.
                default:
                    FTUETaskStatus.text = Bladesmith1TaskStatus.text = string.Empty;
                    FTUETaskDescription.text = Bladesmith1TaskDescription.text = "Invalid order";
                    FTUETaskClaimButton.interactable = Bladesmith1TaskClaimButton.interactable = false;
                    Debug.LogWarningFormat("{0} is an invalid BLADESMITH order",
                        bladesmithTask.TaskIndex);
                    break;
            }
        }
        else
        {
            // With no task, only titles, status texts and buttons are cleared.
            FTUETaskTitle.text = Bladesmith1TaskTitle.text = string.Empty;
            FTUETaskStatus.text = Bladesmith1TaskStatus.text = string.Empty;
            Bladesmith1TaskClaimButton.gameObject.SetActive(false);
            FTUEOkButton.gameObject.SetActive(false);
            FTUETaskClaimButton.gameObject.SetActive(false);
            Bladesmith1TaskSectionGo.SetActive(false);
            NoBladesmith1TasksText.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Refreshes the bladesmith 2 task section
    /// </summary>
    private void ShowBladesmithOrderboard2Order()
    {
        bool _ = FSGSingleton<OrderboardManager>.Instance.IsBladesmith2TaskComplete();
        // A null task shows the 'no tasks' text instead of the section.
        BladesmithOrderboardData.BladesmithOrder bladesmithTask =
            FSGSingleton<OrderboardManager>.Instance.GetBladesmith2Task();

        if (bladesmithTask != null)
        {
            Bladesmith2TaskSectionGo.SetActive(true);
            NoBladesmith2TasksText.gameObject.SetActive(false);
            // Counter for the second bladesmith board.
            PlayerData.OrderboardStatusData.BladesmithOrderStatus bladesmithOrderStatus =
                FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData
                    .BladesmithOrderStatusData2;

            // As in the first section, claim state is set before the switch so the default case
            // can override it.
            bool isBladesmithTaskComplete =
                FSGSingleton<OrderboardManager>.Instance.IsBladesmith2TaskComplete();
            FTUEOkButton.gameObject.SetActive(!isBladesmithTaskComplete);
            FTUETaskClaimButton.gameObject.SetActive(isBladesmithTaskComplete);
            Bladesmith2TaskClaimButton.gameObject.SetActive(isBladesmithTaskComplete);
            FTUETaskClaimButton.interactable = 
                Bladesmith2TaskClaimButton.interactable =
                    isBladesmithTaskComplete;

            FTUETaskTitle.text = Bladesmith2TaskTitle.text = I2.Loc.LocalizationManager.GetTermTranslation(bladesmithTask.TaskTitleKey);
            FTUETaskDescription.text = Bladesmith2TaskDescription.text = I2.Loc.LocalizationManager.GetTermTranslation(bladesmithTask.TaskDescriptionKey);

            bool hasCoinReward = bladesmithTask.RewardCoins > 0;
            FTUETaskWeaponValueCoinReward.SetActive(false);
            Bladesmith2WeaponValueCoinReward.SetActive(false);
            Bladesmith2TaskCoinReward.SetActive(hasCoinReward);
            FTUETaskCoinReward.SetActive(hasCoinReward);
            FTUETaskCoinRewardText.text = 
                Bladesmith2TaskCoinRewardText.text = string.Format("x{0}", bladesmithTask.RewardCoins);

            bool hasGemReward = bladesmithTask.RewardGems > 0;
            Bladesmith2TaskGemReward.SetActive(hasGemReward);
            FTUETaskGemReward.SetActive(hasGemReward);
            FTUETaskGemRewardText.text =
                Bladesmith2TaskGemRewardText.text = string.Format("x{0}", bladesmithTask.RewardGems);

            // The bar is set once for every order type, including those the switch does not
            // handle.
            float newBladesmithTasksStatusBarWidth =
                Mathf.Clamp(
                    TaskStatusFullBarWidth * bladesmithOrderStatus.QuantityCompleted /
                    bladesmithTask.Quantity,
                    0,
                    TaskStatusFullBarWidth);
            Vector2 newBladesmithSizeDelta = new Vector2(newBladesmithTasksStatusBarWidth, -6);
            Bladesmith2TaskStatusBar.rectTransform.sizeDelta =
                FTUETaskStatusBar.rectTransform.sizeDelta = newBladesmithSizeDelta;

            Weapon icon = GameConstants.DeepClone(
                FSGSingleton<SettingsManager>.Instance.WeaponDataInstance.WeaponsData[bladesmithTask.WeaponId]);
            icon.Quality = Mathf.Clamp(bladesmithTask.MinQuality, GameConstants.MIN_MATERIAL_QUALITY, GameConstants.MAX_MATERIAL_QUALITY);
            FTUETaskIcon.sprite =
                Bladesmith2TaskIcon.sprite =
                    FSGSingleton<ResourceLoadingManager>.Instance.LoadWeaponSprite(icon);
            // This switch has no UnlockRecipe case, so such an order takes the default branch.
            switch (bladesmithTask.OrderType)
            {
                case BladesmithOrderboardData.BladesmithRequirementType.CraftWeapon:
                {
                    string statusString = I2.Loc.LocalizationManager.GetTermTranslation("OrderboardCraftingStatusKey");
                    FTUETaskStatus.text =
                        Bladesmith2TaskStatus.text = string.Format(
                            statusString,
                            I2.Loc.LocalizationManager.GetTermTranslation(bladesmithTask.WeaponId),
                            Mathf.Clamp(bladesmithOrderStatus.QuantityCompleted, 0, bladesmithTask.Quantity),
                            bladesmithTask.Quantity);
                    break;
                }
                case BladesmithOrderboardData.BladesmithRequirementType.SellWeapon:
                {
                    string statusString = I2.Loc.LocalizationManager.GetTermTranslation("OrderboardSellingStatusKey");
                    FTUETaskStatus.text =
                        Bladesmith2TaskStatus.text = string.Format(
                            statusString,
                            I2.Loc.LocalizationManager.GetTermTranslation(bladesmithTask.WeaponId),
                            Mathf.Clamp(bladesmithOrderStatus.QuantityCompleted, 0, bladesmithTask.Quantity),
                            bladesmithTask.Quantity);
                    break;
                }
                // Unlike in the first section, this section's resale widget is shown only when the
                // amount is above 0.
                case BladesmithOrderboardData.BladesmithRequirementType.GiveWeapon:
                {
                    string statusString = I2.Loc.LocalizationManager.GetTermTranslation("OrderboardOwnedStatusKey");
                    FTUETaskStatus.text =
                        Bladesmith2TaskStatus.text = string.Format(
                            statusString,
                            I2.Loc.LocalizationManager.GetTermTranslation(bladesmithTask.WeaponId),
                            Mathf.Clamp(bladesmithOrderStatus.QuantityCompleted, 0, bladesmithTask.Quantity),
                            bladesmithTask.Quantity);

                    int weaponValueRewardAmount = 0;
                    // Called with false, where the first bladesmith section passes true.
                    FSGSingleton<OrderboardManager>.Instance.GetMatchingWeaponsAndResaleValue(false, out weaponValueRewardAmount);
                    FTUETaskWeaponValueCoinReward.SetActive(weaponValueRewardAmount > 0);
                    Bladesmith2WeaponValueCoinReward.SetActive(weaponValueRewardAmount > 0);

                    Bladesmith2WeaponValueCoinRewardText.text = 
                        FTUETaskWeaponValueCoinRewardText.text = string.Format("x{0}", weaponValueRewardAmount);
                    break;
                }
                // An unknown type shows a placeholder and disables both claim buttons, overriding
                // the completion state set above.
                default:
                    FTUETaskStatus.text = Bladesmith2TaskStatus.text = string.Empty;
                    FTUETaskDescription.text = Bladesmith2TaskDescription.text = "Invalid order";
                    FTUETaskClaimButton.interactable = Bladesmith2TaskClaimButton.interactable = false;
                    Debug.LogWarningFormat("{0} is an invalid BLADESMITH order",
                        bladesmithTask.TaskIndex);
                    break;
            }
        }
        else
        {
            // With no task, only titles, status texts and buttons are cleared.
            FTUETaskTitle.text = Bladesmith2TaskTitle.text = string.Empty;
            FTUETaskStatus.text = Bladesmith2TaskStatus.text = string.Empty;
            Bladesmith2TaskClaimButton.gameObject.SetActive(false);
            FTUEOkButton.gameObject.SetActive(false);
            FTUETaskClaimButton.gameObject.SetActive(false);
            Bladesmith2TaskSectionGo.SetActive(false);
            NoBladesmith2TasksText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns to the HUD screen; the FTUE OK button uses this handler too.
    /// </summary>
    private void OnCloseButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
    }

    /// <summary>
    /// Switching the other toggle off fires its handler with false, which does nothing, so each tab
    /// change runs one refresh and plays one sound.
    /// </summary>
    private void OnChamberlainTabSelected(bool selected)
    {
        if (selected)
        {
            MasterSmithToggle.isOn = false;
            RefreshVisuals();
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
        }
    }

    /// <summary>
    /// Mirror of the Chamberlain handler: it refreshes only on selection and switches the other
    /// toggle off.
    /// </summary>
    private void OnMasterSmithTabSelected(bool selected)
    {
        if (selected)
        {
            ChamberlainToggle.isOn = false;
            RefreshVisuals();
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
        }
    }

    /// <summary>
    /// The button is disabled at once so further clicks cannot claim again. The claim receives the
    /// button's position and RefreshVisuals as its callback, and the redraw sets interactable again
    /// from the task's completion state.
    /// </summary>
    private void OnSmelterTaskClaimButtonClicked()
    {
        SmelterTaskClaimButton.interactable = false;
        FSGSingleton<OrderboardManager>.Instance.ClaimSmelterTask(
            SmelterTaskClaimButton.transform.position,
            RefreshVisuals);
    }

    /// <summary>
    /// Same pattern as the smelter claim, for the building task.
    /// </summary>
    private void OnBuildingTaskClaimButtonClicked()
    {
        BuildingTaskClaimButton.interactable = false;
        FSGSingleton<OrderboardManager>.Instance.ClaimBuildingTask(
            BuildingTaskClaimButton.transform.position,
            RefreshVisuals);
    }
    
    /// <summary>
    /// Same pattern as the smelter claim, for the first bladesmith task.
    /// </summary>
    private void OnBladesmith1TaskClaimButtonClicked()
    {
        Bladesmith1TaskClaimButton.interactable = false;
        FSGSingleton<OrderboardManager>.Instance.ClaimBladesmith1Task(
            Bladesmith1TaskClaimButton.transform.position,
            RefreshVisuals);
    }
    
    /// <summary>
    /// Same pattern as the smelter claim, for the second bladesmith task.
    /// </summary>
    private void OnBladesmith2TaskClaimButtonClicked()
    {
        Bladesmith2TaskClaimButton.interactable = false;
        FSGSingleton<OrderboardManager>.Instance.ClaimBladesmith2Task(
            Bladesmith2TaskClaimButton.transform.position,
            RefreshVisuals);
    }
    
    /// <summary>
    /// Claims whichever section the FTUE task links to, passing the position of that section's
    /// claim button rather than the FTUE button's own.
    /// </summary>
    private void OnFTUETaskClaimButtonClicked()
    {
        FTUETaskClaimButton.interactable = false;
        FTUEData.FTUETask ftueTask =
            FSGSingleton<OrderboardManager>.Instance.GetFTUETask();
        // A linked orderboard outside these four cases claims nothing and leaves the FTUE claim
        // button disabled until the next refresh.
        switch (ftueTask.CurrentLinkedOrderboard)
        {
            case FTUEData.LinkedOrderboard.SmelterQuests:
                FSGSingleton<OrderboardManager>.Instance.ClaimSmelterTask(
                    SmelterTaskClaimButton.transform.position,
                    RefreshVisuals);
                break;
            case FTUEData.LinkedOrderboard.BuildingQuests:
                FSGSingleton<OrderboardManager>.Instance.ClaimBuildingTask(
                    BuildingTaskClaimButton.transform.position,
                    RefreshVisuals);
                break;
            case FTUEData.LinkedOrderboard.BladesmithQuests1:
                FSGSingleton<OrderboardManager>.Instance.ClaimBladesmith1Task(
                    Bladesmith1TaskClaimButton.transform.position,
                    RefreshVisuals);
                break;
            case FTUEData.LinkedOrderboard.BladesmithQuests2:
                FSGSingleton<OrderboardManager>.Instance.ClaimBladesmith2Task(
                    Bladesmith2TaskClaimButton.transform.position,
                    RefreshVisuals);
                break;
        }
    }
}
