/*
 * An empty subclass of ManagementModeMenu that adds no members.
 */
using UnityEngine;

public class UnitManagement : ManagementModeMenu {
	
	
	
}
