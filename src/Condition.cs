/*
 * Base for conditions. Run calls Check. On a pass it awaits each sub-instruction in order. On a
 * failure it clears the event's HasRun flag and awaits each linked instruction instead, so linked
 * instructions act as an else branch.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public abstract class Condition : Instruction
{
    public override InstructionType type
    {
        get { return InstructionType.Condition; }
    }

    public override IEnumerator Run()
    {
        if (Check())
        {
            if (subInstructions != null && subInstructions.Length > 0)
            {
                foreach (Instruction instruction in subInstructions)
                {
                    yield return Ticker.Instance.StartCoroutine(instruction.Run());
                }
            }
        }
        else
        {
            // Undoes the true that RunActions set before running, so the event is marked as not
            // run.
            myEvent.HasRun = false;
            if (linkedInstructions != null && linkedInstructions.Length > 0)
            {
                Debug.Log("Running linked instructions...");
                foreach (Instruction instruction in linkedInstructions)
                {
                    yield return Ticker.Instance.StartCoroutine(instruction.Run());
                }
            }
        }
    }

    protected abstract bool Check();
}
