using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup that asks whether to sell an inventory stack and shows its price. Confirming sells the
/// whole stack for InventoryData.SellPrice coins.
/// </summary>
public class SellInventoryItemPopup : MonoBehaviour
{
	#region Inspector
	public Button CloseButton;
	public Button CancelButton;
	public Button ConfirmSellButton;
	public GameObject ParentGameObject;

	/// <summary>
	/// The question for the item's kind. Its term gets {0} the quantity, {1} the item's name and
	/// {2} its quality (0 for ore).
	/// </summary>
	public TextMeshProUGUI QuestionText;

	/// <summary>
	/// The price. Its term gets {0} the coins.
	/// </summary>
	public TextMeshProUGUI SellRewardText;
	#endregion

	#region PrivateVariables
	private PlayerData.InventoryData _inventoryData;
	private Action _onSold;
	#endregion

	#region Public
	/// <summary>
	/// Shows the popup for a stack, or hides it. Hiding forgets the stack and the callback.
	/// </summary>
	/// <param name="state">True to show the popup, false to hide it.</param>
	/// <param name="inventoryData">The stack to sell.</param>
	/// <param name="onSold">Called after the stack was sold.</param>
	public void Show(bool state, PlayerData.InventoryData inventoryData, Action onSold)
	{
		ParentGameObject.SetActive(state);
		_inventoryData = state ? inventoryData : null;
		_onSold = state ? onSold : null;

		if (state)
		{
			string questionKey;
			string itemName;
			int quality;

			if (inventoryData.IsOre)
			{
				questionKey = GameConstants.ARE_YOU_SURE_SELL_ORE_KEY;
				itemName = LocalizationManager.GetTermTranslation(inventoryData.OreType.Description());
				quality = 0;
			}
			else if (inventoryData.IsIngot)
			{
				questionKey = GameConstants.ARE_YOU_SURE_SELL_INGOT_KEY;
				itemName = LocalizationManager.GetTermTranslation(inventoryData.DominantIngotType.Description());
				quality = inventoryData.IngotQuality;
			}
			else
			{
				questionKey = GameConstants.ARE_YOU_SURE_SELL_WEAPON_KEY;
				itemName = LocalizationManager.GetTermTranslation(inventoryData.WeaponRef.WeaponId);
				quality = inventoryData.WeaponRef.Quality;
			}

			QuestionText.text = string.Format(LocalizationManager.GetTermTranslation(questionKey), inventoryData.Quantity, itemName, quality);
			SellRewardText.text = string.Format(LocalizationManager.GetTermTranslation(GameConstants.SELL_REWARD_KEY), inventoryData.SellPrice);
		}
	}
	#endregion

	#region MonobehavioursMethods
	private void OnEnable()
	{
		CloseButton.onClick.AddListener(OnCloseButtonClicked);
		CancelButton.onClick.AddListener(OnCloseButtonClicked);
		ConfirmSellButton.onClick.AddListener(OnConfirmSellButtonClicked);
	}

	private void OnDisable()
	{
		CloseButton.onClick.RemoveListener(OnCloseButtonClicked);
		CancelButton.onClick.RemoveListener(OnCloseButtonClicked);
		ConfirmSellButton.onClick.RemoveListener(OnConfirmSellButtonClicked);
	}
	#endregion

	#region Private
	/// <summary>
	/// Closes the popup and keeps the stack.
	/// </summary>
	private void OnCloseButtonClicked()
	{
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
		Show(false, null, null);
	}

	/// <summary>
	/// The price is read before the stack is used up, because it depends on the quantity. Ingot
	/// and weapon sales count for the orderboard's selling orders; ore sales do not.
	/// </summary>
	private void OnConfirmSellButtonClicked()
	{
		PlayerData.InventoryData inventoryData = _inventoryData;
		Action onSold = _onSold;
		int sellPrice = inventoryData.SellPrice;
		int quantity = inventoryData.Quantity;

		FSGSingleton<PlayerDataManager>.Instance.UseInventoryItem(inventoryData, quantity);
		FSGSingleton<PlayerDataManager>.Instance.AddCurrency(Currency.Coin, sellPrice, null, null, ConfirmSellButton.transform.position);

		if (inventoryData.IsIngot)
		{
			FSGSingleton<OrderboardManager>.Instance.AddSellIngotEvent(inventoryData.DominantIngotType, quantity, inventoryData.IngotQuality);
		}
		else if (inventoryData.IsWeapon)
		{
			FSGSingleton<OrderboardManager>.Instance.AddSellWeaponEvent(inventoryData.WeaponRef.WeaponId, inventoryData.WeaponRef.Quality);
		}

		Show(false, null, null);
		onSold?.Invoke();
	}
	#endregion
}
