/*
 * Fakes a loading delay of TIME_TO_SHOW_LOADING_SCREEN seconds and shows a localized tip chosen by
 * player rank, then routes the player to the next screen. LateUpdate drives everything while the
 * screen is shown: it picks a tip once player data exists, updates the percentage from elapsed
 * time, and at the end chooses between the first-time tutorial, the event popup, the order board
 * or the HUD before switching music. Show starts the loading playlist immediately. The order-board
 * branch starts a coroutine that OnDestroy kills.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using I2.Loc;
using MEC;

public class LoadingScreenUI : ScreenUI
{
    public TextMeshProUGUI LoadingTipText;
    public TextMeshProUGUI LoadingPercentageText;

    /// <summary>
    /// Set once a tip has been chosen, so the random pick happens only on the first shown frame
    /// with player data available.
    /// </summary>
    private bool _isTipShown = false;
    private float _elapsedTimeShowingLoadingScreen = 0f;
    private CoroutineHandle? _showTutorialArrowsCoroutine;
    private const float TIME_TO_SHOW_LOADING_SCREEN = 2.5f;
    private const string LOADING_TIPS_CATEGORY = "LoadingTips";

    void LateUpdate()
    {
        if (IsShown)
        {
            // Show a loading screen tip corresponding to player level
            if (!_isTipShown &&
                PlayerDataManager.Instance != null)
            {
                ShowTipAccordingToPlayerLevel();
            }

            // Written before the increment, so the first frame reads 0%; e.g. 1.25 s elapsed gives
            // 1.25 / 2.5 = 0.5, shown as "50%".
            LoadingPercentageText.text = string.Format("{0:0%}", _elapsedTimeShowingLoadingScreen / TIME_TO_SHOW_LOADING_SCREEN);
            _elapsedTimeShowingLoadingScreen += Time.deltaTime;

            // Simulate load, then move on to next screen
            if (_elapsedTimeShowingLoadingScreen >= TIME_TO_SHOW_LOADING_SCREEN)
            {
                // FTUE
                if (!PlayerDataManager.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEFirstDialog)
                {
                    // Hides every screen so the camera focus on the first bladesmith is
                    // unobstructed; its tutorial arrow is enabled in the callback passed to
                    // FocusOnBuilding.
                    FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.None);

                    // Focus on bladesmith 1
                    GridManager.Instance.CurrentlySelectedBuilding = Building.Bladesmith1;
                    CameraManager.Instance.FocusOnBuilding(GridManager.Instance.CurrentlySelectedBuilding, () => {
                        // Activate building tutorial
                        GridManager.Instance.GetBuilding(GridManager.Instance.CurrentlySelectedBuilding).ShowTutorialArrow(true);
                    });
                }
                // Show game event
                else if ((int)PlayerDataManager.Instance.PlayerDataInstance.CurrentPlayerRank >= (int)SettingsManager.Instance.GameDataInstance.GameDataValues["ShowEventsPopupFromPlayerRank"] &&
                    GameEventsManager.Instance.IsEventInProgress)
                {
                    // Branch order matters: the first-dialog tutorial wins, then the event popup
                    // for ranks at or above its threshold, then the order board for ranks below
                    // its own threshold, else the HUD.
                    FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.GameEvent);
                }
                // Show orderboard
                else if ((int)PlayerDataManager.Instance.PlayerDataInstance.CurrentPlayerRank < (int)SettingsManager.Instance.GameDataInstance.GameDataValues["PopupOrderBoardUntilPlayerRank"])
                {
                    FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);

                    // Handle is kept so OnDestroy can stop the wait loop if this object goes away
                    // first.
                    _showTutorialArrowsCoroutine = Timing.RunCoroutine(ShowTutorialArrows());
                }
                else
                {
                    FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
                }

                FSGSingleton<AudioManager>.Instance.PlayMusic(playlistName: "MusicPlaylist");
                FSGSingleton<AudioManager>.Instance.PlayAmbienceAudio();
            }
        }
    }

    void OnDestroy()
    {
        // Stop all timers
        TimingHelpers.CleanlyKillCoroutine(ref _showTutorialArrowsCoroutine);
    }

    // Override Show in order to change music right away
    public override void Show(bool state)
    {
        base.Show(state);

        // Change music right away to make up for delay in loading screen
        if (state)
        {
            FSGSingleton<AudioManager>.Instance.PlayMusic(playlistName: "LoadingPlaylist");
        }
    }

    private void ShowTipAccordingToPlayerLevel()
    {
        // Retrieve tips and filter on player rank
        List<string> loadingTipsList = LocalizationManager.GetTermsList(LOADING_TIPS_CATEGORY);
        int playerRankNum = (int)PlayerDataManager.Instance.PlayerDataInstance.CurrentPlayerRank;
        string playerRankNumString = playerRankNum.ToString();
        // Terms are matched by a two-digit rank, so rank 7 becomes "07" while rank 12 stays "12".
        if (playerRankNum < 10)
        {
            playerRankNumString = string.Format("0{0}", playerRankNumString);
        }
        List<string> appropriateTips = new List<string>();
        foreach (string tip in loadingTipsList)
        {
            // Plain substring test, so any term name containing the digits anywhere counts as a
            // match.
            if (tip.Contains(playerRankNumString))
            {
                appropriateTips.Add(tip);
            }
        }

        // Show one appropriate tip
        LoadingPercentageText.text = string.Empty;
        if (appropriateTips.Count > 0)
        {
            // The integer overload excludes the upper bound, giving an index from 0 to Count - 1.
            int randomIndex = Random.Range(0, appropriateTips.Count);
            LoadingTipText.text = LocalizationManager.GetTermTranslation(appropriateTips[randomIndex]);
        }
        else
        {
            // Clears the tip when no term matches the rank, instead of leaving earlier text.
            LoadingTipText.text = string.Empty;
        }
        _isTipShown = true;
    }

    private IEnumerator<float> ShowTutorialArrows()
    {
        // Polls once per frame until the HUD becomes the current screen, so arrows appear only
        // after the order board has been left.
        while (FSGSingleton<UIManager>.Instance.CurrentScreen != UIManager.Screen.HUD)
        {
            yield return Timing.WaitForOneFrame;
        }

        GridManager.Instance.HandleTutorialArrows();
        UIManager.Instance.HUDUIInstance.HandleTutorialArrows();
    }
}
