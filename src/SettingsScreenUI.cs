/*
 * Runs the settings screen, covering the forge display name, the SFX and music switches, credits,
 * support and external links, and version and ID text. Show(true) copies stored audio preferences,
 * the current display name and the player ID into the widgets, and parks the forge-name info
 * banner at its hidden position. A finished name edit flows through CheckAndSaveForgeName to the
 * name update request. Its callback OnUpdateForgeNameCompleted starts the AnimateForgeExtendedInfo
 * coroutine, which slides the banner from the hidden to the shown position. One close handler
 * serves both the screen and the credits overlay.
 */
using System;
using System.Collections;
using FSG.Log;
using FSG.Util.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Contains the logic to present the settings screen UI
/// </summary>
public class SettingsScreenUI : ScreenUI
{
	[Header("Settings")]
	public Button CloseButton;

	/// <summary>
	/// Maps animation progress from 0 to 1 onto a slide fraction. A value of 1 moves the banner the
	/// full 36 units from the hidden to the shown position.
	/// </summary>
	public AnimationCurve ExtendedInfoAnimationCurve;

	[Header("Forge name")]
	public InputField ForgeNameInputField;

	public Text EndForgeNameTextResult;

	public Image ForgeNameExtendedInfoImage;

	[Header("Sound")]
	public Toggle SFXToggle;

	public GameObject SFXOnOptionGameObject;

	public GameObject SFXOffOptionGameObject;

	public Toggle MusicToggle;

	public GameObject MusicOnOptionGameObject;

	public GameObject MusicOffOptionGameObject;

	[Header("Contact Us")]
	public Button ContactUsButton;

	[Header("Credits")]
	public Button CreditsButton;

	public Image CreditsBlockerBg;

	public Button CloseCreditsButton;

	public Button FacebookHyperlinkButton;

	[Header("External links")]
	public Button TermsOfUseButton;

	public Button PrivacyPolicyButton;

	[Header("Info")]
	public TextMeshProUGUI VersionText;
	public TextMeshProUGUI PlayerTagText;

	private bool _hasCheckedNotificationStatus;

	/// <summary>
	/// The shown position equals the hidden position minus the 36 units applied at a curve value of
	/// 1, since 63 - 36 = 27.
	/// </summary>
	private const float EXTENDED_INFO_Y_POS_SHOWN = 27f;

	private const float EXTENDED_INFO_Y_POS_HIDDEN = 63f;

	/// <summary>
	/// Length in seconds of the banner slide run by AnimateForgeExtendedInfo.
	/// </summary>
	private const float TIME_TO_SHOW_EXTENDED_INFO = 3.5f;

	/// <summary>
	/// Reset to zero at the start of each slide, so a second successful rename restarts the timer.
	/// </summary>
	private float _elapsedTimeShowingForgeNameExtendedInfo;

	private float _elapsedTimeShowingFacebookExtendedInfo;

	private float _elapsedTimeAnimatingFacebookConnectionRing;

	private float _elapsedTimeShowingNotificationsExtendedInfo;

	private float _elapsedTimeShowingFollowersExtendedInfo;

	/// <summary>
	/// Subscribe all button when screen is enabled
	/// </summary>
	private void OnEnable()
	{
		ForgeNameInputField.onEndEdit.AddListener(OnForgeNameEditChanged);
		FacebookHyperlinkButton.onClick.AddListener(OnFacebookHyperlinkButtonClicked);
		SFXToggle.onValueChanged.AddListener(OnSFXToggleValueChanged);
		MusicToggle.onValueChanged.AddListener(OnMusicToggleValueChanged);
		CreditsButton.onClick.AddListener(OnCreditsButtonClicked);
		CloseButton.onClick.AddListener(OnCloseButtonClick);
		CloseCreditsButton.onClick.AddListener(OnCloseButtonClick);
		ContactUsButton.onClick.AddListener(OnContactUsButtonClicked);
		TermsOfUseButton.onClick.AddListener(OnTermsOfUseButtonClick);
		PrivacyPolicyButton.onClick.AddListener(OnPrivacyPolicyButtonClick);
	}

