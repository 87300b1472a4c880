using FSG.Util.Helpers;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// To handle the body elements displayed in the smelter screen
/// </summary>
public class SmelterElementUI : MonoBehaviour {
	
    #region Public Variables

    /// <summary>
    /// Current smelter slot id
    /// </summary>
    public int SmelterSlotId;

    #endregion

    #region Private Variables

    /// <summary>
    /// Parent object of the empty slot
    /// </summary>
    [Header("Smelter slot Empty")]
    public GameObject EmptySlotParentGo;
   
    /// <summary>
    /// First minor ingot image
    /// </summary>
    [Header("Smelter Active")]
    public Image Minor1Image;

    /// <summary>
    /// Second minor ingot image
    /// </summary>
    public Image Minor2Image;

    /// <summary>
    /// The smelting image
    /// </summary>
    public Image SmeltingImage;
    
    /// <summary>
    /// Button for SmeltingImage
    /// </summary>
    public Button SmeltingImageButton;
    
    /// <summary>
    /// Game object for smelting active stage
    /// </summary>
    public GameObject SmeltingParentGo;

    /// <summary>
    /// Item name text
    /// </summary>
    public TextMeshProUGUI ItemNameText;

    /// <summary>
    /// Time left text
    /// </summary>
    public TextMeshProUGUI TimeLeftText;
    
    /// <summary>
    /// Locked Tile game object
    /// </summary>
    [Header("Locked Tile")]
    public GameObject LockedParentGo;

    /// <summary>
    /// To check if the slot is locked
    /// </summary>
    private bool _isLocked;


    /// <summary>
    /// This variable indicates whether the smelter item's collect sound has been played or not.
    /// </summary>
    private bool _playedCollectSound;
    /// <summary>
    /// Reference to the player data slot id
    /// </summary>
    private PlayerData.SmelterSlotData _currentSmelterSlotPlayerData;
    
    
    #endregion

    #region Properties

    /// <summary>
    /// Whether the slot is smelting a bronze ingot
    /// </summary>
    public bool IsBronze {
        // False when the slot is empty, so callers need no separate null check.
        get {
            return _currentSmelterSlotPlayerData != null && _currentSmelterSlotPlayerData.DominantIngot == IngotType.BronzeIngot;
        }
    }

    /// <summary>
    /// Whether the slot is smelting low grade ore
    /// </summary>
    public bool IsLowGradeOre {
        get {
            return _currentSmelterSlotPlayerData != null && _currentSmelterSlotPlayerData.OriginOre == OreType.LowGrade;
        }
    }

    /// <summary>
    /// Whether the slot is unlocked and empty
    /// </summary>
    public bool IsTileAvailable {
        get {
            // A locked slot is never available, even when it holds no smelter data.
            return !_isLocked && _currentSmelterSlotPlayerData == null;
        }
    }

    #endregion

    #region Unity Callback Methods
    
    #region WorkFlow Methods
    /// <summary>
    /// This method is called when the script instance is being enabled.
    /// </summary>
    private void OnEnable() {
        // The listener is added on enable and removed on disable, so repeated enable/disable does
        // not stack click handlers.
        SmeltingImageButton.onClick.AddListener(OnSmeltingButtonClicked);
    }
    
