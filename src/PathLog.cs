/** Logging mode for the A* Pathfinding System.
  * The path system can log warnings and errors, this enum defines how much the A* system should send to the debug log
  */
public enum PathLog {
	/** No logging (except serious errors) */
	None,
	
	/** Normal logging.
	  * Logs Path.Error */
	Normal,
	
	/** Heavy logging, use for debugging.
	  * Logs Path.Error and Path.Warning */
	Heavy,
	
	/** Logs in game instead of to runtime's log */
	InGame,
	
	/** Logs only when it encounters an error or a warning */
	OnlyErrors
}
