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
        Debug.Log(Language.Get("EVENT_" + myEvent.id.ToString("000") + "_DESCRIPTION"));
        yield return Ticker.Instance.StartCoroutine(base.Run());
    }
}
