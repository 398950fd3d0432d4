/*
 * Base for event actions that act on characters. Create reads optional target indices. Run
 * resolves them against the owning event's associated characters, which an earlier condition set,
 * or falls back to all player characters, and then passes the array to the subclass Run. Parse
 * puts character first names into localized text.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public abstract class CharacterAction : EventAction
{
    public int[] targetIndices;

    protected abstract IEnumerator Run(Character[] characters);

    /// <summary>
    /// Reads "target" as comma-separated indices, so "0, 2" gives [0, 2]. Without the key,
    /// targetIndices stays null and Run uses all player characters.
    /// </summary>
    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        if (parameters.ContainsKey("target"))
        {
            string[] arr = parameters["target"].Split(',');
            targetIndices = new int[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                targetIndices[i] = int.Parse(arr[i].Trim());
            }
        }
    }

    public override IEnumerator Run()
    {
        if (targetIndices != null)
        {
            Character[] characters = new Character[targetIndices.Length];
            for (int i = 0; i < targetIndices.Length; i++)
            {
                characters[i] = myEvent.AssociatedCharacters[targetIndices[i]];
                Debug.Log(characters[i].FirstName);
            }

            yield return Ticker.Instance.StartCoroutine(Run(characters));
        }
        else
        {
            yield return Ticker.Instance.StartCoroutine(Run(AssetController.Instance.GetAllPlayerCharacters()));
        }

        // Subclasses that return false from alwaysRunSubActions skip the inherited Run and yield
        // null instead.
        yield return alwaysRunSubActions ? Ticker.Instance.StartCoroutine(base.Run()) : null;
    }

    protected virtual bool alwaysRunSubActions
    {
        get { return true; }
    }

    protected string Parse(string input, Character[] all)
    {
        while (input.Contains("$Char:"))
        {
            int beginIndex = input.IndexOf("$Char:");
            // Only the one character after the six-letter "$Char:" marker is read, so "Hi $Char:1"
            // with all[1] named Ann becomes "Hi Ann". Replace swaps every copy of that marker at
            // once.
            string indexStr = input.Substring(beginIndex + 6, 1);
            Debug.Log(indexStr);
            int index = int.Parse(indexStr);
            string Name = all[index].FirstName;
            input = input.Replace("$Char:" + indexStr, Name);
        }

        return input;
    }
}
