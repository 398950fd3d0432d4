/*
 * Puts a fireman into a fire truck once he reaches it, working only as the task queued behind a
 * MoveTo; Begin and End do nothing.
 */
using System;
using UnityEngine;

public class GetInVehicle : UnitTask {
	FireTruck _target;

	public GetInVehicle(Fireman fireman, FireTruck target) : base(fireman) {
		_target = target;
		_canHaveMultipleTargetters = true;
	}
	
	public override void Begin() {
	}
	
	public override void Update() {
		// The distance is measured to the truck's own position, not the MoveTo target. Once in
		// range, both task slots are cleared, whether the fireman got in or the full-vehicles
		// error was shown.
		if(_fireman.CurrentTask.GetType() == typeof(MoveTo) && _fireman.NextTask == this) {
			float distance = UnitTask.xyDist(_target.transform.position, _fireman.transform.position);
			if(distance <= _fireman.getInDistance) {
				if (_target.RoomForFireman()) {
					// The fireman is deselected and set to be ignored by the selection system
					// before entering.
					SelectionSystem.Instance.DeselectSpecificUnit(_fireman);
					SelectionSystem.Instance.IgnoreSpecificUnit(_fireman);
					
					_target.EnterFireman(_fireman);
				}
				else {
					ActionLog.Instance.ShowAction(Language.Get("ACTIONMESSAGE_MM_VEHICLES_FULL_01", "ActionLog"), ActionLog.Type.Error);
				}
				
				_fireman.CurrentTask = null;
				_fireman.NextTask = null;
			}
		}
	}
	
	public override void End() {
	}
}
