/*
 * Base for actions in an instruction tree. Its Run executes sub-instructions one after another,
 * and each finishes before the next starts because every one runs as a nested coroutine awaited
 * through Ticker.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class EventAction : Instruction
{
    protected EventAction()
    {
    }

    public override InstructionType type
    {
        get
        {
            return InstructionType.Action;
        }
    }

    public override IEnumerator Run()
    {
        if (this.subInstructions != null)
        {
            foreach (Instruction current in this.subInstructions)
            {
                yield return Ticker.Instance.StartCoroutine(current.Run());
            }
        }
        yield return null;
    }
}
