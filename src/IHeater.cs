/*
 * Heat sources give the heat at a point in a room, and their position.
 */
using UnityEngine;

public interface IHeater
{
	float GetHeatAt(Vector3 pos, Room room);
	Vector3 GetHeatPosition();
}
