/*
 * Base for event steps. Create configures a step from parsed parameters and text, Run executes it
 * as a coroutine, and myEvent links it to its owning event.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public abstract class Instruction : ScriptableObject
{
    public abstract InstructionType type { get; }

    public Instruction[] subInstructions;
    public Instruction[] linkedInstructions;

    public GameEvent myEvent;

    public abstract void Create(Dictionary<string, string> parameters, string contents);
    public abstract IEnumerator Run();
}
