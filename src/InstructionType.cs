/// <summary>
/// Kinds of instruction step: a condition, an action, or a loop.
/// </summary>
public enum InstructionType
{
	Condition,
	Action,
	Loop
}
