using UnityEngine;

//Script to enable walking off a truck with more than one EnterExitPoint. Any number, as long as they are siblings.
//Atm. only used to fix trucks with a ladder that's its own EnterExitPoint.
public class ChildEnterExitPoint : MonoBehaviour {
  private EnterExitPoint _enterExitPoint;

  /// <summary>
  /// The parent lookup runs once, so an EnterExitPoint added to a parent later is never found.
  /// </summary>
  void Start() {
    _enterExitPoint = transform.GetComponentInParents<EnterExitPoint>();
  }

  /// <summary>
  /// Trigger entries are forwarded so that sibling points act as one EnterExitPoint for the truck.
  /// </summary>
  void OnTriggerEnter(Collider col){
    if(_enterExitPoint != null){
      _enterExitPoint.VehicleEnteredCollisionArea(col);
    } else {
      Debug.Log("This script requires that there is an EnterExitPoint script attached to one of its parents. Could not found the required script!");
    }
  }
}
