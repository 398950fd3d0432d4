/*
 * Character action that adds the configured trait to the first resolved character only. For
 * example, with "target" set to "2", that is the event's associated character at index 2.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class GiveTrait : CharacterAction
{
    public string trait;

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        base.Create(parameters, contents);
        trait = parameters["trait"].Trim();
    }

    protected override IEnumerator Run(Character[] all)
    {
        all[0].AddTrait(trait);
        Debug.Log(all[0].FirstName + " got trait " + trait);

        yield return null;
    }
}
