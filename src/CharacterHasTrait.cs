/*
 * Passes when any given character has the named trait. The first such character becomes the
 * event's only associated character, so later actions with target 0 act on it.
 */
using UnityEngine;

using System.Collections.Generic;

public class CharacterHasTrait : CharacterCondition
{
    public string trait;

    protected override bool Check(Character[] all)
    {
        foreach (Character character in all)
        {
            if (character.HasTraitNamed(trait))
            {
                myEvent.SetAssociatedCharacters(character);
                return true;
            }
        }

        return false;
    }

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        base.Create(parameters, contents);
        trait = parameters["trait"];
    }
}