	/// <summary>
	/// Unsubscribe all button when screen is disabled
	/// </summary>
	private void OnDisable()
	{
		ForgeNameInputField.onEndEdit.RemoveListener(OnForgeNameEditChanged);
		FacebookHyperlinkButton.onClick.RemoveListener(OnFacebookHyperlinkButtonClicked);
		SFXToggle.onValueChanged.RemoveListener(OnSFXToggleValueChanged);
		MusicToggle.onValueChanged.RemoveListener(OnMusicToggleValueChanged);
		CreditsButton.onClick.RemoveListener(OnCreditsButtonClicked);
		CloseButton.onClick.RemoveListener(OnCloseButtonClick);
		CloseCreditsButton.onClick.RemoveListener(OnCloseButtonClick);
		ContactUsButton.onClick.RemoveListener(OnContactUsButtonClicked);
		TermsOfUseButton.onClick.RemoveListener(OnTermsOfUseButtonClick);
		PrivacyPolicyButton.onClick.RemoveListener(OnPrivacyPolicyButtonClick);
	}

	/// <summary>
	/// Called when the screen is enabled
	/// </summary>
	/// <param name="state">true if is opening, false otherwise</param>
	public override void Show(bool state)
	{
		base.Show(state);
		if (state)
		{
			bool isSFXOn = FSGSingleton<ApplicationManager>.Instance.IsSFXOn;
			// The on and off indicator objects are set directly from the stored value on the lines
			// below, matching what the change handler would do.
			ToggleHelpers.SilentValueChange(SFXToggle, isSFXOn);
			SFXOnOptionGameObject.SetActive(isSFXOn);
			SFXOffOptionGameObject.SetActive(!isSFXOn);
			bool isMusicOn = FSGSingleton<ApplicationManager>.Instance.IsMusicOn;
			ToggleHelpers.SilentValueChange(MusicToggle, isMusicOn);
			MusicOnOptionGameObject.SetActive(isMusicOn);
			MusicOffOptionGameObject.SetActive(!isMusicOn);
			ForgeNameInputField.text = FSGSingleton<PlayFabManager>.Instance.PlayerDisplayName;
			// The banner is reset to hidden on every opening, because the slide coroutine leaves
			// it at its final position.
			ForgeNameExtendedInfoImage.rectTransform.anchoredPosition = new Vector2(0f, EXTENDED_INFO_Y_POS_HIDDEN);
			PlayerTagText.text = $"ID: {FSGSingleton<PlayFabManager>.Instance.PlayFabId}";
			VersionText.text = GameConstants.ENVIRONMENT_APPLICATION_VERSION;
		}
	}

	/// <summary>
	/// Show when edit forge name was changed
	/// </summary>
	/// <param name="newForgeName">Forge name, after edit</param>
	private void OnForgeNameEditChanged(string newForgeName)
	{
		// The value from onEndEdit is copied back into the field, because CheckAndSaveForgeName
		// reads the field, not a parameter.
		ForgeNameInputField.text = newForgeName;
		CheckAndSaveForgeName();
	}

