/*
 * Relays pointer press and release on this UI element to the crafting mini-game manager, which it
 * reaches through the UIManager singleton.
 */
using FSG.Log;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CraftingActionButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    public Image ImageInstance;
    
    public void OnPointerDown (PointerEventData eventData) {
        FSGSingleton<UIManager>.Instance.CraftingMiniGameManagerInstance.OnActionButtonDown();
    }

    public void OnPointerUp(PointerEventData eventData) {
        FSGSingleton<UIManager>.Instance.CraftingMiniGameManagerInstance.OnActionButtonUp();
    }
}
