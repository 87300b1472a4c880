/// <summary>
/// Owns every building component in the world beneath this object and keeps them in step with
/// player data: Awake collects them, and each PlayerDataManager.OnDataUpdated event redraws
/// buildings that have data and hides those without. It also records which building the player last
/// tapped, so screens can read that building's data, and lets other code find a building by type to
/// toggle its in-use glow or tutorial arrow, optionally hiding the arrow again after a delay.
/// </summary>
public class GridManager : FSGSingleton<GridManager>
{
    /// <summary>
    /// Collected including inactive children, because RefreshWorldData deactivates buildings and
    /// they must still be found once their data appears.
    /// </summary>
    public BaseItem[] CurrentBaseItems { get; private set; }

    public Building CurrentlySelectedBuilding { get; set; }
    public PlayerData.BuildingData CurrentlySelectedBuildingData { get {
            return FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(CurrentlySelectedBuilding);
        } }

    /// <summary>
    /// Stays Bladesmith1 until a bladesmith is tapped.
    /// </summary>
    public Building LastSelectedBladesmith = Building.Bladesmith1;

    public bool IsABladesmith(Building building)
    {
        return building == Building.Bladesmith1 ||
            building == Building.Bladesmith2 ||
            building == Building.Bladesmith3 ||
            building == Building.Bladesmith4 ||
            building == Building.Bladesmith5 ||
            building == Building.Bladesmith6 ||
            building == Building.Bladesmith7 ||
            building == Building.Bladesmith8;
    }

    protected override void Awake()
    {
        // Collected in Awake so the array exists before OnEnable subscribes to data updates, since
        // Unity runs Awake first.
        base.Awake();

        RefreshActiveBuildings();
    }

    private void OnEnable()
    {
        FSGSingleton<PlayerDataManager>.Instance.OnDataUpdated += RefreshWorldData;
    }

    private void OnDisable()
    {
        if (FSGSingleton<PlayerDataManager>.Instance != null)
        {
            FSGSingleton<PlayerDataManager>.Instance.OnDataUpdated -= RefreshWorldData;
        }
    }

    public void RefreshWorldData()
    {
        // Go over all the active buildings from the world. 
        foreach (var buildingItem in CurrentBaseItems)
        {

            PlayerData.BuildingData buildingData = FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(buildingItem.BuildingType);
            if (buildingData != null)
            {
                buildingItem.RefreshVisuals();
            }
            else
            {
                buildingItem.gameObject.SetActive(false);
            }
        }
    }

    public void HandleTutorialArrows()
    {
        foreach (var buildingItem in CurrentBaseItems)
        {
            Building building = buildingItem.BuildingType;
            switch (building)
            {
                case Building.Arena:
                    // The arena arrow shows while the player's rank is below the configured
                    // threshold; for example rank 2 with threshold 3 shows it, then it hides after
                    // the configured number of seconds.
                    var orderboardNeedsAttention = (int)FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank
                    < (int)FSGSingleton<SettingsManager>.Instance.GameDataInstance.GameDataValues["ShowOrderboardArrowUntilPlayerRank"];

                    ToggleTutorialArrowAnimation(Building.Arena, orderboardNeedsAttention, FSGSingleton<SettingsManager>.Instance.GameDataInstance.GameDataValues["ShowOrderboardArrowDurationSeconds"]);
                    break;
            }
        }
    }

    public void ToggleBuildingInUseGlowAnimation(Building building, bool show)
    {
        BaseItem buildingItem = GetBuilding(building);
        if (buildingItem != null)
        {
            buildingItem.ShowBuildingInUseGlow(show);
        }
    }

    public void ToggleTutorialArrowAnimation(Building building, bool show, float autoHideDelay = 0)
    {
        BaseItem currentBuilding = GetBuilding(building);
        if (currentBuilding != null)
        {
            currentBuilding.ShowTutorialArrow(show);
        }

        // A delay of zero keeps the arrow up; a positive delay schedules a hide that no later call
        // cancels.
        if (show && autoHideDelay > 0)
        {
            MEC.Timing.CallDelayed(autoHideDelay, () =>
            {
                currentBuilding.ShowTutorialArrow(false);
            });
        }
    }

    /// <summary>
    /// Linear scan returning the first match in hierarchy order, or null when no building of that
    /// type exists.
    /// </summary>
    public BaseItem GetBuilding(Building buildingType)
    {
        foreach (var buildingItem in CurrentBaseItems)
        {
            if (buildingItem.BuildingType == buildingType)
            {
                return buildingItem;
            }
        }
        return null;
    }

    void RefreshActiveBuildings()
    {
        CurrentBaseItems = GetComponentsInChildren<BaseItem>(true);
    }
}
