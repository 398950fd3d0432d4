/// <summary>
/// Chooses whether values are read in local or global coordinates.
/// </summary>
public enum CoordinateSpace
{
	Local,
	Global
}
