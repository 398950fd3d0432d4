/*
 * A carryable coupler that links one water supply to several fire hoses. Child "HosePoint"
 * transforms under "HoseCoupler" act as slots: Firehose claims one through GetFreeHosePoint and
 * TakeHosePoint, and FixedUpdate frees a slot once its hose is disabled, updating the GUI
 * indicator both ways. Picked up from storage, the coupler may attach its own "Supplyhose" to the
 * storage root's supply and show a radius indicator scaled to that hose's reach. Placed on the
 * ground, it faces away from the supply hose's last stuck point and stops laying. Placed into
 * storage, it unlinks the supply and stores a firehose it holds.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainCoupler : CarryableObject {

	public Transform radiusIndicator;
	
	/// <summary>
	/// AttachToSupply sets this, and Detach and Place into storage clear it. Each also updates the
	/// supply's AttachedMainCoupler back-reference.
	/// </summary>
	public WaterSupply AttachedWaterSupply {
		get; set;
	}

	/// <summary>
	/// A slot is free while attachedHose is null. Because this is a struct, list entries are
	/// updated by storing a new value, never by editing a field.
	/// </summary>
	public struct HosePoint {
		public Transform point;
		public NavigatingHose attachedHose;
		
		public HosePoint(Transform point, NavigatingHose attachedHose) {
			this.point = point;
			this.attachedHose = attachedHose;
		}
	}
	public List<HosePoint> hosePoints = new List<HosePoint>();

	/// <summary>
	/// Slot indices follow child order under HoseCoupler; TakeHosePoint and the GUI indicator use
	/// those same indices.
	/// </summary>
	protected override void Awake() {

		base.Awake();

		Transform t = transform.FindChild("HoseCoupler");

		for(int i = 0; i < t.childCount; i++) {
			if(t.GetChild(i).name == "HosePoint") {
				hosePoints.Add(new HosePoint(t.GetChild(i), null));
			}
		}

		radiusIndicator = transform.FindChild("RadiusIndicator");
		if(radiusIndicator) {
			// Unparented so the indicator stays where AttachToSupply places it instead of moving
			// with the coupler.
			radiusIndicator.transform.parent = null;
			radiusIndicator.gameObject.SetActive(false);
		}

		// Raised by half on each Awake, so a maximumLength of 20 becomes 30.
		transform.FindChild("Supplyhose").GetComponentInChildren<NavigatingHose>().maximumLength *= 1.5f;
	}

	/// <summary>
	/// Returns the lowest free index, or -1 when every slot is taken or there are none.
	/// </summary>
	public int GetFreeHosePoint() {
		for(int i = 0; i < hosePoints.Count; i++) {
			if(!hosePoints[i].attachedHose) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Does not check that slot i is free and overwrites any hose already there, so i should come
	/// from GetFreeHosePoint.
	/// </summary>
	public Transform TakeHosePoint(int i, NavigatingHose hose) {

		hosePoints[i] = new HosePoint(hosePoints[i].point, hose);
		hose.fromMainCoupler = this;

		GUIActionMode.Instance.GetMainCouplerIndicator(this).SetHoseAttached(i, true);

		return hosePoints[i].point;
	}

	/// <summary>
	/// Detachment is found by polling: disabling a hose's NavigatingHose, as Firehose.Detach does,
	/// frees its slot on the next physics step and clears the hose's back-reference.
	/// </summary>
	void FixedUpdate() {
		for(int i = 0; i < hosePoints.Count; i++) {
			if(hosePoints[i].attachedHose) {
				if(!hosePoints[i].attachedHose.enabled) {
					hosePoints[i].attachedHose.fromMainCoupler = null;
					hosePoints[i] = new HosePoint(hosePoints[i].point, null);
					GUIActionMode.Instance.GetMainCouplerIndicator(this).SetHoseAttached(i, false);
				}
			}
		}
	}

	/// <summary>
	/// Skips hoses that are still registered but disabled, so this can return true before
	/// FixedUpdate has freed their slots.
	/// </summary>
	public bool NoHosesAttached() {

		for(int i = 0; i < hosePoints.Count; i++) {
			if(hosePoints[i].attachedHose) {
				if(hosePoints[i].attachedHose.enabled) {
					return false;
				}
			}
		}

		return true;
	}

	public override Unit.Command[] GetAvailableCommandsInStorage() {
		List<Unit.Command> commands = new List<Unit.Command>();
		commands.Add(new Unit.Command(Unit.CommandType.PickUp, 
		                                          new Unit.CommandParameter(
													lastStorage.transform.position, lastStorage.gameObject, 
													id, this.GetType(), 1)));
		return commands.ToArray();
	}

	public override Unit.Command[] GetAvailableCommandsWhenCarried() {
		List<Unit.Command> commands = new List<Unit.Command>();

		MainCoupler coupler = this.gameObject.GetComponent<MainCoupler>();
		// An active radius indicator marks the carried coupler as laying its supply hose.
		// AttachToSupply and pickup from the ground activate it, and Detach and Place deactivate
		// it.
		if(coupler && coupler.radiusIndicator.gameObject.activeSelf) {
			commands.Add(
				new Unit.Command(Unit.CommandType.DetachHoseFromSupply, 
				                            new Unit.CommandParameter(
												AttachedWaterSupply.attachPoint.position,AttachedWaterSupply.gameObject, -1, null, 1)));
			commands.Add(new Unit.Command(Unit.CommandType.PlaceHoseCoupler, null));
		}
		else {
			commands.Add(new Unit.Command(Unit.CommandType.AttachHoseToSupply, null));
			commands.Add(new Unit.Command(Unit.CommandType.MoveTo, null));
			commands.Add(new Unit.Command(Unit.CommandType.PutInContainer, null));
		}

		return commands.ToArray();
	}

	public override Unit.Command[] GetAvailableCommandsOnGround() {

		List<Unit.Command> commands = new List<Unit.Command>();

		// Pickup is offered only with no enabled hoses, and attaching only with a supply and a
		// free slot. Detaching is always offered.
		if(NoHosesAttached()) {
			commands.Add(new Unit.Command(Unit.CommandType.PickUp, 
		                                          new Unit.CommandParameter(
													transform.position, gameObject, 
													id, this.GetType(), 1)));
		}

		if(AttachedWaterSupply && GetFreeHosePoint() >= 0) {
			commands.Add(new Unit.Command(Unit.CommandType.AttachHoseToCoupler, 
			                                         new Unit.CommandParameter(
														transform.position, gameObject, -1, null, 1)));
		}

		commands.Add(new Unit.Command(Unit.CommandType.DetachHoseFromCoupler, 
			                                         new Unit.CommandParameter(
														transform.position, gameObject, -1, null, 1)));

		return commands.ToArray();
	}

	public override void PickedUpBy(Fireman fireman) {

		// From storage, the base class handles the pickup. From the ground, this method sets the
		// carry state itself and does not call base.PickedUpBy.
		if(currentState == CarryableObject.State.InStorage) {

			base.PickedUpBy(fireman);
			
			if(fireman.attachCouplerOnPickup) {
				WaterSupply supply = lastStorage.transform.root.GetComponent<WaterSupply>();
				AttachToSupply(supply, fireman);
			}
			else {
				transform.FindChild("Supplyhose").gameObject.SetActive(false);
			}
		}
		else if(currentState == CarryableObject.State.OnGround) {

			//For now, do not allow the fireman to carry both a main coupler and a hose at the same time.
			if(fireman.carriedObject && fireman.carriedObject.GetType() == typeof(Firehose)) {
				// A carried Firehose is folded into this coupler. Firehose.PickedUpBy later
				// handles that case as PartOfOther.
				fireman.carriedObject.MakePartOfOther(transform);
			}

			fireman.carriedObject = this;
			lastCarrier = fireman;
			
			previousState = CarryableObject.State.OnGround;
            currentState = CarryableObject.State.Carried;
			transform.parent = fireman.carriedObjectAttachPoint;
			transform.FindChild("HoseCoupler").gameObject.SetActive(false);
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.FindChild("HoseCoupler").renderer.enabled = false;

			transform.FindChild("CarryHose").renderer.enabled = true;
			radiusIndicator.gameObject.SetActive(true);

			// Sets laying on the existing supply hose so it resumes from where it lay, instead of
			// calling StartLaying again.
			Carrier.currentHose = transform.FindChild("Supplyhose").GetComponentInChildren<NavigatingHose>();
			Carrier.currentHose.laying = true;

			GUIActionMode.Instance.RemoveMainCouplerIndicator(this);
		}
	}

	public override void Place(CarryableObjectContainer storage) {

		// Gathered before base.Place, inactive children included.
		Firehose[] firehoses = GetComponentsInChildren<Firehose>(true);
		base.Place(storage);

		if(storage) {
			if(AttachedWaterSupply) {
				radiusIndicator.gameObject.SetActive(false);
				AttachedWaterSupply.AttachedMainCoupler = null;
				AttachedWaterSupply = null;
			}

			// Only the first firehose found is placed, and it is marked Carried first.
			if(firehoses.Length > 0 && firehoses[0]) {
				firehoses[0].currentState = CarryableObject.State.Carried;
				firehoses[0].Place(storage);
			}
		}
		else {
			transform.FindChild("HoseCoupler").gameObject.SetActive(true);
			transform.FindChild("CarryHose").renderer.enabled = false;
			transform.FindChild("HoseCoupler").renderer.enabled = true;
			// Points the coupler away from the supply hose's last stuck point, then keeps only the
			// yaw.
			transform.forward = (transform.position - lastCarrier.currentHose.GetLastStuckPoint()).normalized;
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
			radiusIndicator.gameObject.SetActive(false);
			lastCarrier.currentHose.ForcedUpdate();
			lastCarrier.currentHose.laying = false;

			for(int i = 0; i < hosePoints.Count; i++ ) {
				GUIActionMode.Instance.GetMainCouplerIndicator(this).SetHoseAttached(i, false);
			}
		}
		// Runs for both storage and ground placement, so lastCarrier must be set.
		lastCarrier.currentHose = null;
	}

	public void AttachToSupply(WaterSupply supply, Fireman fireman) {

		AttachedWaterSupply = supply;
		
		transform.FindChild("Supplyhose").gameObject.SetActive(false);
		transform.FindChild("CarryHose").renderer.enabled = true;

		transform.FindChild("Supplyhose").gameObject.SetActive(true);
		NavigatingHose hose = transform.FindChild("Supplyhose").GetComponentInChildren<NavigatingHose>();
		hose.enabled = true;
		hose.StartLaying(AttachedWaterSupply.attachPoint.position, AttachedWaterSupply.attachPoint.forward);

		fireman.currentHose = hose;

		AttachedWaterSupply = supply;
		AttachedWaterSupply.AttachedMainCoupler = this;

		// Radius scale on X and Z is 1.5 times the supply hose's maximumLength, so a length of 30
		// gives 45.
		Vector3 radiusScale = radiusIndicator.localScale;
		radiusScale.x = fireman.currentHose.maximumLength * 1.5f;
		radiusScale.z = fireman.currentHose.maximumLength * 1.5f;
		radiusIndicator.localScale = radiusScale;

		radiusIndicator.position = transform.position;
		// The indicator sits 0.6 units below the coupler with its rotation reset.
		radiusIndicator.position += Vector3.down * 0.6f;
		radiusIndicator.rotation = Quaternion.identity;

		radiusIndicator.gameObject.SetActive(true);
	}

	public void Detach() {
		// Works through Carrier, so the coupler must be carried at the time. It undoes
		// AttachToSupply and needs AttachedWaterSupply set.
		Carrier.currentHose.Clear();
		Carrier.currentHose.enabled = false;
		Carrier.currentHose = null;
		transform.FindChild("Supplyhose").gameObject.SetActive(false);
		transform.FindChild("CarryHose").renderer.enabled = true;
		transform.FindChild("HoseCoupler").renderer.enabled = false;
		
		radiusIndicator.gameObject.SetActive(false);
		
		AttachedWaterSupply.AttachedMainCoupler = null;
		AttachedWaterSupply = null;
	}

	void Update() {
	}
}
