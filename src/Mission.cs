using System;

/// <summary>
/// What every kind of mission shares: its kind, the data a mission of that kind is generated from,
/// and the event raised when a mission's data has been created.
/// </summary>
public class Mission
{
	public enum MissionType
	{
		Accident
	}

	[Serializable]
	public class TypeData
	{
		public MissionType type;
		public string gameobjectName;
		public string mapName;
	}

	/// <summary>
	/// Raised each time a mission is run, once its objects are in place.
	/// </summary>
	public static event Action<AccidentData> MissionCreated;

	public static void RaiseMissionCreated(AccidentData data)
	{
		if (MissionCreated != null)
		{
			MissionCreated(data);
		}
	}
}
