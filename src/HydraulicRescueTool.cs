/*
 * A carryable hydraulic rescue tool that adds UseHydraulicRescueTool to the carried commands. On
 * pickup it lays its child NavigatingHose from the pressure attach point of the FireTruck at its
 * storage's root, and records the hose on that truck and on the fireman.
 */
using UnityEngine;
using System.Collections.Generic;

public class HydraulicRescueTool : CarryableObject {

	public override Unit.Command[] GetAvailableCommandsWhenCarried() {
		List<Unit.Command> commands = new List<Unit.Command>();
		commands.AddRange(base.GetAvailableCommandsWhenCarried());
		commands.Add(new Unit.Command(Unit.CommandType.UseHydraulicRescueTool, null));
		return commands.ToArray();
	}

	public override void PickedUpBy(Fireman fireman) {

		base.PickedUpBy(fireman);
		
		NavigatingHose hydraulicHose = gameObject.GetComponentInChildren<NavigatingHose>();
		
		// Requires the storage's root object to hold a FireTruck component with a
		// pressureAttachPoint.
		FireTruck truck = lastStorage.transform.root.GetComponent<FireTruck>();
		hydraulicHose.StartLaying(truck.pressureAttachPoint.transform.position, truck.pressureAttachPoint.transform.forward);

		truck.AttachedHydraulicHose = hydraulicHose;
		fireman.currentHose = hydraulicHose;
	}

	public override void Place(CarryableObjectContainer storage) {
		base.Place(storage);
	}
}
