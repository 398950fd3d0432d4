/** Loop type for moving along a path */
public enum PathLoopType {
	/** Move along the path once */
	Once,
	
	/** Restart from the start when reaching the end of the path */
	Loop,
	
	/** Move alternatively forward and backward along the path */
	PingPong,
	
	/// <summary>
	/// Continuous has no further behaviour shown here.
	/// </summary>
	Continuous
}
