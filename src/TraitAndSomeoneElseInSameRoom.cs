using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Looks for a character with the trait in the room who shares it with another character and
/// associates both.
/// </summary>
public class TraitAndSomeoneElseInSameRoom : CharacterCondition
{
    public string trait;
    public string room;

    protected override bool Check(Character[] all)
    {
        foreach (Character c in all)
        {
            // "any" takes any character that has a room; the character must have the trait.
            if (((room == "any" && c.CurrentRoom != null) || c.CurrentRoom == room) && c.HasTraitNamed(trait))
            {
                Character[] charactersInRoom = AssetController.Instance.GetCharactersInRoom(c.CurrentRoom);
                foreach (Character character in charactersInRoom)
                {
                    if (character == c ) continue;
                    // Another occupant of the same room as c, which also covers the "any" case.
                    if (character.CurrentRoom == c.CurrentRoom )
                    {
                        myEvent.SetAssociatedCharacters(c, character);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        base.Create(parameters, contents);

        room = parameters["room"];
        trait = parameters["trait"];
    }
}
