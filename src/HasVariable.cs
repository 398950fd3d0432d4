using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Check always returns false, so only linked instructions ever run.
/// </summary>
public class HasVariable : Condition
{
    public string variable;

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        variable = parameters["variable"];
    }

    protected override bool Check()
    {
        return false;
    }
}
