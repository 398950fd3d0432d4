/// <summary>
/// A door picked in the vehicle workshop, as the mod file stores it.
/// </summary>
public struct DoorInfo
{
	public string gameObjectName;

	public DoorAccessType doorAccessType;

	public ContainerDoor.AccessType type;

	public float openingTime;

	public iTween.EaseType easeType;

	public DoorInfo(DoorInfo other)
	{
		gameObjectName = other.gameObjectName;
		doorAccessType = other.doorAccessType;
		type = other.type;
		openingTime = other.openingTime;
		easeType = other.easeType;
	}
}
