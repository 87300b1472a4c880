using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;


/// <summary>
/// A drop region of the smelter that accepts dragged inventory elements
/// </summary>
public class SmelterDropRegion : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {
    /// <summary>
    /// Reference to the plus sign image
    /// </summary>
    public Image PlusSignImage;
    
    /// <summary>
    /// Reference to the sub-material section
    /// </summary>
    public GameObject SubMaterialSection;
    
    /// <summary>
    /// Reference to the sub-material image
    /// </summary>
    public Image Minor1ItemImage;

    /// <summary>
    /// Reference to the sub-material/sub-material image
    /// </summary>
    public Image Minor2ItemImage;    

    /// <summary>
    /// Reference to the dominant material section
    /// </summary>
    public GameObject DominantMaterialSection;

    /// <summary>
    /// Reference to the dominant-material image
    /// </summary>
    public Image DominantItemImage;

    /// <summary>
    /// Reference to the quality text
    /// </summary>
    public TextMeshProUGUI QualityText;
    
    /// <summary>
    /// Reference to the item name text
    /// </summary>
    public TextMeshProUGUI ItemNameText;

    /// <summary>
    /// Current smelting drop zone
    /// </summary>
    public SmeltingDropZone CurrentSmeltingDropZone;

    /// <summary>
    /// Reference to the on hover outline
    /// </summary>
    public Outline OnDropOutline;
    
    
   
    /// <summary>
    /// Identifies which of the three drop zones this region is; passed to RefreshSmeltResult so the
    /// result is recomputed for this zone only.
    /// </summary>
    public enum SmeltingDropZone {
        Zone1,
        Zone2,
        Zone3
    }

    
    /// <summary>
    /// Current inventoryUIElement
    /// </summary>
    public InventoryUIElement CurrentInventoryUIElement { get; set; }

    
    /// <summary>
    /// Sound group name played when an ore is dropped
    /// </summary>
    private const string SMELTER_ADD_ORE_DROP_SOUND_GROUP_NAME = "SmelterAddOreDrop";

    
    #region WorkFlow Methods
    
    /// <summary>
    /// <see cref="MonoBehaviour"/>
    /// </summary>
    private void Awake() {
        // Runs before any drop so the region starts in its empty state, with the plus sign shown
        // and the ingot images set to None.
        RefreshDropData();
    }
    
    #endregion

    #region Event Methods
    
