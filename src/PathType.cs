/** Type of movement a path is for */
public enum PathType {
	/// <summary>
	/// Chooses the network a path is built on.
	/// </summary>
	Pedestrian,
	Traffic,
	Train,
	Custom
}
