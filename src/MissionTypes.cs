using System;

/// <summary>
/// The kinds of work a mission holds; a mission may be of several kinds at once.
/// </summary>
[Serializable]
public class MissionTypes
{
	public bool fireMission;
	public bool interiorFireMission;
	public bool medicalMission;
	public bool rescueMission;
}
