/*
 * Compares a global value, read as text from AssetController and parsed as a float, against a
 * configured float. It uses the comparators defined in CompareCharacterValue and associates no
 * characters.
 */
using UnityEngine;

using System.Collections.Generic;

public class CompareGlobalValue : Condition
{
    public string variable;
    public float value;
    public CompareCharacterValue.ValueComparator comparator;

    protected override bool Check()
    {
        string input = AssetController.Instance.GetGlobalValue(variable);
        // An unset or empty global makes the condition fail whatever the comparator is, even Not.
        if (string.IsNullOrEmpty(input))
            return false;

        // float.Parse uses the current culture and throws on non-numeric text.
        float castedInput = float.Parse(input);

        bool success = false;
        switch (comparator)
        {
            case CompareCharacterValue.ValueComparator.Less:
                success = (castedInput < value);
                break;
            case CompareCharacterValue.ValueComparator.LessOrEqual:
                success = (castedInput <= value);
                break;
            case CompareCharacterValue.ValueComparator.Equal:
                success = (castedInput == value);
                break;
            case CompareCharacterValue.ValueComparator.EqualOrMore:
                success = (castedInput >= value);
                break;
            case CompareCharacterValue.ValueComparator.More:
                success = (castedInput > value);
                break;
            case CompareCharacterValue.ValueComparator.Not:
                success = (castedInput != value);
                break;
        }

        return success;
    }

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        variable = parameters["variable"];
        // value is a float here, unlike the int in CompareCharacterValue, so "2.5" is accepted.
        value = float.Parse(parameters["value"]);
        if (parameters.ContainsKey("comparator"))
        {
            comparator = (CompareCharacterValue.ValueComparator)System.Enum.Parse(typeof(CompareCharacterValue.ValueComparator), parameters["comparator"]);
        }
        else
        {
            // Defaults to Equal, as in CompareCharacterValue.
            comparator = CompareCharacterValue.ValueComparator.Equal;
        }
    }

}
