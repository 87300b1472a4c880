/*
 * Shows one line of localised dialogue in a speech bubble and reports when the player dismisses
 * it. ShowDialog stores the callback, translates the key, and starts a coroutine. The coroutine
 * waits until the current screen is Dialog, Tavern or CraftingGame, then writes the full text and
 * shows the more-text indicator. A click before then writes the text at once; a click after the
 * text is shown hides the box and calls the stored callback. The click listener is attached only
 * while the component is enabled.
 */
using System;
using System.Collections.Generic;
using FSG.Util.Helpers;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using MEC;

public class DialogBox : MonoBehaviour
{
    #region Inspector
    public TextMeshProUGUI SpeechText;
    public AlphaOverTime SpeechBubbleImage;
    public Button ClickHandlerButton;
    public TextMeshProUGUI MoreTextIndicator;
    public CanvasGroup Background;
    #endregion

    #region PrivateVariables
    private string _localisedText;
    /// <summary>
    /// Decides what a click does; ShowDialog clears it and OnFinishedTextTyping sets it.
    /// </summary>
    private bool _hasFinishedTyping = false;
    private System.Action _onCompleteCallback;
    private CoroutineHandle? _setTextCoroutineHandler;
    #endregion

    #region MonobehavioursMethods
    private void Awake()
    {
        MonobehaviourHelpers.CheckReferenceSet(this, SpeechText);
        MonobehaviourHelpers.CheckReferenceSet(this, SpeechBubbleImage);
        MonobehaviourHelpers.CheckReferenceSet(this, ClickHandlerButton);
        MonobehaviourHelpers.CheckReferenceSet(this, MoreTextIndicator);
    }

    private void OnEnable()
    {
        ClickHandlerButton.onClick.AddListener(OnClickHandlerButtonClicked);
    }

    private void OnDisable()
    {
        ClickHandlerButton.onClick.RemoveListener(OnClickHandlerButtonClicked);
    }

    private void OnDestroy()
    {
        TimingHelpers.CleanlyKillCoroutine(ref _setTextCoroutineHandler);
    }
    #endregion

    #region Public
    public void ShowDialog(string localKey, Action onComplete)
    {
        _hasFinishedTyping = false;
        _onCompleteCallback = onComplete;

        MoreTextIndicator.gameObject.SetActive(false);
        var cachedScale = SpeechText.rectTransform.localScale;

        SpeechText.rectTransform.localScale = cachedScale;
        SpeechText.text = string.Empty;

        SpeechBubbleImage.gameObject.SetActive(true);

        // The key is trimmed, so surrounding whitespace in the data does not change which term is
        // looked up.
        _localisedText = LocalizationManager.GetTermTranslation(localKey.Trim());
        // A coroutine still waiting from an earlier ShowDialog is stopped first.
        TimingHelpers.CleanlyKillCoroutine(ref _setTextCoroutineHandler);
        _setTextCoroutineHandler = Timing.RunCoroutine(SetText_Coroutine());

        // Show(true) only turns the background on; the bubble was activated above.
        Show(true);
    }
    #endregion

    #region Private
    private void OnFinishedTextTyping()
    {
        _hasFinishedTyping = true;
        MoreTextIndicator.gameObject.SetActive(true);
    }

    private void OnClickHandlerButtonClicked()
    {
        // The box hides before the callback runs. A callback that calls ShowDialog again therefore
        // re-shows the box rather than having it hidden afterwards.
        if (_hasFinishedTyping)
        {
            Show(false);
            _onCompleteCallback?.Invoke();
        }
        else
        {
            // The coroutine is left running; when it resumes, it writes the same text and marks
            // typing finished again.
            SpeechText.text = _localisedText;
            OnFinishedTextTyping();
        }
    }

    private void Show(bool state)
    {
        Background.gameObject.SetActive(state);

        if (!state)
        {
            // Hiding also stops the dialogue text sound.
            AudioManager.Instance.StopSFX(SoundNames.DialogueText);
            SpeechBubbleImage.gameObject.SetActive(false);
        }
    }

    #endregion


    #region Coroutines
    private IEnumerator<float> SetText_Coroutine()
    {
        // Polls once per frame; while the screen is none of these three, the text appears only
        // through a click.
        while (FSGSingleton<UIManager>.Instance.CurrentScreen != UIManager.Screen.Dialog &&
               FSGSingleton<UIManager>.Instance.CurrentScreen != UIManager.Screen.Tavern &&
               FSGSingleton<UIManager>.Instance.CurrentScreen != UIManager.Screen.CraftingGame)
        {
            yield return Timing.WaitForOneFrame;
        }

        SpeechText.text = _localisedText;
        OnFinishedTextTyping();

        TimingHelpers.CleanlyKillCoroutine(ref _setTextCoroutineHandler);
        _setTextCoroutineHandler = null;
    }
    #endregion
}
