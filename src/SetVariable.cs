/*
 * Action that stores the configured string under the variable key in the current player's stats,
 * adding or overwriting it, then runs the inherited EventAction run.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class SetVariable : EventAction
{
    public string variable;
    public string value;

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        variable = parameters["variable"];
        value = parameters["value"];
    }

    public override IEnumerator Run()
    {
        AssetController.Instance.CurrentPlayerData.Data.StatDictionary[variable] = value;

        yield return Ticker.Instance.StartCoroutine(base.Run());
    }
}
