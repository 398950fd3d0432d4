/*
 * Base for conditions that test a set of characters. Create reads optional "targets" indices.
 * Check either resolves them from the event's associated characters or passes all player
 * characters, in randomized order, to the subclass Check.
 */
using UnityEngine;

using System.Collections.Generic;

public abstract class CharacterCondition : Condition
{
    public int[] targetIndices;

    protected override bool Check()
    {
        if (targetIndices != null && targetIndices.Length > 0)
        {
            Debug.Log("Indeces not null");
            Character[] characters = new Character[targetIndices.Length];
            for (int i = 0; i < targetIndices.Length; i++)
            {
                // The indices point into characters that an earlier condition associated with the
                // event, so that condition must have run first.
                characters[i] = myEvent.AssociatedCharacters[targetIndices[i]];
            }

            return Check(characters);
        }
        else
        {
            return Check(AssetController.Instance.GetRandomizedAllPlayerCharacters());
        }
    }

    protected abstract bool Check(Character[] targets);

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        if (parameters.ContainsKey("targets"))
        {
            string[] arr = parameters["targets"].Split(',');
            targetIndices = new int[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                targetIndices[i] = int.Parse(arr[i].Trim());
            }
        }
    }
}
