/*
 * Acts as a drop target on the bladesmith screen for dragged inventory elements. Hovering a drag
 * shows an outline and tints the ingredient text chosen by CurrentBladeSmithDropZone. On a drop,
 * the bladesmith screen decides whether the item is accepted. If it is, a MEC coroutine slides the
 * item's image copy to this region's centre, plays a sound and records that ingots are held here.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BladesmithDropRegion : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Image OnDropOutlineImage;
    public Color DefaultIngredientTextColour;
    public Color HasEnoughIngotsColour, NotEnoughIngotsColour;

    /// <summary>
    /// Only ChangeOnDropOutlineColor writes this, and pointer exit restores the outline to it.
    /// </summary>
    public Color DropOutlineColourState { get; private set; }

    /// <summary>
    /// Set after a successful drop and cleared on enable. It decides whether the outline stays
    /// visible after the pointer leaves and which colour the ingredient text takes.
    /// </summary>
    private bool _hasIngots = false;
    public BladeSmithDropZone CurrentBladeSmithDropZone;

    public enum BladeSmithDropZone { None, Default, ExtraWeight }

    public void OnEnable()
    {
        OnDropOutlineImage.enabled = false;
        _hasIngots = false;    
    }

    public void ChangeOnDropOutlineColor(bool success)
    {
        OnDropOutlineImage.color = success ? HasEnoughIngotsColour : NotEnoughIngotsColour;
        DropOutlineColourState = OnDropOutlineImage.color;
    }

    //On Drag and on drop
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null)
            return;

        InventoryUIElement uiElement = eventData.pointerDrag.GetComponent<InventoryUIElement>();
        if (uiElement != null)
        {
            OnDropOutlineImage.enabled = true;
            // This is a temporary hover colour. DropOutlineColourState is left unchanged, so exit
            // can undo it.
            OnDropOutlineImage.color = HasEnoughIngotsColour;

            // Zone None tints no text.
            if (CurrentBladeSmithDropZone == BladeSmithDropZone.Default)
            {
                FSGSingleton<UIManager>.Instance.BladesmithScreenUIInstance.Ingredient1QuantityText.color = _hasIngots ? DropOutlineColourState : FSGSingleton<UIManager>.Instance.BladesmithScreenUIInstance.DefaultIngredientTextColour;
            }
            else if (CurrentBladeSmithDropZone == BladeSmithDropZone.ExtraWeight)
            {
                FSGSingleton<UIManager>.Instance.BladesmithScreenUIInstance.Ingredient2QuantityText.color = _hasIngots ? DropOutlineColourState : FSGSingleton<UIManager>.Instance.BladesmithScreenUIInstance.DefaultIngredientTextColour;
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null)
            return;

        InventoryUIElement uiElement = eventData.pointerDrag.GetComponent<InventoryUIElement>();
        if (uiElement != null)
        {
            OnDropOutlineImage.enabled = _hasIngots;
            OnDropOutlineImage.color = DropOutlineColourState;
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        InventoryUIElement uiElement = eventData.pointerDrag.GetComponent<InventoryUIElement>();
        if (uiElement != null)
        {
            Timing.RunCoroutine(CentreOnDropZoneCoroutine(uiElement));
        }
    }

    private IEnumerator<float> CentreOnDropZoneCoroutine(InventoryUIElement inventoryUIElement)
    {
        float elapsedTime = 0;

        // A refusal ends the coroutine with no animation and no change of state.
        inventoryUIElement.WasSuccessfullyDropped = FSGSingleton<UIManager>.Instance.BladesmithScreenUIInstance.AllowCraftingWith(inventoryUIElement, CurrentBladeSmithDropZone);

        if (inventoryUIElement.WasSuccessfullyDropped)
        {
            // Each frame lerps from the current value with a growing fraction. At 60 fps about 15
            // frames pass, and the last fraction reaches at least 1, which Lerp clamps, landing
            // exactly on the target.
            while (elapsedTime < 0.25f)
            {
                elapsedTime += Time.deltaTime;
                float percentageComplete = elapsedTime / 0.25f;

                // SetParent keeps the world position, so anchoredPosition is then measured from
                // this region and zero is its anchor.
                inventoryUIElement.ItemImageCopy.transform.SetParent(transform);
                inventoryUIElement.ItemImageCopy.rectTransform.localScale = Vector2.Lerp(inventoryUIElement.ItemImageCopy.transform.localScale, Vector2.one, percentageComplete);
                inventoryUIElement.ItemImageCopy.rectTransform.anchoredPosition = Vector2.Lerp(inventoryUIElement.ItemImageCopy.rectTransform.anchoredPosition, Vector2.zero, percentageComplete);

                yield return Timing.WaitForOneFrame;
            }

            // The copy is hidden and put back under the original item image, centred.
            inventoryUIElement.ItemImageCopy.gameObject.SetActive(false);
            inventoryUIElement.ItemImageCopy.transform.SetParent(inventoryUIElement.ItemImage.transform);
            inventoryUIElement.ItemImageCopy.rectTransform.anchoredPosition = Vector2.zero;

            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.IngotDrop);
            _hasIngots = true;
        }
    }
}
