/*
 * Drives a support screen where the player types a comment and an optional contact email and sends
 * them with the game logs. Submit stays disabled until the comment field holds text, and each
 * click disables it again while the request runs. OnSubmitClicked builds the subject and body from
 * the templates and sends them through the debug manager. Each result callback shows its own
 * banner and re-enables Submit five seconds later. The email is saved to PlayerPrefs only after a
 * successful send and is filled back in whenever the screen is shown.
 */
using FSG.Log;
using FSG.Log.Requests;
using FSG.Log.Responses;
using FSG.Util.Helpers;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class CustomerSupportUI : ScreenUI {

    [Header("Customer Support")]
    public Button SubmitButton;
    public Button[] QuitButtons;
    public GameObject OnSuccessBackground;
    public GameObject OnErrorBackground;

    public InputField CommentsField;
    public InputField EmailField;

    /// <summary>
    /// PlayerPrefs key that keeps the email from the last successful send.
    /// </summary>
    private const string STORED_EMAIL_ADDRESS = "StoreCSEmailAdress";

    /// <summary>
    /// {2} takes the project code, {0} the application version and {1} the device name.
    /// </summary>
    public const string TEMPLATE_SUBJECT = "[{2} Logs - {0}] - '{1}'";
    /// <summary>
    /// {0} is the line break, so the body reads "Contact Email:", the email on its own line, a
    /// blank line, "Comment:", then the quoted comment on its own line.
    /// </summary>
    public const string TEMPLATE_BODY = "Contact Email:{0}{1}{0}{0}Comment:{0}'{2}'";

    private void Awake() {
        this.CheckReferenceSet(SubmitButton);
        this.CheckArrayReferenceSet(QuitButtons);
        this.CheckReferenceSet(OnSuccessBackground);
        this.CheckReferenceSet(OnErrorBackground);
        this.CheckReferenceSet(CommentsField);
        this.CheckReferenceSet(EmailField);
    }

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so enabling the screen again never adds a
    /// second copy.
    /// </summary>
    private void OnEnable() {
        foreach (var quitBtn in QuitButtons) {
            quitBtn.onClick.AddListener(HideUI);
        }
        CommentsField.onValueChanged.AddListener(OnCommentsFieldEdited);
        SubmitButton.onClick.AddListener(OnSubmitClicked);
    }

    private void OnDisable() {
        foreach (var quitBtn in QuitButtons) {
            quitBtn.onClick.RemoveListener(HideUI);
        }
        CommentsField.onValueChanged.RemoveListener(OnCommentsFieldEdited);
        SubmitButton.onClick.RemoveListener(OnSubmitClicked);
    }

    public override void Show(bool state) {
        base.Show(state);
        // Reset runs on both show and hide, clearing the comment and both banners.
        Reset();

        ParentGameObject.SetActive(state);

        if (state) {
            // The comment was just cleared, so Submit starts disabled until the player types.
            SubmitButton.interactable = false;

            EmailField.text = PlayerPrefs.GetString(STORED_EMAIL_ADDRESS);
        } else {
            OnErrorBackground.SetActive(false);
            OnSuccessBackground.SetActive(false);
        }
    }

    private void HideUI() {
        FSGSingleton<UIManager>.Instance.ShowPreviousScreen();
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);

    }

    private void Reset() {
        CommentsField.text = string.Empty;

        OnErrorBackground.SetActive(false);
        OnSuccessBackground.SetActive(false);
    }

    private void OnSendLogsAction(LogsServiceSubmissionResponse logsServiceSubmissionResponse) {
        // Saved only here, so an email used in a failed send is not kept.
        PlayerPrefs.SetString(STORED_EMAIL_ADDRESS, EmailField.text);

        FSGDebug.LogFormat("Send logs result: {0}", logsServiceSubmissionResponse.errorMessage);

        OnSuccessBackground.SetActive(true);

        // Submit returns after five seconds even if the comment is unchanged, which allows another
        // send of the same text.
        Timing.CallDelayed(5f, () => {
            SubmitButton.interactable = true;
        });

        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.success);
    }

    private void OnFailedSendLogsAction(LogsServiceSubmissionResponse logsServiceSubmissionResponse) {
        FSGDebug.LogErrorFormat("Send logs result: {0}", logsServiceSubmissionResponse.errorMessage);
        OnErrorBackground.SetActive(true);

        Timing.CallDelayed(5f, () => {
            SubmitButton.interactable = true;
        });

        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.error);
    }

    private void OnCommentsFieldEdited(string text) {
        // Any non-empty text enables Submit, even text made only of spaces.
        SubmitButton.interactable = (text != string.Empty);
    }

    private void OnSubmitClicked() {
        SubmitButton.interactable = false;

        // An empty field becomes "None"; other text is trimmed, so text of only spaces is sent as
        // an empty string.
        var userEmail = string.IsNullOrEmpty(EmailField.text) ?
            "None" : EmailField.text.Trim();

        var comments = string.IsNullOrEmpty(CommentsField.text) ?
            "None" : CommentsField.text.Trim();

        var playerID = FSGSingleton<PlayFabManager>.Instance.PlayFabId;
        var userName = FSGSingleton<PlayFabManager>.Instance.PlayerDisplayName;

        LogsServiceSubmissionRequest logsRequest = new LogsServiceSubmissionRequest() {
            projectCode= "FIF",
            serviceURL = GameConstants.DEBUG_MANAGER_LOG_SUBMISSION_URL,
            playerId = playerID,
            playerDisplayName = userName,
            body = string.Format(
                TEMPLATE_BODY,
                System.Environment.NewLine,
                userEmail,
                comments
            ),
            subject = string.Format(
                TEMPLATE_SUBJECT,
                GameConstants.ENVIRONMENT_APPLICATION_VERSION,
                FSGSingleton<ApplicationManager>.Instance.DeviceName,
                "FIF"
            )
        };

        // Submit stays disabled from the first line until OnSendLogsAction or
        // OnFailedSendLogsAction re-enables it.
        FSGDebugManager.Instance.SendLogs(logsRequest, OnSendLogsAction, OnFailedSendLogsAction);

        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
    }
}
