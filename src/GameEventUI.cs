/*
 * Screen describing the current game event. When shown, and whenever the events manager raises
 * OnCurrentEventCheck while it is shown, it switches between the no-event and current-event panels
 * and fills in the event's name, time left, info text and banner. The close button returns to the
 * HUD and plays the close sound. Button and event subscriptions last only while the component is
 * enabled.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameEventUI : ScreenUI
{
    #region Properties
    /// <summary>
    /// EventType's integer value indexes EventBannerSprites, so the array must follow the enum
    /// order; it is read only while an event is in progress.
    /// </summary>
    public Sprite CurrentEventBannerSprite => EventBannerSprites[(int)FSGSingleton<GameEventsManager>.Instance.CurrentEvent.EventType];
    #endregion    

    #region Inspector
    public Button CloseButton;
    public GameObject NoEventGo;
    public GameObject CurrentEventGo;

    [Header("Event Information")]
    public TextMeshProUGUI EventNameTitle;
    public TextMeshProUGUI EventDurationText;
    public TextMeshProUGUI EventInfoText;

    [Header("Event Image")]
    public Image EventBannerImage;
    public Sprite[] EventBannerSprites;
    #endregion

    #region MonobehaviourMethods
    private void OnEnable()
    {
        CloseButton.onClick.AddListener(OnCloseButtonClicked);
        FSGSingleton<GameEventsManager>.Instance.OnCurrentEventCheck += RefreshVisuals;
    }

    private void OnDisable()
    {
        CloseButton.onClick.RemoveListener(OnCloseButtonClicked);

        // The null check lets this unsubscribe run even when no events manager instance exists.
        if (FSGSingleton<GameEventsManager>.Instance != null)
        {
            FSGSingleton<GameEventsManager>.Instance.OnCurrentEventCheck -= RefreshVisuals;
        }
    }
    #endregion

    #region Public
    public override void Show(bool state)
    {
        base.Show(state);

        // RefreshVisuals returns early unless IsShown is true, which is why it is called after
        // base.Show.
        if (state)
        {
            RefreshVisuals();
        }
    }
    #endregion

    #region Private
    private void OnCloseButtonClicked()
    {
        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
        AudioManager.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
    }

    private void RefreshVisuals()
    {
        // Notifications that arrive while the screen is hidden are ignored; Show(true) refreshes
        // the screen anyway.
        if (!IsShown)
        {
            return;
        }        

        NoEventGo.SetActive(!FSGSingleton<GameEventsManager>.Instance.IsEventInProgress);
        CurrentEventGo.SetActive(FSGSingleton<GameEventsManager>.Instance.IsEventInProgress);

        if (FSGSingleton<GameEventsManager>.Instance.IsEventInProgress)
        {
            EventNameTitle.text = LocalizationManager.GetTermTranslation(FSGSingleton<GameEventsManager>.Instance.CurrentEvent.EventNameKey);
            // The time left is shown as the manager formats it and changes only when the event
            // check fires again or the screen is reshown.
            EventDurationText.text = FSGSingleton<GameEventsManager>.Instance.EventTimeLeft;
            EventInfoText.text = LocalizationManager.GetTermTranslation(FSGSingleton<GameEventsManager>.Instance.CurrentEvent.EventTextInfoKey);
            EventBannerImage.sprite = CurrentEventBannerSprite;
        }
    }
    #endregion
}