	///<summary>
	///	Check if value is valid and save it
	///</summary>
	private void CheckAndSaveForgeName()
	{
		// The comparison uses the current culture and ignores case, so changing only the letter
		// case of the saved name counts as the same name. That case plays the error sound and
		// sends no request.
		bool isNewName = !string.Equals(ForgeNameInputField.text, FSGSingleton<PlayFabManager>.Instance.PlayerDisplayName, StringComparison.CurrentCultureIgnoreCase);
		if (!isNewName)
		{
			FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.error);
			FSGDebug.LogWarningFormat("{0} is same as saved one so return", ForgeNameInputField.text);
		}
		else if (!isNewName)
		{
			FSGDebug.LogWarningFormat("{0} is an invalid Forge name so return", ForgeNameInputField.text);
			FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.error);
		}
		else
		{
			// The request is asynchronous. Success or failure arrives later in
			// OnUpdateForgeNameCompleted as a result string.
			FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
			FSGSingleton<PlayFabManager>.Instance.SetPlayerDisplayName(ForgeNameInputField.text, OnUpdateForgeNameCompleted);
		}
	}

	///<summary>
	///	Action called when the name is updated or fail
	///</summary>
	private void OnUpdateForgeNameCompleted(string result)
	{
		// The match is exact and case-sensitive, and only the literal "Success" counts. Any other
		// text, such as an error message, is logged and plays the error sound.
		if (string.Equals(result, "Success"))
		{
			StartCoroutine(AnimateForgeExtendedInfo());
			FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.success);
		}
		else
		{
			FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.error);
			FSGDebug.LogErrorFormat("Failed update Forge name because: {0}", result);
		}
	}

	///<summary>
	///	Action called when click on close button
	///</summary>
	private void OnCloseButtonClick()
	{
		// This handler is wired to both the screen's close button and the credits close button.
		// While the credits overlay is active it hides only the overlay. Otherwise it leaves for
		// the HUD.
		if (CreditsBlockerBg.IsActive())
		{
			CreditsBlockerBg.gameObject.SetActive(false);
		}
		else
		{
			FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
		}
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
	}

	///<summary>
	///	Show when user click on music toggle
	///</summary>
	private void OnMusicToggleValueChanged(bool state)
	{
		MusicOnOptionGameObject.SetActive(state);
		MusicOffOptionGameObject.SetActive(!state);
		// Storing the value in the ApplicationManager keeps it for the next Show, which reads
		// IsMusicOn back.
		FSGSingleton<ApplicationManager>.Instance.IsMusicOn = state;
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
	}

	///<summary>
	///	Show when user click on SFX toggle
	///</summary>
	private void OnSFXToggleValueChanged(bool state)
	{
		SFXOnOptionGameObject.SetActive(state);
		SFXOffOptionGameObject.SetActive(!state);
		// Storing the value in the ApplicationManager keeps it for the next Show, which reads
		// IsSFXOn back.
		FSGSingleton<ApplicationManager>.Instance.IsSFXOn = state;
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
	}

	///<summary>
	///	Open terms of use url
	///</summary>
	private void OnTermsOfUseButtonClick()
	{
		InAppBrowser.OpenURL(GameConstants.TERMS_OF_USE_URL);
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
	}

	///<summary>
	///	Open privacy policy url
	///</summary>
	private void OnPrivacyPolicyButtonClick()
	{
		InAppBrowser.OpenURL(GameConstants.PRIVACY_POLICY_URL);
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
	}

	///<summary>
	///	Open Facebook page url
	///</summary>
	private void OnFacebookHyperlinkButtonClicked()
	{
		InAppBrowser.OpenURL(GameConstants.FACEBOOK_PAGE_URL);
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
	}

	///<summary>
	///	Show the credits
	///</summary>
	private void OnCreditsButtonClicked()
	{
		// Showing the overlay is what makes the shared close handler dismiss the credits instead
		// of the screen.
		CreditsBlockerBg.gameObject.SetActive(true);
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
	}

	///<summary>
	///	Show the Customer Support screen
	///</summary>
	private void OnContactUsButtonClicked()
	{
		// The screen switch comes before the sound, and the sound plays either way.
		FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.CustomerSupport);
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
	}

	private void ShowUpdateForgeNameFailedMessage()
	{
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.error);
	}

	private void ShowForgeNameAlreadyInUseMessage()
	{
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.error);
	}

	private void DismissUpdateForgeNameMessageAction()
	{
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
	}

	private IEnumerator AnimateForgeExtendedInfo()
	{
		_elapsedTimeShowingForgeNameExtendedInfo = 0f;
		while (_elapsedTimeShowingForgeNameExtendedInfo < TIME_TO_SHOW_EXTENDED_INFO)
		{
			_elapsedTimeShowingForgeNameExtendedInfo += Time.deltaTime;
			// Progress is the elapsed time divided by 3.5. For example, after 1.75 s progress is
			// 0.5, and with a curve value of 0.5 the banner sits at 63 - 18 = 45.
			float delta = _elapsedTimeShowingForgeNameExtendedInfo / TIME_TO_SHOW_EXTENDED_INFO;
			float y = EXTENDED_INFO_Y_POS_HIDDEN - ExtendedInfoAnimationCurve.Evaluate(delta) * 36f;
			ForgeNameExtendedInfoImage.rectTransform.anchoredPosition = new Vector2(0f, y);
			// Each step waits about one frame's delta time. The loop ends on the first step where
			// elapsed time reaches 3.5 s, and the banner stays at that step's position.
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
}
