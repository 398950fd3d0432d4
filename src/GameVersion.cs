/// <summary>
/// Explicit values keep each version's number fixed even if members are reordered.
/// </summary>
public enum GameVersion
{	
	UK		= 0,
	DE		= 1,
	FR		= 2,
	Generic = 3,
	Demo	= 4
}
