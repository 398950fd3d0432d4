/*
 * Character action that removes the configured trait from the first resolved character only; any
 * further targets are ignored.
 */
using UnityEngine;

using System.Collections.Generic;

public class RemoveTrait : CharacterAction
{
    public string trait;

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        base.Create(parameters, contents);
        trait = parameters["trait"].Trim();
    }

    protected override System.Collections.IEnumerator Run(Character[] characters)
    {
        characters[0].RemoveTrait(trait);

        yield return null;
    }
}
