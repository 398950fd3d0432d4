/// <summary>
/// Vertices and triangles of a generated navmesh.
/// </summary>
public struct VoxelMesh {
	/// <summary>
	/// Copies of this struct share the same verts and tris arrays.
	/// </summary>
	public Pathfinding.Int3[] verts;
	public int[] tris;
}
