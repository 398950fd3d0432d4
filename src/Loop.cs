/*
 * Runs all sub-instructions in order GetCount() times. GetCount is evaluated again before each
 * pass, so the count can change while the loop runs.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public abstract class Loop : Instruction
{
    public override IEnumerator Run()
    {
        for (int i = 0; i < GetCount(); ++i)
        {
            foreach (Instruction instruction in subInstructions)
            {
                Debug.Log("Running " + instruction.name);
                yield return Ticker.Instance.StartCoroutine(instruction.Run());
            }
        }
    }

    protected abstract int GetCount();
}
