/// <summary>
/// Injury severity, with values rising from uninjured up to dead.
/// </summary>
public enum Injury
{
	Uninjured,
	Minor,
	Moderate,
	Serious,
	Dead
}
