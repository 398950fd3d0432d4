/*
 * A carryable fire hose that a fireman lays out from a main coupler. While the hose is only
 * carried, a child "CarryHose" renderer shows it coiled, and the carry and idle animation names
 * come back empty. Once it is coupled, that renderer is hidden and the child NavigatingHose starts
 * laying from a coupler hose point. The child Extinguisher then draws from the coupler's water
 * supply. Detach undoes this through the last carrier, and the command list depends on whether the
 * NavigatingHose has a coupler recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class Firehose : CarryableObject {

	private Renderer _carryhoseRenderer;
	private Extinguisher _extinguisher;

	/// <summary>
	/// Before Start caches the renderer, the null check sends this to the base class's name.
	/// </summary>
	override protected string CarryAnimationName {
		get {
			if(_carryhoseRenderer && _carryhoseRenderer.enabled) {
				return string.Empty;
			} else {
				return _carryAnimationName;
			}
		}
	}

	override protected string IdleAnimationName {
		get {
			if(_carryhoseRenderer && _carryhoseRenderer.enabled) {
				return string.Empty;
			} else {
				return _idleAnimationName;
			}
		}
	}

	/// <summary>
	/// Null unless MainCoupler.TakeHosePoint has registered this hose. The coupler's FixedUpdate
	/// sets it back to null once the hose is disabled.
	/// </summary>
	public MainCoupler AttachedToCoupler {
		get {
			return this.GetComponentInChildren<NavigatingHose>().fromMainCoupler;
		}
	}

	void Start() {
		_carryhoseRenderer = transform.FindChild("CarryHose").renderer;
		_extinguisher = GetComponentInChildren<Extinguisher>();
	}

	public override Unit.Command[] GetAvailableCommandsWhenCarried() {
		List<Unit.Command> commands = new List<Unit.Command>();

		commands.Add(new Unit.Command(Unit.CommandType.MoveTo, null));

		if(this.GetComponentInChildren<NavigatingHose>().fromMainCoupler) {

			// Extinguish is offered when the hose holds extinguishant of its own or the connected
			// supply still has water.
			if(_extinguisher.includedExtinguishant > 0 || (_extinguisher.ConnectedSupply && _extinguisher.ConnectedSupply.waterAmount > 0)) {
				commands.Add(new Unit.Command(Unit.CommandType.Extinguish, null));
			}

			commands.Add(
					new Unit.Command(Unit.CommandType.DetachHoseFromCoupler, 
						new Unit.CommandParameter(AttachedToCoupler.transform.position, AttachedToCoupler.gameObject, -1, null, 1)
					)
			);
		}
		else {
			commands.Add(new Unit.Command(Unit.CommandType.AttachHoseToCoupler, null));
			commands.Add(new Unit.Command(Unit.CommandType.PutInContainer, null));
		}

		return commands.ToArray();
	}

	public override void PickedUpBy(Fireman fireman) {

		base.PickedUpBy(fireman);

		// Coming from storage, the hose only shows the coil. Coming from being part of another
		// object, it is reparented to the fireman and coupled to that object's MainCoupler.
		if(previousState == CarryableObject.State.InStorage) {
			transform.FindChild("CarryHose").renderer.enabled = true;
		}
		else if(previousState == CarryableObject.State.PartOfOther) {
			MainCoupler coupler = lastOther.GetComponentInChildren<MainCoupler>();

			transform.parent = fireman.carriedObjectAttachPoint;
			fireman.currentHose = this.GetComponentInChildren<NavigatingHose>();
			fireman.currentHose.enabled = true;

			int i = coupler.GetFreeHosePoint();
			// If every hose point is taken (-1), the hose is reparented and enabled but neither
			// laid nor given a water supply.
			if(i >= 0) {
				Transform t = coupler.TakeHosePoint(i, fireman.currentHose);
				fireman.currentHose.StartLaying(t.position, t.forward);
				GetComponentInChildren<Extinguisher>().ConnectedSupply = coupler.AttachedWaterSupply;
			}

			_carryhoseRenderer.enabled = false;
		}
	}

	public void Detach() {
		lastCarrier.currentHose.Clear();
		lastCarrier.currentHose.enabled = false;
		lastCarrier.currentHose = null;
		_carryhoseRenderer.enabled = true;
		GetComponentInChildren<Extinguisher>().ConnectedSupply = null;
	}

	/// <summary>
	/// The carrier's currentHose is set even when no hose point is free. In that case the hose
	/// stays disabled and the coil stays visible.
	/// </summary>
	public void AttachToCoupler(MainCoupler coupler) {

		lastCarrier.currentHose = this.GetComponentInChildren<NavigatingHose>();
		
		int i = coupler.GetFreeHosePoint();
		if(i >= 0) {
			lastCarrier.currentHose.enabled = true;
			Transform t = coupler.TakeHosePoint(i, lastCarrier.currentHose);
			lastCarrier.currentHose.StartLaying(t.position, t.forward);
			_carryhoseRenderer.enabled = false;

			GetComponentInChildren<Extinguisher>().ConnectedSupply = coupler.AttachedWaterSupply;
		}
	}
}
