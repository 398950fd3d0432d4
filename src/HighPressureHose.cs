/*
 * A carryable high-pressure hose whose Extinguisher is fed by a WaterSupply found under the root
 * of the storage it starts in. When picked up, its child NavigatingHose starts laying from the
 * attach point of a supply among the storage's parents. The hose is registered on a FireTruck at
 * the storage root, if there is one, and becomes the fireman's current hose.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighPressureHose : CarryableObject {

	private Extinguisher _extinguisher;
	/// <summary>
	/// Set at the end of Start. Until then CanExtinguish returns false, because _extinguisher is
	/// not cached yet.
	/// </summary>
	private bool _isInitializationDone = false;

	void Start() {
		_extinguisher = GetComponentInChildren<Extinguisher>();
		WaterSupply supply = lastStorage.transform.root.GetComponentInChildren<WaterSupply>();
		if(supply) {
			_extinguisher.ConnectedSupply = supply;
		}
		_isInitializationDone = true;
	}

	public override Unit.Command[] GetAvailableCommandsWhenCarried() {
		List<Unit.Command> commands = new List<Unit.Command>();
		commands.AddRange(base.GetAvailableCommandsWhenCarried());
		
		if(CanExtinguish()) {
			commands.Add(new Unit.Command(Unit.CommandType.Extinguish, null));
		}

		return commands.ToArray();
	}

	public override void PickedUpBy(Fireman fireman) {

		base.PickedUpBy(fireman);

		NavigatingHose hydraulicHose = gameObject.GetComponentInChildren<NavigatingHose>();

		// Searches the storage's parents, while Start searches beneath the storage's root. A
		// missing supply is logged here.
		WaterSupply supply = lastStorage.transform.GetComponentInParents<WaterSupply>();

		if(supply == null) {
			Debug.LogError("No WaterSupply found from any of "+ lastStorage +"'s parents.");
		}

		hydraulicHose.StartLaying(supply.attachPoint.transform.position, supply.attachPoint.transform.forward);
		FireTruck truck = lastStorage.transform.root.GetComponent<FireTruck>();
		if(truck) {
			truck.AttachedHydraulicHose = hydraulicHose;
		}
		
		fireman.currentHose = hydraulicHose;
	}

	private bool CanExtinguish() {
		return _isInitializationDone && (_extinguisher.includedExtinguishant > 0 || (_extinguisher.ConnectedSupply && _extinguisher.ConnectedSupply.waterAmount > 0));
	}

	public override void Place(CarryableObjectContainer storage) {
		base.Place(storage);
	}
}
