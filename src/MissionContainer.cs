// Own class written from its callers: the campaign's missions in the order they are played, one
// AccidentData each, read from Resources/Xml/missions. Each <mission> gives the mission object's name
// (id), the map scene it is played on (map), the mission kinds (types: fire, interiorfire, medical,
// rescue, comma separated) and an optional time limit in seconds (timelimit). The texts of a mission
// (name, description, address, reward, outcome, mission type) are in the "Missions" sheet under the
// upper-cased id.
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class MissionContainer
{
	/// <summary>
	/// Index of the mission the campaign is on; the player's data keeps it between games.
	/// </summary>
	public int currentMissionNumber;

	private List<AccidentData> _missions = new List<AccidentData>();

	public MissionContainer()
	{
		ReadMissions();
	}

	private void ReadMissions()
	{
		TextAsset missionsXml = Resources.Load("Xml/missions") as TextAsset;
		if (missionsXml == null)
		{
			Debug.LogError("Cannot find the campaign's missions (Xml/missions).");
			return;
		}

		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(missionsXml.text);
		foreach (XmlNode node in xmlDocument.GetElementsByTagName("mission"))
		{
			AccidentData data = new AccidentData();
			data.gameobjectName = node.Attributes["id"].Value;
			data.mapName = node.Attributes["map"].Value;
			if (node.Attributes["timelimit"] != null)
			{
				data.timeLimit = int.Parse(node.Attributes["timelimit"].Value);
			}
			if (node.Attributes["types"] != null)
			{
				foreach (string type in node.Attributes["types"].Value.Split(','))
				{
					switch (type.Trim().ToLower())
					{
						case "fire":
							data.missionTypes.fireMission = true;
							break;
						case "interiorfire":
							data.missionTypes.interiorFireMission = true;
							break;
						case "medical":
							data.missionTypes.medicalMission = true;
							break;
						case "rescue":
							data.missionTypes.rescueMission = true;
							break;
					}
				}
			}
			_missions.Add(data);
		}
	}

	public int GetMissionInstanceCount()
	{
		return _missions.Count;
	}

	/// <summary>
	/// The same AccidentData for a mission on every call, so the accident, the objectives and the
	/// end checks share it while it is played. Null for an index outside the campaign.
	/// </summary>
	public AccidentData GetMissionInstanceData(int index)
	{
		if (index < 0 || index >= _missions.Count)
		{
			return null;
		}
		return _missions[index];
	}

	public AccidentData GetCurrentMissionInstanceData()
	{
		return GetMissionInstanceData(currentMissionNumber);
	}
}
