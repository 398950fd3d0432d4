/*
 * Saves the game on a timer during a campaign: Update adds each frame's time to a static counter
 * and calls DoAutoSave once it exceeds Config.AutoSaveIntervalInSeconds. DoAutoSave can also be
 * called by other code. It shows a message window if the save fails, resets the shared counter
 * either way, and posts a timestamped action-log line only on success.
 */
using System;
using UnityEngine;

public class Autosave : MonoBehaviour
{
    private static float _timeSincePreviousSave = 0;

    private void Awake()
    {
        if (GameManager.Instance.CurrentGameState != GameMode.Campaign)
        {
            // We should only perform autosave in the campaign:
            Debug.LogError("Autosave should only exist in " + GameMode.Campaign);
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        _timeSincePreviousSave += Time.deltaTime;
        if (_timeSincePreviousSave > Config.AutoSaveIntervalInSeconds)
        {
            DoAutoSave();
        }
    }

    public static SaveLoad.ReturnPackage DoAutoSave()
    {
        // Automatically save the game every x sec.:
        SaveLoad.ReturnPackage saveInfo = SaveLoad.WriteSave(0);
        if (!saveInfo.isSuccess)
        {
            MessageWindow mw = GUIHelper.Instance.CreateMessageWindow(saveInfo.errorMessage, Language.Get("MAINMENU_SAVEGAME_FAILED_HEADLINE", "Dialogs"), Language.Get("MAINMENU_SAVEGAME_FAILED_OK", "Dialogs"), true);
            mw.ShowMessage(true);
        }
        // The reset runs on failure too, so a failed save is retried after another full interval
        // instead of every frame.
        _timeSincePreviousSave = 0f;
        ShowAutoSaveMessage(saveInfo);
        return saveInfo;
    }

    private static void ShowAutoSaveMessage(SaveLoad.ReturnPackage saveInfo)
    {
        // Only show this message if we have saved successfully:
        if (saveInfo.isSuccess)
        {
            // Show a textfeed message:
            string messageTextField = Language.Get("MENU_LOADGAME_AUTOSAVE", "MenuTexts");
            messageTextField += " : " + saveInfo.timeStamp;

            ActionLog.Instance.ShowAction(messageTextField, ActionLog.Type.Default);
        }
    }
}
