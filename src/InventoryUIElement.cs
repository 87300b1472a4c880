using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One row of the inventory: an item stack with its image, name, quantity and quality. Where the
/// inventory allows dragging, it is the drag source whose drop BladesmithDropRegion and
/// SmelterDropRegion receive; otherwise tapping it offers to sell the stack.
/// </summary>
/// <remarks>
/// The drag moves ItemImageCopy, not the row. A drop region that accepts the item sets
/// WasSuccessfullyDropped in its OnDrop, which runs before OnEndDrag, and then glides the copy into
/// the zone and puts it back under ItemImage itself. Only a drag that no region accepted is put
/// back here. The row itself stays where it is; a screen that takes the item hides it.
/// </remarks>
public class InventoryUIElement : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	#region Inspector
	public Image ItemImage;

	/// <summary>
	/// The image that follows the pointer during a drag. Hidden under ItemImage otherwise.
	/// </summary>
	public Image ItemImageCopy;

	public TextMeshProUGUI ItemNameText;
	public TextMeshProUGUI ItemQuantityText;
	public TextMeshProUGUI QualityText;

	/// <summary>
	/// Tapping the row sells the stack, when the inventory does not allow dragging.
	/// </summary>
	public Button ItemButton;
	#endregion

	#region PrivateVariables
	private InventoryUI _inventoryUI;
	private bool _allowDragging;
	#endregion

	#region Public
	/// <summary>
	/// The item stack this row shows.
	/// </summary>
	public PlayerData.InventoryData InventoryDataRef { get; private set; }

	/// <summary>
	/// Set by the drop region that accepted the last drag. Reset when a new drag begins.
	/// </summary>
	public bool WasSuccessfullyDropped { get; set; }

	/// <summary>
	/// Fills the row from an item stack.
	/// </summary>
	/// <param name="inventoryUI">The inventory this row belongs to; it is refreshed after a sale.</param>
	/// <param name="inventoryData">The item stack to show.</param>
	/// <param name="allowDragging">True if the row can be dragged, false if tapping sells it.</param>
	public void Init(InventoryUI inventoryUI, PlayerData.InventoryData inventoryData, bool allowDragging)
	{
		_inventoryUI = inventoryUI;
		_allowDragging = allowDragging;
		InventoryDataRef = inventoryData;
		WasSuccessfullyDropped = false;

		// The checks run in the order weapon, ingot, ore, as in SmelterDropRegion. Ores have no
		// quality.
		if (inventoryData.IsWeapon)
		{
			ItemImage.enabled = true;
			ItemImage.sprite = FSGSingleton<ResourceLoadingManager>.Instance.LoadWeaponSprite(inventoryData.WeaponRef);
			ItemNameText.text = LocalizationManager.GetTermTranslation(inventoryData.WeaponRef.WeaponId);
			QualityText.text = string.Format(LocalizationManager.GetTermTranslation(GameConstants.QUALITY_KEY), inventoryData.WeaponRef.Quality);
			QualityText.gameObject.SetActive(true);
		}
		else if (inventoryData.IsIngot)
		{
			FSGSingleton<ResourceLoadingManager>.Instance.SetIngotImage(ItemImage, inventoryData.DominantIngotType, false);
			ItemNameText.text = LocalizationManager.GetTermTranslation(inventoryData.DominantIngotType.Description());
			QualityText.text = string.Format(LocalizationManager.GetTermTranslation(GameConstants.QUALITY_KEY), inventoryData.IngotQuality);
			QualityText.gameObject.SetActive(true);
		}
		else if (inventoryData.IsOre)
		{
			ItemImage.enabled = true;
			ItemImage.sprite = FSGSingleton<ResourceLoadingManager>.Instance.GetOreSprite(inventoryData.OreType);
			ItemNameText.text = LocalizationManager.GetTermTranslation(inventoryData.OreType.Description());
			QualityText.text = string.Empty;
			QualityText.gameObject.SetActive(false);
		}

		ItemQuantityText.text = $"x{inventoryData.Quantity}";
		ItemImageCopy.sprite = ItemImage.sprite;
		ItemImageCopy.gameObject.SetActive(false);
	}
	#endregion

	#region MonobehavioursMethods
	private void OnEnable()
	{
		ItemButton.onClick.AddListener(OnItemButtonClicked);
	}

	private void OnDisable()
	{
		ItemButton.onClick.RemoveListener(OnItemButtonClicked);
	}
	#endregion

	#region Event Methods
	/// <summary>
	/// Lifts the copy of the item image out of the list so it can follow the pointer. Where dragging
	/// is not allowed, the drag is cancelled, so no drop region receives it.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!_allowDragging)
		{
			eventData.pointerDrag = null;
			return;
		}

		WasSuccessfullyDropped = false;
		ItemImageCopy.gameObject.SetActive(true);
		ItemImageCopy.transform.SetParent(_inventoryUI.DragParent);
		ItemImageCopy.transform.position = eventData.position;
	}

	/// <summary>
	/// Moves the copy with the pointer.
	/// </summary>
	public void OnDrag(PointerEventData eventData)
	{
		if (!_allowDragging)
		{
			return;
		}

		ItemImageCopy.transform.position = eventData.position;
	}

	/// <summary>
	/// Puts the copy back, hidden, under the item image when no drop region accepted it. An
	/// accepted copy is left to the drop region's animation.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData)
	{
		if (!_allowDragging || WasSuccessfullyDropped)
		{
			return;
		}

		ItemImageCopy.gameObject.SetActive(false);
		ItemImageCopy.transform.SetParent(ItemImage.transform);
		ItemImageCopy.rectTransform.anchoredPosition = Vector2.zero;
	}
	#endregion

	#region Private
	/// <summary>
	/// Offers to sell the stack, when the inventory does not allow dragging. The inventory is
	/// refreshed once the stack is sold.
	/// </summary>
	private void OnItemButtonClicked()
	{
		if (_allowDragging)
		{
			return;
		}

		FSGSingleton<UIManager>.Instance.SellInventoryItemPopupInstance.Show(true, InventoryDataRef, _inventoryUI.RefreshElements);
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
	}
	#endregion
}
