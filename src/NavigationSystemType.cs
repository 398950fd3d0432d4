/// <summary>
/// Picks the navigation back end, with numeric values pinned at zero and one.
/// </summary>
public enum NavigationSystemType
{
	UnityNavmesh			= 0,
	AstarRVO				= 1,
}
