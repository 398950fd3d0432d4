/*
 * Passes when the current player's stat dictionary has the variable as a key, whatever value it
 * holds.
 */
using UnityEngine;
using System.Collections.Generic;

public class HasVariable : Condition
{
    public string variable;

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        variable = parameters["variable"];
    }

    protected override bool Check()
    {
        return AssetController.Instance.CurrentPlayerData.Data.StatDictionary.ContainsKey(variable);
    }
}
