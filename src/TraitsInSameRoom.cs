/*
 * Looks for two different characters in the same room, the first with trait1 and the second with
 * trait2, and associates them in that order. The room filter is either an exact name or "any",
 * which matches characters that have a room.
 */
using UnityEngine;

using System.Collections.Generic;

public class TraitsInSameRoom : CharacterCondition
{
    public string trait1;
    public string trait2;
    public string room;

    protected override bool Check(Character[] all)
    {
        foreach(Character c in all) {
            if ((room=="any" && c.CurrentRoom!=null) || c.CurrentRoom == room) {
                if(c.HasTraitNamed(trait1)){
                    // The partner is searched among everyone AssetController places in that room,
                    // not only among the characters passed in.
                    Character[] charactersInRoom = AssetController.Instance.GetCharactersInRoom(c.CurrentRoom);
                    foreach(Character character in charactersInRoom){
                        if(character == c) continue;
                        // With only one trait given, trait2 is empty and both characters need trait1.
                        if(character.HasTraitNamed(string.IsNullOrEmpty(trait2) ? trait1 : trait2)){
                            myEvent.SetAssociatedCharacters(c,character);
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    private bool CheckIfAnotherHas(Character current, string currentRoom, string trait, Character[] all, ref Character character2)
    {
        foreach (Character character in all)
        {
            if (character != current && character.HasTraitNamed(trait) && character.CurrentRoom == currentRoom)
            {
                character2 = character;
                return true;
            }
        }

        return false;
    }

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        base.Create(parameters, contents);

        room = parameters["room"];

        // Only the first two comma-separated names are used; for example, "brave, lazy, tall"
        // gives trait1 brave and trait2 lazy.
        if (!parameters["traits"].Contains(","))
        {
            trait1 = parameters["traits"].Trim();
        }
        else
        {
            string[] arr = parameters["traits"].Split(',');
            trait1 = arr[0].Trim();
            trait2 = arr[1].Trim();
        }
    }
}
