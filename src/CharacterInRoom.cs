/*
 * Passes when a given character's CurrentRoom equals the configured room name exactly, and
 * associates the first such character with the event.
 */
using UnityEngine;

using System.Collections.Generic;

public class CharacterInRoom : CharacterCondition
{
    public string room;

    protected override bool Check(Character[] all)
    {
        foreach (Character character in all)
        {
            if (character.CurrentRoom == room)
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
        // Required: a missing "room" key throws KeyNotFoundException.
        room = parameters["room"];
    }
}
