using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

/// <summary>
/// Represents a location in a <see cref="SubContainer"/>.
/// </summary>
[Serializable]
public class SubContainerLocation {
  public enum DoorState { Free, Attached }

  public enum Action { Take, Place, Attach, Detach }

  private Vector3 _location;
  public GameObject[] doors;
  /// <summary>
  /// A location starts in the Free state.
  /// </summary>
  private DoorState _state;

  /// <summary>
  /// Change the state of doors connected to this containerLocation.
  /// </summary>
  public void HandleDoorTweens(Action action) {
    DoorState startState = _state;
    foreach (GameObject door in doors) {
      ContainerDoor doorScript = door.GetComponent<ContainerDoor>();
      if (doorScript == null) { continue; } //If the door has no door script, continue.

      // While attached, Place and Take do nothing to the doors.
      if ((action == Action.Place || action == Action.Take) && _state == DoorState.Free) { //Take is only included as a fallback.
        doorScript.OpenDoor();
        continue; //OpenDoor is not relevant to the below actions.
      }
      if (action == Action.Attach && startState == DoorState.Free) {
        doorScript.Attach();
        // The state is set inside the loop, but the check uses the state from before the loop,
        // so every door with a script is attached.
        _state = DoorState.Attached;
      }
      else if (action == Action.Detach) {
        doorScript.CloseDoor();
        _state = DoorState.Free;
      }
    }
  }

  /// <summary>
  /// The centre of the door objects; with no doors the division by zero gives NaN components.
  /// </summary>
  public Vector3 Position {
    get {
      List<GameObject> positions = new List<GameObject>();
      foreach (GameObject go in doors) {
        positions.Add(go);
      }
      return Average(positions.ToArray());
    }
  }

  /// <summary>
  /// Calculates the average position of the given game objects.
  /// </summary>
  public static Vector3 Average(params GameObject[] gos) {
    List<Vector3> points = new List<Vector3>();
    Array.ForEach(gos, delegate(GameObject obj) {
      points.Add(obj.transform.position);
    }
    );
    return Average(points.ToArray());
  }

  /// <summary>
  /// Calculates the average of the given points.
  /// </summary>
  public static Vector3 Average(params Vector3[] points) {
    Vector3 average = Vector3.zero;
    foreach (var point in points) {
      average += point;
    }
    // For example, points at (0,0,0) and (2,0,4) average to (1,0,2).
    average = average / points.Length;

    return average;
  }
}
