using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's inventory as a list of InventoryUIElement rows, filtered through an
/// InventoryFilter, with the storage space used. The rows are pooled: a refresh reuses them and
/// hides the ones it does not need.
/// </summary>
public class InventoryUI : MonoBehaviour
{
	#region Inspector
	[Header("Content Section")]
	public InventoryUIElement InventoryUIElementPrefab;
	public ContentSizeFitter ContentParent;

	/// <summary>
	/// Where a dragged item image is moved during the drag, above the list.
	/// </summary>
	public Transform DragParent;

	[Header("Storage")]
	public TextMeshProUGUI StorageStatusText;
	#endregion

	#region PrivateVariables
	private readonly List<InventoryUIElement> _pooledElements = new List<InventoryUIElement>();
	#endregion

	#region Public
	/// <summary>
	/// The rows shown by the last refresh, in inventory order.
	/// </summary>
	public List<InventoryUIElement> InventoryElements { get; private set; } = new List<InventoryUIElement>();

	/// <summary>
	/// The filter of the last Refresh.
	/// </summary>
	public InventoryFilter CurrentFilter { get; private set; } = new InventoryFilter();

	/// <summary>
	/// Lists the player's inventory. All means any type; None shows no ores, or no ingots when
	/// given as the dominant ingot.
	/// </summary>
	/// <param name="allowDragging">True if the rows can be dragged to a drop region, false if tapping a row sells it.</param>
	/// <param name="showWeapons">True to list weapons.</param>
	/// <param name="ore">The ore type to list.</param>
	/// <param name="dominant">The dominant ingot type to list.</param>
	/// <param name="minor1">The first minor ingot type an ingot must have.</param>
	/// <param name="minor2">The second minor ingot type an ingot must have.</param>
	public void Refresh(bool allowDragging, bool showWeapons, OreType ore = OreType.All, IngotType dominant = IngotType.All, IngotType minor1 = IngotType.All, IngotType minor2 = IngotType.All)
	{
		CurrentFilter = new InventoryFilter
		{
			AllowDragging = allowDragging,
			ShowWeapon = showWeapons,
			ShowOre = ore,
			DominantIngotToShow = dominant,
			Minor1IngotToShow = minor1,
			Minor2IngotToShow = minor2
		};

		RefreshElements();
	}

	/// <summary>
	/// The first row shown, for the tutorial's drag hint, or null when the list is empty.
	/// </summary>
	public GameObject GetFirstInventoryItemForTutorial()
	{
		return InventoryElements.Count > 0 ? InventoryElements[0].gameObject : null;
	}

	/// <summary>
	/// Lists the inventory again with the current filter, e.g. after an item was sold.
	/// </summary>
	public void RefreshElements()
	{
		InventoryElements = new List<InventoryUIElement>();

		foreach (PlayerData.InventoryData inventoryData in FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.InventoryDataItems)
		{
			if (!IsShownByFilter(inventoryData))
			{
				continue;
			}

			// The pool only grows; it is as large as the longest list shown so far.
			if (_pooledElements.Count <= InventoryElements.Count)
			{
				_pooledElements.Add(Instantiate(InventoryUIElementPrefab, ContentParent.transform));
			}

			InventoryUIElement element = _pooledElements[InventoryElements.Count];
			element.gameObject.SetActive(true);
			element.Init(this, inventoryData, CurrentFilter.AllowDragging);
			InventoryElements.Add(element);
		}

		for (int i = InventoryElements.Count; i < _pooledElements.Count; i++)
		{
			_pooledElements[i].gameObject.SetActive(false);
		}

		StorageStatusText.text = FSGSingleton<PlayerDataManager>.Instance.GetStorageSpaceStatus();
	}
	#endregion

	#region Private
	/// <summary>
	/// Used-up stacks are never listed. Otherwise weapons follow ShowWeapon, ingots must match the
	/// dominant and both minor ingot types, and ores the ore type, where All matches any type.
	/// </summary>
	private bool IsShownByFilter(PlayerData.InventoryData inventoryData)
	{
		if (inventoryData.Quantity <= 0)
		{
			return false;
		}

		if (inventoryData.IsWeapon)
		{
			return CurrentFilter.ShowWeapon;
		}

		if (inventoryData.IsIngot)
		{
			return IsIngotShown(CurrentFilter.DominantIngotToShow, inventoryData.DominantIngotType)
				&& IsIngotShown(CurrentFilter.Minor1IngotToShow, inventoryData.Minor1IngotType)
				&& IsIngotShown(CurrentFilter.Minor2IngotToShow, inventoryData.Minor2IngotType);
		}

		if (inventoryData.IsOre)
		{
			return CurrentFilter.ShowOre == OreType.All || CurrentFilter.ShowOre == inventoryData.OreType;
		}

		return false;
	}

	private bool IsIngotShown(IngotType ingotToShow, IngotType ingotType)
	{
		return ingotToShow == IngotType.All || ingotToShow == ingotType;
	}
	#endregion
}