    /// <summary>
    /// When the pointer enters
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData) {
        
        // Pointer events also fire when nothing is being dragged, so the outline is only toggled
        // while a drag is in progress.
        if(eventData.pointerDrag == null) {
            return;
        }
        
        var draggedElement = eventData.pointerDrag.GetComponent<InventoryUIElement>();
        if (draggedElement != null) {
            OnDropOutline.enabled = true; 
        }
    }


    /// <summary>
    /// When the pointer exits
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerExit(PointerEventData eventData) {
        
        // Mirrors the enter check, so an outline turned on by a drag is turned off only by a drag
        // leaving.
        if(eventData.pointerDrag == null) {
            return;
        }
        
        var draggedElement = eventData.pointerDrag.GetComponent<InventoryUIElement>();
        if (draggedElement != null) {
            OnDropOutline.enabled = false;    
        }
    }


    /// <summary>
    /// Drag object into slot
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrop(PointerEventData eventData) {
        // Drops of objects without an InventoryUIElement are ignored and leave the current
        // contents in place.
        var draggedElement = eventData.pointerDrag.GetComponent<InventoryUIElement>();
        if (draggedElement != null) {
            //Interact with other InventoryUIElement
            Reset();
            CurrentInventoryUIElement = draggedElement;
            RefreshDropData();
            // Reset the drop reference so this object won't go back to its parent
            Timing.RunCoroutine(CentreOnDropZoneCoroutine(draggedElement));
            // Runs after the refresh so the smelt result reads the new CurrentInventoryUIElement.
            FSGSingleton<UIManager>.Instance.SmelterScreenUIInstance.DragToSmeltInstance.RefreshSmeltResult(CurrentSmeltingDropZone);
        }
    }
    
    #endregion

    
    #region Utility Methods
    
    /// <summary>
    /// Refresh UI 
    /// </summary>
    public void RefreshDropData() {
        // Every refresh starts from the dominant section shown and the sub-material section
        // hidden; only the ingot branch may show sub-materials again.
        DominantMaterialSection.SetActive(true);
        SubMaterialSection.SetActive(false);
        // With no item, all texts are cleared and the ingot images set to None, which is the state
        // Reset and Awake rely on.
        if (CurrentInventoryUIElement == null) {
            PlusSignImage.enabled = true;
            QualityText.text = string.Empty;
            ItemNameText.text = string.Empty;
            
            QualityText.gameObject.SetActive(false);
            
            FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Minor1ItemImage, IngotType.None, true);
            FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Minor2ItemImage, IngotType.None, true);
            FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(DominantItemImage, IngotType.None, false);
        } else {
            // To show or hide the plus sign
            PlusSignImage.enabled = false;
            QualityText.text = CurrentInventoryUIElement.QualityText.text;
            ItemNameText.text = CurrentInventoryUIElement.ItemNameText.text;
            
            // The checks run in the order weapon, ingot, ore, so an item flagged as more than one
            // type takes the first matching branch.
            if (CurrentInventoryUIElement.InventoryDataRef.IsWeapon) {
                DominantItemImage.enabled = true;
                QualityText.gameObject.SetActive(true);
                DominantItemImage.sprite = CurrentInventoryUIElement.ItemImage.sprite;
            } else if (CurrentInventoryUIElement.InventoryDataRef.IsIngot) {
                QualityText.gameObject.SetActive(true);
                // To set the ingot images
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Minor1ItemImage, CurrentInventoryUIElement.InventoryDataRef.Minor1IngotType, true);
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(Minor2ItemImage, CurrentInventoryUIElement.InventoryDataRef.Minor2IngotType, true);
                FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(DominantItemImage, CurrentInventoryUIElement.InventoryDataRef.DominantIngotType, false);
                
                // To show or hide the sub-material section
                SubMaterialSection.SetActive(CurrentInventoryUIElement.InventoryDataRef.Minor1IngotType != IngotType.None ||
                                             CurrentInventoryUIElement.InventoryDataRef.Minor2IngotType != IngotType.None);
            } else if (CurrentInventoryUIElement.InventoryDataRef.IsOre) {
                // Ores hide the quality text, unlike weapons and ingots.
                DominantItemImage.enabled = true;
                QualityText.gameObject.SetActive(false);
                DominantItemImage.sprite = CurrentInventoryUIElement.ItemImage.sprite;
            }
        }
    }

    /// <summary>
    /// Reset the drop region
    /// </summary>
    public void Reset() {
        // Does nothing when empty, so calling it twice is harmless and does not refresh again.
        if (CurrentInventoryUIElement != null) {
            //Return item back to the inventory panel
            CurrentInventoryUIElement.gameObject.SetActive(true);
            CurrentInventoryUIElement = null;
            RefreshDropData();
        }
    }
    
    

    #endregion
    

    #region Coroutines
    
    /// <summary>
    /// Animates the dragged image copy into the drop zone over 0.25 seconds, then returns it to its
    /// owner and plays a sound for the item's type.
    /// </summary>
    private IEnumerator<float> CentreOnDropZoneCoroutine(InventoryUIElement inventoryUIElement) {
        float elapsedTime = 0f;
        OnDropOutline.enabled = false;
        // Marking the element as dropped keeps it from treating the drag as cancelled.
        inventoryUIElement.WasSuccessfullyDropped = true;
        if (inventoryUIElement.WasSuccessfullyDropped) {
            while (elapsedTime < 0.25f) {
                // Increment the time by the amount of time since the last frame
                elapsedTime += Time.deltaTime;
                // delta grows from 0 to 1; because each Lerp starts from the current value, the
                // copy eases in faster than linear, e.g. at delta 0.5 it covers half the remaining
                // distance that frame.
                float delta = elapsedTime / 0.25f;
                
                // Move and scale the copy towards the centre of the drop zone
                inventoryUIElement.ItemImageCopy.transform.SetParent(transform);
                inventoryUIElement.ItemImageCopy.rectTransform.localScale = Vector2.Lerp(inventoryUIElement.ItemImageCopy.transform.localScale, Vector2.one, delta);
                inventoryUIElement.ItemImageCopy.rectTransform.anchoredPosition =
                    Vector2.Lerp(inventoryUIElement.ItemImageCopy.rectTransform.anchoredPosition, Vector2.zero, delta);
                
                yield return Timing.WaitForOneFrame;
            }
            // After the animation the copy is hidden and put back under its item image at zero,
            // ready for the next drag.
            inventoryUIElement.ItemImageCopy.gameObject.SetActive(false);
            inventoryUIElement.ItemImageCopy.transform.SetParent(inventoryUIElement.ItemImage.transform);
            inventoryUIElement.ItemImageCopy.rectTransform.anchoredPosition = Vector2.zero;
         
            // To play the sfx
            if (inventoryUIElement.InventoryDataRef.IsWeapon) {
                FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.SmelterAddWeaponDrop);
            } else if (inventoryUIElement.InventoryDataRef.IsIngot) {
                FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.IngotDrop);
            } else if (inventoryUIElement.InventoryDataRef.IsOre) {
                FSGSingleton<AudioManager>.Instance.PlaySFXGroup(SMELTER_ADD_ORE_DROP_SOUND_GROUP_NAME);
            }
        }
    }
    
    #endregion
}
