/*
 * Drives one tappable building in the world view: a tap opens that building's screen, and
 * RefreshVisuals redraws its sprites, effects, worker animation and tutorial arrow from the player
 * data held by PlayerDataManager. GridManager finds these components under itself and calls
 * RefreshVisuals whenever player data changes, which also reactivates a building it had hidden.
 * Arena instances also listen to camera pan and zoom events so CameraManager can set ambient
 * volume from the arena's position. Building data is looked up anew on each access rather than
 * cached, so every redraw reflects the latest state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BaseItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [Header("Building level")]
    public Building BuildingType;

    public GameObject VFXParent;
    public Animator CharacterAnimator;
    public Transform CameraFocusTarget;
    public GameObject BuildingInUseGlow;
    public Animator UpgradeInProgressAnimator;
    public SpriteRenderer BuildingSpriteRenderer;
    public SpriteRenderer BuildingLevelSpriteRenderer;

    [Header("Tutorial Arrow")]
    public GameObject TutorialArrow;

    /// <summary>
    /// Cached in Awake; RefreshVisuals switches it on, so the object needs a PolygonCollider2D
    /// whenever it has a level sprite renderer.
    /// </summary>
    private PolygonCollider2D _polygonCollider2D;

    private const string INPROGRESS_ANIMATION_PARAM = "InProgress";

    /// <summary>
    /// Hashed once for the type, so each SetBool call avoids rehashing the parameter name.
    /// </summary>
    private static readonly int INPROGRESS_ANIMATION_PARAM_HASH = Animator.StringToHash(INPROGRESS_ANIMATION_PARAM);

    /// <summary>
    /// Fetched fresh on every read; it can be null when the player has no data for this building,
    /// the case GridManager checks before calling RefreshVisuals.
    /// </summary>
    public PlayerData.BuildingData BuildingDataRef
    {
        get
        {
            return FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(BuildingType);
        }
    }

    private void Awake()
    {
        _polygonCollider2D = GetComponent<PolygonCollider2D>();
    }

    private void Start()
    {
        // Sets the arena's ambient volume once at start, before any camera event arrives.
        if (BuildingType == Building.Arena)
        {
            UpdateAmbientVolume();
        }
    }

    void OnEnable()
    {
        // Only the arena subscribes; the matching removal in OnDisable keeps a single subscription
        // across repeated enable and disable.
        if (BuildingType == Building.Arena)
        {
            FSGSingleton<CameraManager>.Instance.OnCameraPan += UpdateAmbientVolume;
            FSGSingleton<CameraManager>.Instance.OnCameraZoom += UpdateAmbientVolume;
        }
    }

    void OnDisable()
    {
        // Skips unsubscribing when no CameraManager instance exists any more.
        if (BuildingType == Building.Arena && FSGSingleton<CameraManager>.Instance != null)
        {
            FSGSingleton<CameraManager>.Instance.OnCameraPan -= UpdateAmbientVolume;
            FSGSingleton<CameraManager>.Instance.OnCameraZoom -= UpdateAmbientVolume;
        }
    }

    #region Pointer Events

    /// <summary>
    /// Kept even though empty: Unity's EventSystem only sends OnPointerUp to an object that also
    /// handles pointer down.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ShowBuildingUI();
    }

    #endregion

    public void RefreshVisuals()
    {
        // The banner, effects and upgrade visuals are only touched when a level renderer is
        // assigned, and the other references in this block must then be assigned too. Effects show
        // only while idle, and the upgrade animator only while upgrading.
        if (BuildingLevelSpriteRenderer != null)
        {
            VFXParent.SetActive(BuildingDataRef.BuildingLevellingStatus == LevellingStatus.Idle);
            BuildingSpriteRenderer.sprite = FSGSingleton<ResourceLoadingManager>.Instance.GetBuildingSprite(BuildingDataRef);
            UpgradeInProgressAnimator.gameObject.SetActive(BuildingDataRef.BuildingLevellingStatus == LevellingStatus.Upgrading);
            BuildingLevelSpriteRenderer.sprite = FSGSingleton<ResourceLoadingManager>.Instance.GetBuildingLevelSprite(BuildingDataRef.BuildingLevel);
            _polygonCollider2D.enabled = true;
        }
        if (CharacterAnimator != null)
        {
            // Reset first so the flag clears once crafting ends; it is set again below if any
            // weapon in the crafting list names this building. The worker is hidden unless the
            // building is idle.
            CharacterAnimator.SetBool(INPROGRESS_ANIMATION_PARAM_HASH, false);
            CharacterAnimator.gameObject.SetActive(BuildingDataRef.BuildingLevellingStatus == LevellingStatus.Idle);
            if (FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.BladesmithContentPlayerData != null)
            {
                foreach (var crafting in FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.BladesmithContentPlayerData.WeaponsBeingCrafted)
                {
                    if (crafting.CurrentBuilding == BuildingType)
                    {
                        CharacterAnimator.SetBool(INPROGRESS_ANIMATION_PARAM_HASH, true);
                        break;
                    }
                }
            }
        }

        // Outside the tutorial every arrow is hidden. Inside it, the arrow depends on the active
        // linked orderboard, and a value with no case here leaves the arrow as it was.
        if (FSGSingleton<OrderboardManager>.Instance.IsInFTUE)
        {
            switch (FSGSingleton<OrderboardManager>.Instance.GetFTUETask().CurrentLinkedOrderboard)
            {
                case FTUEData.LinkedOrderboard.BladesmithQuests1:
                case FTUEData.LinkedOrderboard.BladesmithQuests2:
                    // Both bladesmith quest stages point at every bladesmith, since
                    // GridManager.IsABladesmith is true for all eight.
                    ShowTutorialArrow(FSGSingleton<GridManager>.Instance.IsABladesmith(this.BuildingType));
                    break;
                case FTUEData.LinkedOrderboard.SmelterQuests:
                    var smelterTask = FSGSingleton<OrderboardManager>.Instance.GetSmelterTask();

                    // When the smelter task is to buy ore, no building gets an arrow; otherwise
                    // both smelters do.
                    if (smelterTask.OrderType == SmelterOrderboardData.SmelterRequirementType.PurchaseOre)
                    {
                        // Special case
                        ShowTutorialArrow(false);
                    }
                    else
                    {
                        ShowTutorialArrow(this.BuildingType == Building.Smelter1 || this.BuildingType == Building.Smelter2);
                    }
                    break;
                case FTUEData.LinkedOrderboard.BuildingQuests:
                    // A smelter target lights both smelters, a bladesmith target lights only that
                    // exact building, and any other target shows none.
                    var buildingTask = FSGSingleton<OrderboardManager>.Instance.GetBuildingTask();

                    // The quest is to upgrade the smelter. This can be upgraded through any of the smelters
                    if (buildingTask.BuildingId == Building.Smelter1 || buildingTask.BuildingId == Building.Smelter2)
                    {
                        ShowTutorialArrow(this.BuildingType == Building.Smelter1 || this.BuildingType == Building.Smelter2);
                    }
                    else if (FSGSingleton<GridManager>.Instance.IsABladesmith(buildingTask.BuildingId))
                    {
                        ShowTutorialArrow(this.BuildingType == buildingTask.BuildingId);
                    }
                    else
                    {
                        ShowTutorialArrow(false);
                    }
                    break;
            }
        }
        else
        {
            ShowTutorialArrow(false);
        }

        // Reactivates a building that GridManager.RefreshWorldData hid while its data was missing.
        this.gameObject.SetActive(true);
    }

    public void ShowBuildingInUseGlow(bool show)
    {
        BuildingInUseGlow.SetActive(show);
    }

    /// <summary>
    /// Called without an argument this turns the arrow on, still subject to the screen check below.
    /// </summary>
    public void ShowTutorialArrow(bool show = true)
    {
        var currentScreen = FSGSingleton<UIManager>.Instance.CurrentScreen;
        // the second term prevents buildings from showing their arrows when crafting/forging with the bladesmith
        TutorialArrow.SetActive(show && (
            currentScreen == UIManager.Screen.HUD ||
            currentScreen == UIManager.Screen.OrderboardScreen ||
            currentScreen == UIManager.Screen.None));
    }

    void ShowBuildingUI()
    {
        // Ignores a release that ends a camera drag or comes with more than one finger down, so
        // panning or pinching does not open a screen.
        if (FSGSingleton<CameraManager>.Instance.IsDraggingCamera
            || Input.touchCount > 1
            )
        {
            return;
        }

        // Stored before the screen opens so that screen can read the building and its data through
        // GridManager.
        FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding = BuildingType;
        switch (BuildingType)
        {
            case Building.Bladesmith1:
            case Building.Bladesmith2:
            case Building.Bladesmith3:
            case Building.Bladesmith4:
            case Building.Bladesmith5:
            case Building.Bladesmith6:
            case Building.Bladesmith7:
            case Building.Bladesmith8:
                // Remembered separately, so this value survives when a non-bladesmith building is
                // selected later.
                FSGSingleton<GridManager>.Instance.LastSelectedBladesmith = BuildingType;
                FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Bladesmith);
                FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.BladesmithOpen);

                break;
            case Building.Smelter1:
            case Building.Smelter2:
                FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Smelter);
                FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.SmelterOpen);
                break;
            // The recipe screen opens without a sound, unlike the other buildings.
            case Building.Recipe:
                FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Recipe);
                break;
            case Building.Tavern:
                FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Tavern);
                FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.TavernOpen);
                break;
            case Building.Arena:
                FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
                FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.ArenaOpen);
                break;
            default:
                // Other building types are still recorded as selected but open nothing.
                Debug.LogWarningFormat("No support for {0} yet.", this.name);
                break;
        }
    }

    private void UpdateAmbientVolume()
    {
        // Passes this building's transform to CameraManager, which owns the volume calculation.
        FSGSingleton<CameraManager>.Instance.OnUpdateBuildingsAmbientVolume(transform);
    }

}
