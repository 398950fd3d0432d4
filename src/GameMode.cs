/// <summary>
/// Three game modes: the menu, a campaign, or free play.
/// </summary>
public enum GameMode
{
	Menu,
	Campaign,
	FreePlay
}
