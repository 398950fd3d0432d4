/*
 * Action that shows a two-button event dialog built from localized strings keyed by the event id.
 * Config decides whether it appears as an announcement or as a direct dialog. What follows depends
 * on the player's choice: ButtonPressed runs the first sub-instruction for Button1 and the second
 * otherwise. alwaysRunSubActions is false, so the inherited run is skipped.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class ComplaintDialog : CharacterAction
{
    /// <summary>
    /// Raised at the start of every Run, before the dialog data is built.
    /// </summary>
    public static event System.Action EventRun;
    
    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        base.Create(parameters, contents);
    }

    protected override IEnumerator Run(Character[] all)
    {
        if(EventRun != null)
            EventRun();

        // The keys share a prefix built from the id padded to three digits; for example, id 7
        // gives "EVENT_007_TITLE".
        string filesPrefix = "EVENT_" + myEvent.id.ToString("000");
        ManagementModeGUIManager.EventDialogData data = new ManagementModeGUIManager.EventDialogData()
        {
            button1name = Parse(Language.Get(filesPrefix + "_BUTTON1", "Events"), all),
            button1tooltip = Parse(Language.Get(filesPrefix + "_BUTTON1TOOLTIP", "Events"), all),
            button2name = Parse(Language.Get(filesPrefix + "_BUTTON2", "Events"), all),
            button2tooltip = Parse(Language.Get(filesPrefix + "_BUTTON2TOOLTIP", "Events"), all),
            buttonPressed = ButtonPressed,
            character1 = all[0],
            character2 = all.Length > 1 ? all[1] : null,
                description = Parse(Language.Get(filesPrefix + "_DESCRIPTION", "Events"), all),
            headline = Parse(Language.Get(filesPrefix + "_TITLE", "Events"), all),
        };
        
        if (Config.EventsInAnnouncements)
            Announcements.Instance.CreateAnnouncement(data);
        else ManagementModeGUIManager.Instance.ShowEventDialog(data);

        yield return null;
    }

    protected override bool alwaysRunSubActions
    {
        get
        {
            return false;
        }
    }

    // ACTIONS
    #region button pressed

    public void ButtonPressed(GameObject go)
    {
        ManagementModeGUIManager.Instance.HideEventDialog();

        // Any button other than Button1 runs subInstructions[1] if it exists. When the needed
        // entry is missing, nothing runs.
        if (go.name == "Button1" && subInstructions.Length > 0)
        {
            Ticker.Instance.StartCoroutine(subInstructions[0].Run());
        }
        else if (subInstructions.Length > 1)
        {
            Ticker.Instance.StartCoroutine(subInstructions[1].Run());
        }
    }
    #endregion
}
