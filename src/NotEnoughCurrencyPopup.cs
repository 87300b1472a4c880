// NotEnoughCurrencyPopup.cs

using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Popup telling the player they lack coins or gems. Show(true, currency) fills the icon, title and
/// description for that currency and keeps the currency in _currency. The close and cancel buttons
/// hide the popup. The buy-more button hides it and opens the coin or gem purchase screen chosen
/// from that stored currency.
/// </summary>
public class NotEnoughCurrencyPopup : MonoBehaviour
{

	public Button CloseButton;
	public Button CancelButton;
	public Button BuyMoreCoinsButton;
	public GameObject ParentGameObject;
	public Image CurrencyImage;
	public TextMeshProUGUI PopupTitleText;
	public TextMeshProUGUI BuyMoreDescriptionText;

	private Currency _currency;

	/// <summary>
	/// Listeners are added here and removed in OnDisable, so each enable cycle registers each
	/// handler once.
	/// </summary>
	private void OnEnable()
	{
		CloseButton.onClick.AddListener(OnCloseButtonClicked);
		CancelButton.onClick.AddListener(OnCloseButtonClicked);
		BuyMoreCoinsButton.onClick.AddListener(OnBuyMoreButtonClicked);
	}

	private void OnDisable()
	{
		CloseButton.onClick.RemoveListener(OnCloseButtonClicked);
		CancelButton.onClick.RemoveListener(OnCloseButtonClicked);
		BuyMoreCoinsButton.onClick.RemoveListener(OnBuyMoreButtonClicked);
	}
	
	public void Show(bool state, Currency currency = Currency.Coin)
	{
		ParentGameObject.SetActive(state);

		// Content is refreshed only when showing, and hiding leaves _currency unchanged. Any
		// currency other than Coin gets the gem title and description terms.
		if (state)
		{
			_currency = currency;
			CurrencyImage.sprite = ResourceLoadingManager.Instance.GetCurrencySprite(currency);
			PopupTitleText.text = I2.Loc.LocalizationManager.GetTermTranslation(currency == Currency.Coin ? "NotEnoughCoinsKey" : "NotEnoughGemsKey");
			BuyMoreDescriptionText.text = I2.Loc.LocalizationManager.GetTermTranslation(currency == Currency.Coin ? "WantToBuyMoreCoinsKey" : "WantToBuyMoreGemsKey");
		}
	}

	private void OnCloseButtonClicked()
	{
		AudioManager.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
		Show(false);
	}

	private void OnBuyMoreButtonClicked()
	{
		// The popup hides first, then opens the purchase screen for the currency stored by the
		// last Show(true, ...).
		Show(false);
		AudioManager.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
		UIManager.Instance.ShowScreen(_currency == Currency.Coin ? UIManager.Screen.IAPCoins : UIManager.Screen.IAPGems);
	}
}
