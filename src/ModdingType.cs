/// <summary>
/// Has a single member, Mod, which is also its default value.
/// </summary>
public enum ModdingType
{
	Mod
}
