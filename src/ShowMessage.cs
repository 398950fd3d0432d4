/*
 * Action that writes a message to the action log. With an "id" parameter, the text is looked up in
 * the Events language table; otherwise the instruction's content is shown as given.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class ShowMessage : EventAction
{
    public string message;
    public string id;
    public bool useID;

    public string actor;

    public override void Create(Dictionary<string, string> parameters, string content)
    {
        if (parameters.ContainsKey("id"))
        {
            id = parameters["id"];
            useID = true;
        }
        else
        {
            message = content;
        }

        if (parameters.ContainsKey("actor"))
        {
            actor = parameters["actor"];
        }
    }

    public override IEnumerator Run()
    {
        // The id lookup happens here in Run, when the action executes, not in Create.
        ActionLog.Instance.ShowAction(useID ? Language.Get(id, "Events") : message, ActionLog.Type.Message);
        yield return Ticker.Instance.StartCoroutine(base.Run());
    }
}
