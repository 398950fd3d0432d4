/// <summary>
/// Groups three integer index fields, vi, vu and vn, for one face entry.
/// </summary>
public struct FaceIndices
{
	public int vi;

	public int vu; 

	public int vn;
}
