/// <summary>
/// A contour of a navmesh is a polygon of a navmesh region.
/// </summary>
public struct VoxelContour {
	/// <summary>
	/// Copying this struct copies array references, so copies share verts and rverts.
	/// </summary>
	public int nverts;
	public int[] verts;
	public int[] rverts;
	public int reg;
	public int area;
}
