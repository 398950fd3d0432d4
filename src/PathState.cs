/** States that a path can have */
public enum PathState {
	/** The path has been created but not yet calculated at all */
	Created,
	
	/** The path is in the queue to be calculated */
	PathQueue,
	
	/** The path is being calculated right now */
	Processing,
	
	/** The path has been calculated and is in the queue to be returned via the callback (if any) */
	ReturnQueue,
	
	/** The path has been calculated and returned */
	Returned,
}
