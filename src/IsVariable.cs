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
        // The dictionary indexer throws when the variable has never been set.
        return AssetController.Instance.CurrentPlayerData.Data.StatDictionary[variable] == value;
    }
}
