/// <summary>
/// Pressure point flag, with name, parent, position and rotation stored as strings.
/// </summary>
public struct PressureInfo
{
	public bool hasPressurePoint;

	public string goName;

	public string parent;

	public string position;

	public string rotation;
}
