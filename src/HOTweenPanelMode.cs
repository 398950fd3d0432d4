/// <summary>
/// Three panel states: default, choosing a target, or choosing a property.
/// </summary>
public enum HOTweenPanelMode
{
	Default,
	TargetSelection,
	PropertySelection
}
