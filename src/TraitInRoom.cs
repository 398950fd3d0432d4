/*
 * Checks the characters in a room for a trait. isTraitInRoom, true by default, decides whether
 * finding such a character passes or fails the condition.
 */
using UnityEngine;

using System.Collections.Generic;

public class TraitInRoom: Condition
{
    public string room;
    public string trait;
    public bool isTraitInRoom;

    protected override bool Check()
    {
        foreach (Character character in AssetController.Instance.GetCharactersInRoom(room))
        {
            if (character.HasTraitNamed(trait))
            {
                // The match is associated even when isTraitInRoom is false and the condition
                // therefore fails.
                myEvent.SetAssociatedCharacters(character);
                return isTraitInRoom;
            }
        }

        return !isTraitInRoom;
    }

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        room = parameters["room"];
        trait = parameters["trait"];
        if (parameters.ContainsKey("isTraitInRoom"))
            isTraitInRoom = bool.Parse(parameters["isTraitInRoom"]);
        else isTraitInRoom = true;
    }
}
