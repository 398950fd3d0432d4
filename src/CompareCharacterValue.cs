/*
 * Tests a per-character integer stat against a fixed value with a chosen comparator, and
 * associates the first character that passes. Create reads the stat name, the value and an
 * optional comparator. Check reads each character's stat under the lowercased name.
 */
using UnityEngine;

using System.Collections.Generic;

public class CompareCharacterValue : CharacterCondition
{
    /// <summary>
    /// Comparator names are parsed from the "comparator" parameter text, so they must match these
    /// member names exactly.
    /// </summary>
    public enum ValueComparator
    {
        Less,
        LessOrEqual,
        Equal,
        EqualOrMore,
        More,
        Not
    }

    public string trait;
    public int value;
    public ValueComparator comparator;

    protected override bool Check(Character[] all)
    {
        foreach (Character character in all)
        {
            // With 0 passed as the fallback, a character that lacks the stat counts as 0; for
            // example, with Less and value 3 it passes.
            int input = character.GetAsInt(trait.ToLower(), 0);
            bool success = false;
            // The stat is on the left of each test, so More means stat > value.
            switch (comparator)
            {
                case ValueComparator.Less:
                    success = (input < value);
                    break;
                case ValueComparator.LessOrEqual:
                    success = (input <= value);
                    break;
                case ValueComparator.Equal:
                    success = (input == value);
                    break;
                case ValueComparator.EqualOrMore:
                    success = (input >= value);
                    break;
                case ValueComparator.More:
                    success = (input > value);
                    break;
                case ValueComparator.Not:
                    success = (input != value);
                    break;
            }

            if (success)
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

        trait = parameters["variable"];
        value = int.Parse(parameters["value"]);
        // Without "comparator", the test is Equal.
        if (parameters.ContainsKey("comparator"))
        {
            comparator = (ValueComparator)System.Enum.Parse(typeof(ValueComparator), parameters["comparator"]);
        }
        else
        {
            comparator = ValueComparator.Equal;
        }
    }
}
