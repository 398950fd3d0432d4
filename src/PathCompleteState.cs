/** State of a path */
public enum PathCompleteState {
	/** The path has not yet been calculated or it is still being calculated */
	NotCalculated = 0,
	
	/** The path could not be completed */
	Error = 1,
	
	/** The path completed successfully */
	Complete = 2,
	
	/** part of the path was calculated */
	Partial = 3
}
