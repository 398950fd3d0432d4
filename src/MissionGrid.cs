using UnityEngine;

/// <summary>
/// The grid of the mission's requirement rows (MissionGridItem) in the mission briefing.
/// </summary>
public class MissionGrid : MonoBehaviour
{
}