    /// <summary>
    /// This method is called every frame. It updates the time remaining for the smelter slot.
    /// </summary>
    private void LateUpdate() {
        if (_currentSmelterSlotPlayerData != null) {
            //UpdateTimeRemaining
            var elapsedSeconds = TimeSpan.FromTicks(DateTime.UtcNow.Ticks - _currentSmelterSlotPlayerData.SmeltStartTimeMs)
                                    .TotalSeconds;
            if (_currentSmelterSlotPlayerData.IsReadyToBeCollected) {
                // The flag makes the finish sound play once per ready state rather than every
                // frame; it resets while smelting so a later smelt in this slot plays it again.
                if(!_playedCollectSound)
                {
                    _playedCollectSound = true;
                    FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.SmelterFinish);
                }
                TimeLeftText.text = LocalizationManager.GetTermTranslation("CollectKey");
            }
            else {
                _playedCollectSound = false;
                // Remaining time is TotalSmeltTimeMs minus elapsed seconds; e.g. 300 total with
                // 120 elapsed shows 180. Nothing here keeps the value from going negative before
                // the ready flag is set.
                TimeLeftText.text = $"{GameConstants.ShortTimeFormat(_currentSmelterSlotPlayerData.TotalSmeltTimeMs - elapsedSeconds)}";    
            }
        }
    }
    
    /// <summary>
    /// This method is called when the script instance is being disabled.
    /// </summary>
    private void OnDisable() {
        SmeltingImageButton.onClick.RemoveListener(OnSmeltingButtonClicked);
    }
    #endregion
    #endregion

    #region Event Methods
    /// <summary>
    /// This method is called when the smelting button is clicked.
    /// </summary>
    private void OnSmeltingButtonClicked() {
        // A click does one of three things: a locked slot opens the upgrade popup, an empty slot
        // opens the drag-to-smelt section, and a busy slot opens speed-up.
        if (_isLocked) {
            FSGSingleton<UIManager>.Instance.SmelterScreenUIInstance.ShowUpgradePopup(true);
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.SmelterUnlock);
        } else if (_currentSmelterSlotPlayerData == null) {
            FSGSingleton<UIManager>.Instance.SmelterScreenUIInstance.ShowDragToSmeltSection(true, this);
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.SmelterAddItem);
        }
        else {
            FSGSingleton<UIManager>.Instance.SmelterScreenUIInstance.ShowSpeedupSmelting(true, _currentSmelterSlotPlayerData);
            FSGSingleton<UIManager>.Instance.SmelterScreenUIInstance.DragItemToSmeltBgCloseButton.gameObject.SetActive(true);
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.SmelterAddItem);
        }
    }
    
    #endregion


    #region Public Callback(s)

    /// <summary>
    /// Init method to initialize the smelter slot details.
    /// </summary>
    /// <param name="activeSmelterPlayerData"></param>
    /// <param name="isLocked"></param>
    public void Init(List<PlayerData.SmelterSlotData> activeSmelterPlayerData, bool isLocked) {
        // State and visuals are cleared first so a slot reused after being locked or busy shows
        // none of its earlier contents.
        _isLocked = isLocked;
        _currentSmelterSlotPlayerData = null;
        
        LockedParentGo.gameObject.SetActive(false);
        FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Minor1Image, IngotType.None, true);
        FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Minor2Image, IngotType.None, true);
        EmptySlotParentGo.gameObject.SetActive(false);
        SmeltingParentGo.gameObject.SetActive(false);

        // Locked slots return before the data lookup, so they never hold smelter data and show
        // only their lock.
        if (isLocked) {
            LockedParentGo.gameObject.SetActive(true);
            return;
        }
        
        // Only the first entry with a matching slot id is used; later duplicates are ignored.
        foreach (var activeSmelterPlayerDataSlotData in activeSmelterPlayerData) {
            if (activeSmelterPlayerDataSlotData.SlotId == SmelterSlotId) {
                _currentSmelterSlotPlayerData = activeSmelterPlayerDataSlotData;
                break;
            }
        }
        SmeltingParentGo.gameObject.SetActive(_currentSmelterSlotPlayerData != null);
        EmptySlotParentGo.gameObject.SetActive(_currentSmelterSlotPlayerData == null);
        if (_currentSmelterSlotPlayerData != null) {
            // Source checks run in order ore, then weapon, then ingot; only the ingot case fills
            // the minor ingot images, which stay None otherwise.
            if (_currentSmelterSlotPlayerData.OriginOre != OreType.None) {
                SmeltingImage.sprite = FSGSingleton<ResourceLoadingManager>.Instance.GetOreSprite(_currentSmelterSlotPlayerData.OriginOre);
                ItemNameText.text = LocalizationManager.GetTermTranslation(_currentSmelterSlotPlayerData.OriginOre.Description());    
            } else if (_currentSmelterSlotPlayerData.OriginWeapon != null && _currentSmelterSlotPlayerData.OriginWeapon.CurrentWeaponType != WeaponType.None) {
                ItemNameText.text = LocalizationManager.GetTermTranslation(_currentSmelterSlotPlayerData.OriginWeapon.WeaponId);   
                SmeltingImage.sprite = FSGSingleton<ResourceLoadingManager>.Instance.LoadWeaponSprite(_currentSmelterSlotPlayerData.OriginWeapon);
            } else {
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Minor1Image, _currentSmelterSlotPlayerData.Minor1Ingot, true);
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Minor2Image, _currentSmelterSlotPlayerData.Minor2Ingot, true);
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(SmeltingImage, _currentSmelterSlotPlayerData.DominantIngot, false);
                ItemNameText.text = LocalizationManager.GetTermTranslation(_currentSmelterSlotPlayerData.DominantIngot.Description());   
            }
        }
    }
    #endregion
}
