/*
 * Joins two rooms so heat and smoke flow between them and adds itself to each room's openings list
 * in Start. Each FixedUpdate while open, every room pushes heat and smoke to the other at rates
 * chosen by vertical direction, and a room with no partner vents toward ambient. Once per second
 * IntervalUpdate marks burning objects in the far room as heated by this opening when the near
 * room is hot enough. As a heater, GetHeatAt gives a temperature that falls off with distance from
 * the opening.
 */
using UnityEngine;

/// <summary>
/// Object that connects two rooms together via an opening for heat to escape through.
/// Rooms should be represented by empty game objects that contain the colliders, temperature and
/// room scripts.
/// </summary>
public class Opening : MonoBehaviour, IHeater
{
	public const float intervalUpdateInterval = 1f;
	
	/// <summary>
	/// Needs exactly two slots; a null slot makes the other room vent to the outside.
	/// </summary>
	public Room[] connectedRooms = new Room[2];
	/// <summary>
	/// Scales the transfer rates and how far the opening's heat reaches.
	/// </summary>
	public float size = 1f;
	public bool open = true;
	
	private void Start()
	{
		foreach(Room room in connectedRooms)
		{
			if(room)
			{
				room.openings.Add(this);
			}
		}
		
		InvokeRepeating("IntervalUpdate", intervalUpdateInterval, intervalUpdateInterval);
	}
	
	/// <summary>
	/// Returns null for a wrong array length or a room not in the pair; for a null partner it
	/// returns null, which selects the venting branch.
	/// </summary>
	public Room toRoomFrom(Room thisRoom)
	{
		if(connectedRooms.Length != 2)
		{
			Debug.LogError("A connection must have two room references");
			return null;
		}
		if(connectedRooms[0] == thisRoom)
		{
			return connectedRooms[1];
		}
		else if(connectedRooms[1] == thisRoom)
		{
			return connectedRooms[0];
		}
		
		Debug.LogWarning("toRoomFrom called with thisRoom that was not in the connection");
		return null;
	}
	
	private void FixedUpdate()
	{
		if(open)
		{
			// Both rooms push in turn, but the transfers clamp at zero, so only the warmer or
			// smokier side moves anything.
			foreach(Room room in connectedRooms)
			{
				if(room)
				{
					Room otherRoom = toRoomFrom(room);
					if(otherRoom)
					{
						Direction direction = room.GetDirectionTo(otherRoom);
						room.DoHeatTransfer(otherRoom, size * Environment.Singleton.heatTransferRateThroughOpening[(int)direction]);
						room.DoSmokeTransfer(otherRoom, size * Environment.Singleton.smokeTransferRateThroughOpening[(int)direction]);
					}
					else
					{
						// Loss is size times excess over ambient times rate times deltaTime,
						// clamped so the room never drops below ambient; excess 100, size 1, rate
						// 0.5, step 0.02 gives 1 degree.
						float tempDiff = Mathf.Max(0f, Mathf.Min(size * (room.temperature - Environment.Singleton.ambientTemperature) * Environment.Singleton.heatTransferRateThroughOpening[(int)Direction.InLevel] * Time.deltaTime, room.temperature - Environment.Singleton.ambientTemperature));
						room.temperature -= tempDiff;
						
						// Capped at the current amount so smoke never goes negative.
						float smokeDiff = Mathf.Min(size * (room.smokeAmount) * Environment.Singleton.smokeTransferRateThroughOpening[(int)Direction.InLevel] * Time.deltaTime, room.smokeAmount);
						room.smokeAmount -= smokeDiff;
					}
				}
			}
		}
	}
	
	private void IntervalUpdate()
	{
		if(open)
		{
			foreach(Room room in connectedRooms)
			{
				if(room)
				{
					Room otherRoom = toRoomFrom(room);
					if(otherRoom)
					{
						foreach(BurningObject burning in otherRoom.burningObjects)
						{
							if(burning)
							{
								// Try to use current temperature to determine if a burning object is affected by any heater,
								// Rather than what is in the environment script.
								float tempDiff = Mathf.Max(0f, (room.temperature-burning.temperature)*this.size - (burning.transform.position-this.transform.position).magnitude*Environment.Singleton.heatDissipationFactorThroughOpening);
								if(tempDiff > 0f)
								{
									burning.SetHeater(this);
								}
							}
						}
					}
				}
			}
		}
	}
	
	public float GetHeatAt(Vector3 pos, Room room)
	{
		float tempDiff = 0f;
		
		Room otherRoom = toRoomFrom(room);
		if(otherRoom)
		{
			// Reads the room across from the given one; excess 200, size 1, distance 10,
			// dissipation 5 gives ambient plus 150, floored at ambient.
			tempDiff = Mathf.Max(0f, (otherRoom.temperature - Environment.Singleton.ambientTemperature)*size - (pos-transform.position).magnitude*Environment.Singleton.heatDissipationFactorThroughOpening);
		}
		return Environment.Singleton.ambientTemperature + tempDiff;
		
	}
	
	public Vector3 GetHeatPosition()
	{
		return transform.position;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "opening icon.png", false);
	}
	
	void OnDrawGizmosSelected()
	{
		foreach(Room room in connectedRooms)
		{
			if(room)
			{
				Room otherRoom = toRoomFrom(room);
				if(otherRoom)
				{
					Gizmos.color = Color.green;
					Gizmos.DrawLine(room.transform.position, transform.position);
					Gizmos.DrawLine(transform.position, otherRoom.transform.position);
				}
			}
		}
	}
	
	/// <summary>
	/// Values serve as indexes into the Environment rate arrays, so their order must match those
	/// arrays.
	/// </summary>
	public enum Direction
	{
		Up,
		InLevel,
		Down,
		Nowhere
	}
}
