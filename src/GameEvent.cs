using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Asset describing one event: its instruction list, tier, property string and id, plus runtime
/// state. Run starts a coroutine on Ticker that sets HasRun and then awaits each instruction in
/// order. Conditions among those instructions may clear HasRun and may replace the associated
/// characters that later instructions read.
/// </summary>
public class GameEvent : ScriptableObject
{
    public Instruction[] instructions;

    public int tier;
    private Character[] _associatedCharacters;
    public string properties;
    private bool _hasRun;
    public int id;

    public void SetIdToRandom(out int id)
    {
        // Unity's integer Random.Range excludes the upper bound, giving 1 to 50. The result is
        // written to the caller's variable, not to the id field.
        id = Random.Range(1, 51);
    }

    public bool HasRun
    {
        get { return _hasRun; }
        set { _hasRun = value; }
    }

    public bool HasProperty(string property)
    {
        // Compares against the whole properties string, not against a list of entries.
        return properties == (property);
    }

    public void SetAssociatedCharacters(params Character[] characters)
    {
        _associatedCharacters = characters;
    }

    public Character[] AssociatedCharacters
    {
        get { return _associatedCharacters; }
    }

    public void Run()
    {
        Ticker.Instance.StartCoroutine(RunActions());
    }

    IEnumerator RunActions()
    {
        _hasRun = true;
        foreach (Instruction instruction in instructions)
        {
            yield return Ticker.Instance.StartCoroutine(instruction.Run());
        }
    }
}
