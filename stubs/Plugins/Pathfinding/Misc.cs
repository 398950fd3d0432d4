// Replacement for the A* Pathfinding Project's BBTree and AstarSerializer. The game's scripts only
// name them in interfaces (INavmesh, ISerializableObject, ISerializableGraphEditor) that no class
// of the game implements: there are no navmesh graphs here, and graph settings are set by the host
// instead of being saved, so they hold nothing.
namespace Pathfinding
{
	public class BBTree
	{
	}

	public class AstarSerializer
	{
	}
}
