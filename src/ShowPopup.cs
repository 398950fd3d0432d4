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
        MessageWindow mw = GUIHelper.Instance.CreateMessageWindow(Language.Get("EVENT_" + myEvent.id.ToString("000") + "_DESCRIPTION", "Events"), Language.Get("EVENT_" + myEvent.id.ToString("000") + "_TITLE", "Events"), Language.Get("DM_ERROR_BUTTON"), false);
        mw.ShowMessage(true);
        yield return Ticker.Instance.StartCoroutine(base.Run());
    }
}
