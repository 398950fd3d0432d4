/*
 * Passes with probability chance, given either as a fraction or as a percentage: "25%" becomes
 * 0.25, and "0.25" stays 0.25. Because Random.value is at least 0, a chance of 0 never passes.
 */
using UnityEngine;

using System.Collections.Generic;

public class RandomChance : Condition
{
    public float chance;

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        string input = parameters["chance"];
        if (input.Contains("%"))
        {
            float val = float.Parse(input.Replace("%", string.Empty).Trim());
            chance = val / 100;
        }
        else
        {
            chance = float.Parse(input.Trim());
        }

    }

    protected override bool Check()
    {
        return Random.value < chance;
    }
}
