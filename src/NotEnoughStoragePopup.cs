// NotEnoughStoragePopup.cs

using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Storage warning popup with no dynamic content: Show toggles ParentGameObject, and both the OK
/// and close buttons play the close sound and hide it.
/// </summary>
public class NotEnoughStoragePopup : MonoBehaviour {

	public Button OKButton;
	public Button CloseButton;
	public GameObject ParentGameObject;
	public Image WarningImage;
	public TextMeshProUGUI PopupTitleText;
	public TextMeshProUGUI DescriptionText;

	/// <summary>
	/// Handlers are registered on enable and removed on disable, so re-enabling never stacks
	/// duplicate listeners.
	/// </summary>
	private void OnEnable()
	{
		OKButton.onClick.AddListener(OnCloseButtonClicked);
		CloseButton.onClick.AddListener(OnCloseButtonClicked);
	}

	private void OnDisable()
	{
		OKButton.onClick.RemoveListener(OnCloseButtonClicked);
		CloseButton.onClick.RemoveListener(OnCloseButtonClicked);
	}
	
	public void Show(bool state = true)
	{
		ParentGameObject.SetActive(state);
	}

	private void OnCloseButtonClicked()
	{
		AudioManager.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
		Show(false);
	}
}
