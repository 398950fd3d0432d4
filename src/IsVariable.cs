/*
 * Passes only when the current player's stat dictionary holds the variable and its string equals
 * the configured value exactly, so "5" and "5.0" differ.
 */
using UnityEngine;
using System.Collections.Generic;

public class IsVariable : Condition
{
    public string variable;
    public string value;

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        variable = parameters["variable"];
        value = parameters["value"];
    }

    protected override bool Check()
    {
        // A variable that has never been set does not match.
        string stored;
        return AssetController.Instance.CurrentPlayerData.Data.StatDictionary.TryGetValue(variable, out stored) && stored == value;
    }
}
