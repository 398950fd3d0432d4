/*
 * Passes when at least count characters are using the named prop; for example, count 2 with three
 * users passes. A count of 0 or less always passes.
 */
using UnityEngine;

using System.Collections.Generic;

public class PropUserCount : Condition
{
    public string propName;
    public int count;

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        count = int.Parse(parameters["count"]);
        propName = parameters["prop"];
    }

    protected override bool Check()
    {
        if (AssetController.Instance.GetCharactersUsing(propName).Length >= count)
        {
            return true;
        }
        return false;
    }
}
