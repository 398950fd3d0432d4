/// <summary>
/// Two door access kinds, one for containers and one for personnel.
/// </summary>
public enum DoorAccessType
{
	Container,
	Personnel
}
