/// <summary>
/// A tire picked in the vehicle workshop, as the mod file stores it.
/// </summary>
public struct TireInfo
{
	public TireType type;

	public string gameObjectName;

	public TireInfo(TireType type, string gameObjectName)
	{
		this.type = type;
		this.gameObjectName = gameObjectName;
	}
}
