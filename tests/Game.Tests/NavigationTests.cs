using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class NavigationTests : EngineTest, System.IDisposable
{
	// The navigation type outlives the engine reset: the other tests get the game's default back.
	void System.IDisposable.Dispose()
	{
		NavigationType.Instance.SystemType = NavigationSystemType.UnityNavmesh;
		Dispose();
	}

	// A unit as a mission scene holds one: made from a prefab so Awake sees its movement values,
	// with the selection system that hands out its tasks.
	private static Unit MakeUnit(Vector3 position)
	{
		GameManager.Instance.GetMissionContainer().currentMissionNumber = 0;
		new GameObject("SelectionSystem").AddComponent<SelectionSystem>();
		GameObject prefab = PlayerLoop.CreatePrefab("Test/Unit", "Unit");
		SpecialUnit template = prefab.AddComponent<SpecialUnit>();
		template.maxSpeed = 5f;
		template.acceleration = 20f;
		template.angularSpeed = 360f;
		template.stoppingDistance = 0.25f;
		template.radius = 0.4f;
		template.height = 2f;
		Unit unit = ((GameObject)Object.Instantiate(prefab, position, Quaternion.identity)).GetComponent<SpecialUnit>();
		typeof(Unit).GetField("selectionIndicator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(unit, new GameObject("Indicator"));
		return unit;
	}

	// Tells the unit to move as the command system does, once the scene has started, and gives
	// where it stood in each frame.
	private static List<Vector3> Move(Unit unit, Vector3 target, int frames)
	{
		Frames(1);
		unit.CurrentTask = new MoveTo(unit, target, null);
		List<Vector3> track = new List<Vector3>();
		for (int i = 0; i < frames; i++)
		{
			PlayerLoop.Step(0.02f);
			track.Add(unit.transform.position);
		}
		return track;
	}

	// Blocks the cells x = 0.5, z = -4.5 .. wallTop - 0.5 of the 10 x 10 A* grid as the game does:
	// WalkableSetter colliders that GridManager reads when it starts.
	private static void MakeAstarScene(int wallTop)
	{
		NavigationType.Instance.SystemType = NavigationSystemType.AstarRVO;
		GameObject astar = new GameObject("Astar");
		astar.AddComponent<AstarPath>();
		astar.AddComponent<GridManager>();
		for (int z = -5; z < wallTop; z++)
		{
			GameObject block = new GameObject("Wall");
			block.transform.position = new Vector3(0.5f, 0f, z + 0.5f);
			block.AddComponent<BoxCollider>();
			block.AddComponent<WalkableSetter>().isWalkable = false;
		}
	}

	[Fact]
	public void AstarUnitWalksAroundBlockedCells()
	{
		MakeAstarScene(3);
		Vector3 start = new Vector3(-3.5f, 0f, -3.5f);
		Vector3 target = new Vector3(3.5f, 0f, -3.5f);
		Unit unit = MakeUnit(start);

		List<Vector3> track = Move(unit, target, 600);
		Vector3[] path = NavigationType.Instance.NavigationSystem.CalculatePath(start, target, -1);

		Assert.IsType<AstarRVOAgent>(unit.GetMovementAgent());
		Assert.True(Vector3.Distance(unit.transform.position, target) < 1.1f, unit.transform.position.ToString());
		Assert.True(track.Max(p => p.z) > 2f, "did not go around the wall");
		Assert.Contains(path, p => p.x > 0f && p.x < 1f);
		Assert.All(path.Where(p => p.x > 0f && p.x < 1f), p => Assert.True(p.z > 3f, "path through the wall at " + p));
	}

	[Fact]
	public void NavMeshUnitWalksStraightToItsTarget()
	{
		NavigationType.Instance.SystemType = NavigationSystemType.UnityNavmesh;
		Vector3 start = new Vector3(0f, 0f, 0f);
		Vector3 target = new Vector3(6f, 0f, 4f);
		Unit unit = MakeUnit(start);

		List<Vector3> track = Move(unit, target, 300);
		Vector3 line = (target - start).normalized;
		float offLine = track.Max(p => Vector3.Cross(p - start, line).magnitude);

		Assert.IsType<UnityNavMeshAgent>(unit.GetMovementAgent());
		Assert.True(Vector3.Distance(unit.transform.position, target) <= 0.3f, unit.transform.position.ToString());
		Assert.True(offLine < 0.001f, "left the straight line by " + offLine);
	}

	[Fact]
	public void AstarUnitStaysWhenNoPathReachesTheTarget()
	{
		MakeAstarScene(5);
		Vector3 start = new Vector3(-3.5f, 0f, -3.5f);
		Unit unit = MakeUnit(start);

		Move(unit, new Vector3(3.5f, 0f, -3.5f), 100);

		Assert.Null(NavigationType.Instance.NavigationSystem.CalculatePath(start, new Vector3(3.5f, 0f, -3.5f), -1));
		Assert.Equal(start, unit.transform.position);
	}

	[Fact]
	public void AstarGroundPositionOfABlockedPointIsTheNearestFreeCell()
	{
		MakeAstarScene(5);
		Unit unit = MakeUnit(new Vector3(-3.5f, 0f, -3.5f));
		Frames(1);

		Assert.Equal(new Vector3(-0.5f, 0f, 2.5f), unit.GetPositionOnGround(new Vector3(0.4f, 0f, 2.5f)));
	}

	[Fact]
	public void NavMeshUnitStoppedOnTheWayMovesAgainWhenToldTo()
	{
		NavigationType.Instance.SystemType = NavigationSystemType.UnityNavmesh;
		Unit unit = MakeUnit(Vector3.zero);
		Move(unit, new Vector3(0f, 0f, 20f), 20);
		unit.GetMovementAgent().Stop();
		Vector3 stoppedAt = unit.transform.position;
		Frames(10);
		Assert.Equal(stoppedAt, unit.transform.position);

		Move(unit, new Vector3(0f, 0f, -3f), 200);

		Assert.True(Vector3.Distance(unit.transform.position, new Vector3(0f, 0f, -3f)) <= 0.3f, unit.transform.position.ToString());
	}

	// A nav mesh agent (a truck's among them) plans with the system the game is set to: here A*,
	// which finds no way past the wall.
	[Theory]
	[InlineData(typeof(UnityNavMeshAgent))]
	[InlineData(typeof(UnityNavMeshAgent2))]
	public void NavMeshAgentWithNoPathToItsTargetSaysSoOnceAndStops(System.Type type)
	{
		MakeAstarScene(5);
		GameObject sounds = new GameObject("_SoundManager");
		sounds.SetActive(false);
		SoundManager.NamedSound error = new SoundManager.NamedSound();
		error.name = "actionlogError";
		error.clipGo = new GameObject("Error");
		error.clipGo.AddComponent<AudioSource>();
		sounds.AddComponent<SoundManager>().uiSounds = new SoundManager.NamedSound[] { error };
		sounds.SetActive(true);
		ActionLog log = new GameObject("ActionLog").AddComponent<ActionLog>();
		log.logPanel = new GameObject("Panel").AddComponent<UIPanel>();
		log.labelPrefab = PlayerLoop.CreatePrefab("Tests/Label", "Label").AddComponent<UILabel>();
		GameObject truck = new GameObject("Truck");
		truck.transform.position = new Vector3(-3.5f, 0f, -3.5f);
		IMovementAgent agent = (IMovementAgent)truck.AddComponent(type);
		agent.Init();
		int changes = 0;
		agent.DestinationChanged += delegate { changes++; };
		Frames(1);

		agent.Destination = new Vector3(3.5f, 0f, -3.5f);
		Frames(50);

		Assert.True(changes <= 2, changes + " destination changes");
		Assert.Single(log.logPanel.GetComponentsInChildren<UILabel>());
	}

	// A truck's agent drives the body itself, at most Speed / 45.7 units a physics step.
	[Fact]
	public void TruckOnALongStraightRoadKeepsToItsTopSpeed()
	{
		GameObject truck = new GameObject("Truck");
		UnityNavMeshAgent2 agent = truck.AddComponent<UnityNavMeshAgent2>();
		agent.Speed = 16f;
		agent.Init();
		Frames(1);
		agent.Destination = new Vector3(0f, 0f, 400f);
		Frames(600);

		float z = truck.transform.position.z;
		Frames(1);

		Assert.True(truck.transform.position.z - z <= 1.1f * 16f / 45.7f, "drove " + (truck.transform.position.z - z) + " in a step");
	}

	// A 20 x 20 grid of 1-unit cells in one layer over a 30 x 30 floor, built in the first frame.
	private static Grid GridOverGround()
	{
		GameObject ground = new GameObject("Ground");
		ground.AddComponent<BoxCollider>();
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.transform.localScale = new Vector3(30f, 1f, 30f);
		GameObject gridMap = new GameObject("GridMap");
		gridMap.transform.position = new Vector3(0f, 5f, 0f);
		Grid grid = gridMap.AddComponent<Grid>();
		grid.GridSize = 20;
		grid.Layers = 1;
		grid.CreatGridAtStart = true;
		return grid;
	}

	// No NavigationSystemType hands out the DynNav agent: the game finds it as its IMovementAgent.
	// The grid is built before the agent comes, as a scene holds it; the wall stands on the grid's
	// not-walkable layer.
	[Fact]
	public void DynNavAgentWalksAroundBlockedCells()
	{
		GameObject wall = new GameObject("Wall");
		wall.AddComponent<BoxCollider>();
		wall.transform.position = new Vector3(0f, 1f, -2.5f);
		wall.transform.localScale = new Vector3(1f, 2f, 14f);
		Grid grid = GridOverGround();
		wall.layer = grid.NotWalkableCollisionLayer;
		PlayerLoop.CreatePrefab("ActionMode/GridMapTarget", "GridMapTarget").AddComponent<GridPositionFixed>();
		Frames(1);

		GameObject unit = new GameObject("Unit");
		unit.transform.position = new Vector3(-5f, 0.5f, -3f);
		unit.AddComponent<GridMovementAgent>();
		IMovementAgent agent = unit.GetComponent(typeof(IMovementAgent)) as IMovementAgent;
		agent.StoppingDistance = 0.5f;
		Vector3 target = new Vector3(5f, 0.3f, -3f);
		agent.Destination = target;
		List<Vector3> track = new List<Vector3>();
		for (int i = 0; i < 300; i++)
		{
			PlayerLoop.Step(0.02f);
			track.Add(unit.transform.position);
		}

		Assert.True(Vector3.Distance(unit.transform.position, target) < 1f, unit.transform.position.ToString());
		Assert.Contains(track, p => Mathf.Abs(p.x) < 0.5f);
		Assert.All(track.Where(p => Mathf.Abs(p.x) < 0.5f), p => Assert.True(p.z > 4.5f, "through the wall at " + p));
	}

	// The grid's first row (its +z edge) has no row above it to look at for a free cell.
	[Fact]
	public void GridPositionOnABlockedCellOfTheFirstRowFindsItsWaypointOnceMovedOff()
	{
		Grid grid = GridOverGround();
		GameObject wall = new GameObject("Wall");
		wall.AddComponent<BoxCollider>();
		wall.layer = grid.NotWalkableCollisionLayer;
		wall.transform.position = new Vector3(0f, 1f, 8.5f);
		wall.transform.localScale = new Vector3(8f, 2f, 5f);
		Frames(1);

		GridPositionFixed position = new GameObject("Target").AddComponent<GridPositionFixed>();
		position.Grid = grid.transform;
		position.transform.position = new Vector3(0.2f, 0.5f, 9.8f);
		Frames(2);
		position.transform.position = new Vector3(-7f, 0.5f, 0f);
		Frames(2);

		Assert.True(Mathf.Abs(position.CurrentWaypointVec.x + 7f) <= 1.5f && Mathf.Abs(position.CurrentWaypointVec.z) <= 1.5f, position.CurrentWaypointVec.ToString());
	}

	// Flat fixed obstacles, one on the grid's first cell and one in its middle, get no waypoint;
	// the waypoint beside the middle one has a neighbour less, so it is marked as blocked.
	[Fact]
	public void GridBuiltOverFixedObstaclesMarksTheWaypointBesideOneAsBlocked()
	{
		foreach (Vector3 at in new Vector3[] { new Vector3(-10f, 0.05f, 10f), new Vector3(0f, 0.05f, 0f) })
		{
			GameObject mat = new GameObject("Mat");
			mat.AddComponent<BoxCollider>();
			mat.AddComponent<DynamicObstacleFixed>();
			mat.transform.position = at;
			mat.transform.localScale = new Vector3(1f, 0.1f, 1f);
		}
		Grid grid = GridOverGround();
		Frames(1);

		int beside = System.Array.FindIndex(grid.WaypointVAR, p => Mathf.Abs(p.x + 1f) < 0.1f && Mathf.Abs(p.z) < 0.1f);
		Assert.True(grid.IsObstacle[beside]);
		Assert.DoesNotContain(grid.WaypointVAR, p => Mathf.Abs(p.x) < 0.1f && Mathf.Abs(p.z) < 0.1f);
	}
}
