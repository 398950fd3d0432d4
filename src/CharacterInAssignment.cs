/*
 * Passes when a character has the named assignment, or when the assignment is "any" in any letter
 * case, in which case the first character in the array is taken. The match becomes the event's
 * only associated character.
 */
using UnityEngine;

using System.Collections.Generic;

public class CharacterInAssignment : CharacterCondition
{
    public string assignment;

    protected override bool Check(Character[] all)
    {
        foreach (Character character in all)
        {
            if (assignment.ToLower() == "any")
            {
                myEvent.SetAssociatedCharacters(character);
                return true;
            }
            else if (character.CurrentAssignment == (Character.Assignment)System.Enum.Parse(typeof(Character.Assignment), assignment))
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
        assignment = parameters["assignment"];
    }
}
