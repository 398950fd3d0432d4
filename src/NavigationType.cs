// The project's own NavigationType (its file is not in the repository), written from its callers
// Unit, DispatchedCreator and the UnityNavMesh agents: the singleton that hands out the navigation
// system and the movement agent type of the NavigationSystemType the game is set to use.
using System;
using UnityEngine;

public class NavigationType
{
	private static NavigationType _instance;

	public static NavigationType Instance
	{
		get
		{
			if (_instance == null)
				_instance = new NavigationType();
			return _instance;
		}
	}

	public NavigationSystemType SystemType = NavigationSystemType.UnityNavmesh;

	public INavigationSystem NavigationSystem
	{
		get
		{
			if (SystemType == NavigationSystemType.AstarRVO)
				return AstarGridSystem.Instance;
			return UnityNavMeshSystem.Instance;
		}
	}

	/// <summary>
	/// The IMovementAgent component a unit adds to move with the chosen system.
	/// </summary>
	public Type GetNavigationAgentType()
	{
		if (SystemType == NavigationSystemType.AstarRVO)
			return typeof(AstarRVOAgent);
		return typeof(UnityNavMeshAgent);
	}
}
