using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a storage container in a vehicle. 
/// Be sure to set a <see cref="MaxAmountOf">MaxAmount</see> for all the CarryableObject types that this container can hold.
/// Be sure to put 1-4 SubContainerLocations in the <see cref="location"/> array.
/// </summary>
[Serializable]
public class SubContainer {
  
  /// <summary>
  /// Types missing from this dictionary have no maximum set here.
  /// </summary>
  private Dictionary<Type, int> _maxAmountOf = new Dictionary<Type, int>();
  /// <summary>
  /// Represents the maximum amount of a given subclass of <see cref="CarryableObject"/> that can be stored in the container.
  /// </summary>
  public Dictionary<Type, int> MaxAmountOf {
    get {
      return _maxAmountOf;
    }
  }
  
  public CarryableObject[] objectsInsidePrefabs;
  private CarryableObject[] _objectsInside;
  /// <summary>
  /// Counts are filled in from outside; this class never updates them itself.
  /// </summary>
  private Dictionary<Type, int> _amountOf = new Dictionary<Type, int>();
  /// <summary>
  /// How many instances of this <seealso cref="Type"/> is currently in this container.
  /// The count is computed by <seealso cref="CarryableObjectContainer.SetObjectsInsideOfType"/>.
  /// </summary>
  public Dictionary<Type, int> AmountOf {
    get {
      return _amountOf;
    }
  }

  /// <summary>
  /// Gets the objects directly inside this SubContainer.
  /// </summary>
  public CarryableObject[] ObjectsInside {
    get {
      return _objectsInside;
    }
    set {
      _objectsInside = value;
    }
  }
  
  /// <summary>
  /// Used to keeps track of the doors to and from this SubContainer. Each item in the list will have 1-4 items, depending on how many doors there are. Be sure there are none null.
  /// </summary>
  [SerializeField]
  public SubContainerLocation[] location;

  /// <summary>
  /// Calculates the closest position in the container <see cref="location"/> by transform.position.
  /// </summary>
  /// <param name="source"><see cref="Transform"/> used to calculate distance to other elements.</param>
  public Vector3 GetClosestPosition(Transform source) {
    SubContainerLocation pos = GetClosestLocation(source);
    return pos.Position;
  }

  /// <summary>
  /// Calculates the closest location in the container <see cref="location"/> by transform position.
  /// </summary>
  /// <param name="source"><see cref="Transform"/> used to calculate distance to other elements.</param>
  public SubContainerLocation GetClosestLocation(Transform source) {
    // Returns null when location is empty.
    float shortestDistance = float.PositiveInfinity;
    SubContainerLocation shortestPoint = null;

    foreach(SubContainerLocation point in location) {
      float distance = Vector3.Distance(source.transform.position, point.Position);
      shortestDistance = distance < shortestDistance ? distance : shortestDistance;
      // The comparison uses the already updated shortest distance, so on equal distances the later
      // point wins.
      shortestPoint = distance <= shortestDistance ? point : shortestPoint;
    }

    return shortestPoint;
  }
}
