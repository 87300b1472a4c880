/*
 * Plays a conversation, a list of dialogue entries looked up by id in the dialogue settings, one
 * box at a time. PlayDialog switches to the HUD with dialogue on, while PlayDialogOnCurrentScreen
 * shows the dialog UI over the current screen. Both store the list, reset _index, and call
 * ShowNextDialog. ShowNextDialog shows the box for the entry's NPC; that box's completion callback
 * advances the index and recurses, until the list ends and the completion callback runs. The list,
 * the index and the callback are shared fields, so starting another conversation resets them.
 */
using FSG.Log;
using System;
using System.Collections.Generic;

public class DialogUI : ScreenUI
{
    #region Inspector
    public DialogBox[] DialogBoxes;
    #endregion

    #region PrivateVariables
    private List<DialogueData.DialogueSetData> _currentConversation = new List<DialogueData.DialogueSetData>();

    private int _index;

    private Action _onDialogComplete;
    #endregion


    #region Public
    public void PlayDialog(string conversationId, Action onDialogComplete = null)
    {
        FSGDebug.LogWarningFormat("Playing conversation: {0}", conversationId);
        if (!string.IsNullOrEmpty(conversationId))
        {
            // The HUD switch happens before the key check, so an unknown id still leaves the HUD
            // showing when its callback runs.
            FSGSingleton<UIManager>.Instance.HUDUIInstance.ShowDialog = true;
            FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
            if (FSGSingleton<SettingsManager>.Instance.DialogueDataInstance.Dialogues.ContainsKey(conversationId))
            {
                _currentConversation = FSGSingleton<SettingsManager>.Instance.DialogueDataInstance.Dialogues[conversationId];
                _onDialogComplete = onDialogComplete;
                _index = 0;
                ShowNextDialog();
            }
            else
            {
                FSGDebug.LogErrorFormat("Dialogue key {0} does not exist.", conversationId);
                onDialogComplete?.Invoke();
            }
        }
        else
        {
            // An empty id skips the HUD and the lookup, and completes at once.
            onDialogComplete?.Invoke();
        }
    }

    public void PlayDialogOnCurrentScreen(string conversationId, Action onDialogComplete = null)
    {
        if (!string.IsNullOrEmpty(conversationId))
        {
            // An unknown id, as in PlayDialog, calls the completion callback at once; an empty id
            // never calls it.
            if (!FSGSingleton<SettingsManager>.Instance.DialogueDataInstance.Dialogues.ContainsKey(conversationId))
            {
                FSGDebug.LogErrorFormat("Dialogue key {0} does not exist.", conversationId);
                onDialogComplete?.Invoke();
                return;
            }
            FSGSingleton<UIManager>.Instance.DialogUIInstance.Show(true);
            _currentConversation = FSGSingleton<SettingsManager>.Instance.DialogueDataInstance.Dialogues[conversationId];
            _onDialogComplete = onDialogComplete;
            _index = 0;
            ShowNextDialog();
        }
    }
    #endregion

    #region Private
    private void ShowNextDialog()
    {
        if (_index < _currentConversation.Count)
        {
            ShowDialogBox(_currentConversation[_index].CurrentNPC, _currentConversation[_index].ConversationKey, () =>
            {
                // The index advances before the recursive call, so the analytics event sent
                // afterwards carries the number of entries already seen, such as 1 after the first
                // box. It is sent only while the first-dialog FTUE flag is unset.
                _index++;
                ShowNextDialog();

                if(!FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEFirstDialog)
                {
                    FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent(string.Format("{0}_{1}", "TutorialSeenDialogIndex", _index));
                }
            });
        }
        else
        {
            _onDialogComplete?.Invoke();
        }
    }

    private void ShowDialogBox(NPC character, string localizationKey, Action onComplete)
    {
        for (int i = 0; i < DialogBoxes.Length; i++)
        {
            DialogBoxes[i].gameObject.SetActive(false);
        }

        // The NPC enum value indexes DialogBoxes, so the array order must follow the enum. Every
        // other box is deactivated first, so only the speaker's box shows.
        DialogBoxes[(int)character].gameObject.SetActive(true);
        DialogBoxes[(int)character].ShowDialog(localizationKey, onComplete);       
    }
    #endregion
}
