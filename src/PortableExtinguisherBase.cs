/*
 * Shared behaviour for handheld extinguishers. Each frame, one without its own WaterSupply
 * component shows, updates or hides a water meter according to whether it is in use. Once its
 * extinguishant falls to the threshold, it is destroyed and its carrier's object and tasks are
 * cleared. One with a WaterSupply skips those checks and instead tops up its extinguisher from
 * that supply when placed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base class for water extinguishers
/// </summary>
public abstract class PortableExtinguisherBase : CarryableObject {

	protected Extinguisher _extinguisher;
	protected float _startingExtinguishant;
	protected WaterSupply _supply;

	/// <summary>
	/// Replaces the base Awake without calling it, registering this object's water indicator and
	/// then disabling it.
	/// </summary>
	protected override void Awake() {
		GUIActionMode.Instance.AddWaterTankIndicator(this);
		GUIActionMode.Instance.DisableWaterIndicator(this);
	}
	
	/// <summary>
	/// Runs on every enable, so _startingExtinguishant is the level at the last enable, not at
	/// creation.
	/// </summary>
	void OnEnable() {
		_extinguisher = GetComponentInChildren<Extinguisher>();
		_startingExtinguishant = _extinguisher.includedExtinguishant;
		_supply = GetComponent<WaterSupply>();
	}

	protected void Update() {
		CheckIfPortableExtinguisherIsUsed();
	}

	/// <summary>
	/// Removes the extinguisher when it is empty.
	/// </summary>
	protected void CheckIfPortableExtinguisherIsUsed() {
		if(_supply == null) {
			// Compares against 0.1, not 0, and relies on lastCarrier having been set.
			if(_extinguisher.includedExtinguishant <= 0.1) {

				ActionLog.Instance.ShowAction(Language.Get("ACTIONMESSAGE_AM_EXTINGUISHEREMPTY_01", "ActionLog"), ActionLog.Type.Default);
				
                lastCarrier.carriedObject = null;
				
				lastCarrier.NextTask = null;
				lastCarrier.CurrentTask = null;
				GUIActionMode.Instance.RemoveWaterIndicator(this);
				Destroy(this.gameObject);
			} else if(_extinguisher.isBeingUsed) {
				if(!GUIActionMode.Instance.IsWaterIndicatorActive(this)) {
					GUIActionMode.Instance.AddWaterTankIndicator(this);
				}
				// The meter shows the fraction of the Extinguisher's own starting amount, so 3
				// left of 10 gives 0.3.
				GUIActionMode.Instance.UpdateWaterMeter(this, (float)_extinguisher.includedExtinguishant / (float)_extinguisher.startingIncludedExtinguishant);
			} else if(!_extinguisher.isBeingUsed && GUIActionMode.Instance.IsWaterIndicatorActive(this) ) {
				GUIActionMode.Instance.DisableWaterIndicator(this);
			}
		}
	}

	/// <summary>
	/// Gets the available commands when held in hands.
	/// </summary>
	/// <returns>
	/// The available commands.
	/// </returns>
	public override Unit.Command[] GetAvailableCommandsWhenCarried() {
		
		List<Unit.Command> commands = new List<Unit.Command>();
		commands.AddRange(base.GetAvailableCommandsWhenCarried());
		
		if(_extinguisher.includedExtinguishant > 0 || (_extinguisher.ConnectedSupply && _extinguisher.ConnectedSupply.waterAmount > 0)) {
			commands.Add(new Unit.Command(Unit.CommandType.Extinguish, null));
		}
		
		return commands.ToArray();
	}

	/// <summary>
	/// Override so that water is transfered back to the truck supply before storing
	/// </summary>
	/// <param name="storage">storage.</param>
	public override void Place(CarryableObjectContainer storage) {		
		if(_supply) {
			// Tops up to the level cached in OnEnable, limited by what the supply holds. With a
			// start of 10, 4 included and 3 in the supply, 3 moves and the supply empties.
			float amount = Mathf.Min(_supply.waterAmount, _startingExtinguishant - _extinguisher.includedExtinguishant);
			_supply.waterAmount -= amount;
			_extinguisher.includedExtinguishant += amount;
		}
		
		base.Place(storage);
	}
}
