/*
 * Action that opens a message window with the event's localized description and title, keyed by
 * the id padded to three digits, then runs the inherited EventAction run.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class ShowPopup : EventAction
{
    public override void Create(Dictionary<string, string> parameters, string contents)
    {
    }

    public override IEnumerator Run()
    {
        string filesPrefix = "EVENT_" + myEvent.id.ToString("000");
        MessageWindow mw = GUIHelper.Instance.CreateMessageWindow(Language.Get(filesPrefix + "_DESCRIPTION", "Events"), Language.Get(filesPrefix + "_TITLE", "Events"), Language.Get("DM_ERROR_BUTTON"), false);
        mw.ShowMessage(true);
        yield return Ticker.Instance.StartCoroutine(base.Run());
    }
}
