/*
 * Base for objects that firemen carry, driven by a four-value State. PickedUpBy parents the
 * object, optionally through carryPoint, to the fireman's attach point, records the carrier and
 * can override the carrier's speed. Place detaches it and either stores it, deactivated, in a
 * container, or drops it on the ground below the carrier, then restores the saved speed. The
 * current state decides which commands GetAvailableCommands offers, and the fireman's animated
 * state picks an animation name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public abstract class CarryableObject : TaskTarget
{
	public enum State
	{
		InStorage,
		Carried,
		OnGround,
		PartOfOther
	}
	
	public CarryableObject.State currentState = CarryableObject.State.InStorage;
	
	public Transform carryPoint;
	
	protected float _savedSpeed;
	private string _customUseAnimationName;
		
	public int id = 0;
	
	public SpecialUnit specialUnit;
	
	protected State previousState = CarryableObject.State.InStorage;

	[SerializeField]
	protected string _examineAnimationName = string.Empty;
	
	[SerializeField]
	protected string _idleAnimationName = string.Empty;
	
	[SerializeField]
	protected string _carryAnimationName = string.Empty;
	
	[SerializeField]
	protected string _pickupAnimationName = string.Empty;
	
	[SerializeField]
	protected string _placeAnimationName = string.Empty;
	
	[SerializeField]
	protected string _useAnimationName = string.Empty;
	
	[SerializeField]
	protected string _triageAnimationName = string.Empty;

	/// <summary>
	/// A negative value leaves the carrier's speed untouched; zero or more replaces it during
	/// carrying and is restored in Place.
	/// </summary>
	public float carrySpeed = -1;

	public CarryableObjectContainer lastStorage;

	protected Fireman lastCarrier;
	
	protected Transform lastOther;

	/// <summary>
	/// Any animator state not listed here yields an empty name.
	/// </summary>
	public string GetAnimationNameForState(FiremanAnimator.AnimatedState state)
	{
		switch (state)
		{
		case FiremanAnimator.AnimatedState.Examining:
			return this.ExamineAnimationName;
			
		case FiremanAnimator.AnimatedState.Idle:
			return this.IdleAnimationName;
			
		case FiremanAnimator.AnimatedState.Moving:
			return this.CarryAnimationName;
			
		case FiremanAnimator.AnimatedState.PickingUp:
			return this.PickupAnimationName;
			
		case FiremanAnimator.AnimatedState.Placing:
			return this.PlaceAnimationName;
			
		case FiremanAnimator.AnimatedState.Triaging:
			return this.TriageAnimationName;
			
		case FiremanAnimator.AnimatedState.UsingTool:
			return this.UsingToolAnimationName;
		}
		
		return string.Empty;
	}

	protected virtual string ExamineAnimationName
	{
		get
		{
			return this._examineAnimationName;
		}
	}

	protected virtual string CarryAnimationName
	{
		get
		{
			return this._carryAnimationName;
		}
	}

	protected virtual string IdleAnimationName
	{
		get
		{
			return this._idleAnimationName;
		}
	}

	protected virtual string PickupAnimationName
	{
		get
		{
			return this._pickupAnimationName;
		}
	}

	protected virtual string PlaceAnimationName
	{
		get
		{
			return this._placeAnimationName;
		}
	}

	protected virtual string TriageAnimationName
	{
		get
		{
			return this._triageAnimationName;
		}
	}

	public virtual string UsingToolAnimationName
	{
		get
		{
			// A non-empty custom name overrides the serialized one; setting null or an empty
			// string falls back to _useAnimationName again.
			if (this._customUseAnimationName != null && this._customUseAnimationName.Length > 0)
			{
				return this._customUseAnimationName;
			}
			return this._useAnimationName;
		}
		
		set
		{
			this._customUseAnimationName = value;
		}
	}

	private List<Renderer> _hideRenderers = new List<Renderer>();
	private bool _hidden = false;
	
	public Fireman Carrier
	{
		get
		{
			// lastCarrier is kept after placing, but it is exposed only while the state is
			// Carried.
			if (this.currentState == State.Carried)
			{
				return this.lastCarrier;
			}
			else
			{
				return null;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		
		// Objects authored as already part of another record their parent here, since
		// MakePartOfOther was never called for them.
		if (this.currentState == State.PartOfOther)
		{
			this.lastOther = this.transform.parent;
		}
	}

	public virtual void PickedUpBy(Fireman fireman)
	{
		fireman.carriedObject = this;
	
		previousState = this.currentState;
		
		this.currentState = State.Carried;
		
		// carryPoint is detached before the object is parented under it, so the object is not made
		// a child of its own child. The carry point is then snapped to the attach point, so the
		// object hangs at its offset from that point.
		if (this.carryPoint)
		{
			this.carryPoint.parent = null;
			this.transform.parent = this.carryPoint;
			this.carryPoint.parent = fireman.carriedObjectAttachPoint;
			this.carryPoint.localPosition = Vector3.zero;
			this.carryPoint.localRotation = Quaternion.identity;
		}
		else
		{
			this.transform.parent = fireman.carriedObjectAttachPoint;
			this.transform.localPosition = Vector3.zero;
			this.transform.localRotation = Quaternion.identity;
		}

		// Stored objects are kept inactive by the container and by Place, so they are switched
		// back on when taken out.
		if (previousState == State.InStorage)
		{
			this.gameObject.SetActive(true);
		}
		else if (this.previousState == State.Carried)
		{
			Debug.LogError("A carryable object was picked up while it was already being carried!");
		}

		this.lastCarrier = fireman;
		
		if (this.carrySpeed >= 0)
		{
			IMovementAgent agent = fireman.GetComponent(typeof(IMovementAgent)) as IMovementAgent;
			if (agent != null)
			{
				// The original speed is saved here and written back in Place, which uses the same
				// carrySpeed test.
				this._savedSpeed = agent.Speed;
				agent.Speed = this.carrySpeed;
			}
		}
    }

	public virtual void Place(CarryableObjectContainer storage = null)
	{
		// Any special unit is destroyed before the state check, even when the call is rejected as
		// not carried.
		if(specialUnit)
		{
			specialUnit.DestroyUnit();
		}
		
		if (this.currentState == State.Carried)
		{
			previousState = this.currentState;
			this.transform.parent = null;
			
			if (this.carryPoint)
			{
				// Returns carryPoint under the object, undoing the detachment done in PickedUpBy.
				this.carryPoint.parent = this.transform;
			}
			this.lastCarrier.carriedObject = null;
			
			if(storage)
			{
				this.transform.localPosition = Vector3.zero;
				this.transform.localRotation = Quaternion.identity;
				
				// The carrier's current hose is cleared, re-enabled and dropped before the object
				// goes into storage.
				if (this.lastCarrier.currentHose)
				{
					this.lastCarrier.currentHose.Clear();
					this.lastCarrier.currentHose.enabled = true;
					this.lastCarrier.currentHose = null;
				}
				
				storage.AddObject(this);
				lastStorage = storage;
				this.currentState = State.InStorage;
				
				this.gameObject.SetActive(false);
			}
			else
			{
				this.transform.forward = this.lastCarrier.transform.forward;
				
				RaycastHit hitInfo;
				// Casts 2 units down from the carrier; on a hit the object rests 0.2 above the
				// ground, otherwise it keeps the world position it had when unparented.
				if(Physics.Raycast(lastCarrier.transform.position, Vector3.down, out hitInfo, 2.0f))
				{
					this.transform.position = hitInfo.point + Vector3.up * 0.2f;
				}
				
				this.currentState = State.OnGround;
			}
		}
		else
		{
			Debug.LogError("A carryable object was placed while it was not being carried!");
		}
		
		if (this.carrySpeed >= 0)
		{
			IMovementAgent agent = lastCarrier.GetComponent(typeof(IMovementAgent)) as IMovementAgent;
			if (agent != null)
			{
				agent.Speed = this._savedSpeed;
			}
		}
	}
	
	public virtual void MakePartOfOther(Transform other)
	{
		this.transform.parent = other;
		this.transform.localPosition = Vector3.zero;
		this.transform.localRotation = Quaternion.identity;
		this.gameObject.SetActive(false);
		this.lastOther = other;
		this.previousState = this.currentState;
		this.currentState = State.PartOfOther;
	}

	public virtual Unit.Command[] GetAvailableCommands()
	{
		// PartOfOther falls through to an empty command array.
		if (this.currentState == State.InStorage)
		{
			return this.GetAvailableCommandsInStorage();
		}
		else if (this.currentState == State.OnGround)
		{
			return this.GetAvailableCommandsOnGround();
		}
		else if (this.currentState == State.Carried)
		{
			return this.GetAvailableCommandsWhenCarried();
		}
		
		return new Unit.Command[] { };
	}

	public virtual Unit.Command[] GetAvailableCommandsInStorage()
	{
		List<Unit.Command> commands = new List<Unit.Command>();

		// Points the pickup at the storage it was last put in, so lastStorage must be set; the
		// container's Init and Place set it.
		commands.Add(new Unit.Command(Unit.CommandType.PickUp, new Unit.CommandParameter(this.lastStorage.transform.position, this.lastStorage.gameObject, this.id, this.GetType(), 1)));

		return commands.ToArray();
	}

	public virtual Unit.Command[] GetAvailableCommandsWhenCarried()
	{
		List<Unit.Command> commands = new List<Unit.Command>();

		commands.Add(new Unit.Command(Unit.CommandType.MoveTo, null));
		commands.Add(new Unit.Command(Unit.CommandType.PutInContainer, null));
	
		return commands.ToArray();
	}

	public virtual Unit.Command[] GetAvailableCommandsOnGround()
	{
		List<Unit.Command> commands = new List<Unit.Command>();

		commands.Add(new Unit.Command(Unit.CommandType.PickUp, new Unit.CommandParameter(this.transform.position, this.gameObject, this.id, this.GetType(), 1)));

		return commands.ToArray();
	}

	public virtual bool Hidden {
		get {
			return this._hidden;
		}
		set {
			if (this._hidden != value)
			{
				// Only renderers that are enabled and on active objects are recorded and turned
				// off. Showing again re-enables just those, minus any whose object has since been
				// deactivated, so renderers that were already off stay off.
				if (value)
				{
					this._hideRenderers.Clear();
					this._hideRenderers.AddRange(this.gameObject.GetComponentsInChildren<Renderer>());
					this._hideRenderers.RemoveAll(rend => rend.enabled == false || rend.gameObject.activeSelf == false);
					foreach (var renderer in this._hideRenderers)
					{
						renderer.enabled = false;
					}
				}
				else
				{
					this._hideRenderers.RemoveAll(rend => rend.gameObject.activeSelf == false);
					foreach (var renderer in this._hideRenderers)
					{
						renderer.enabled = true;
					}
				}
				this._hidden = value;
			}
		}
	}
	
	public void CreateSpecialUnit(Vector3 position)
	{
		GameObject unit = Instantiate(Resources.Load("ActionMode/SpecialUnit"), position, new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)) as GameObject;
		this.specialUnit = unit.GetComponent<SpecialUnit>();
		this.specialUnit.carriedObject = this;
	}

	public virtual void StartedPlacing()
	{
	}

	public virtual void StartedPickup(Fireman fireman)
	{

    }

	public static bool AttachableObject(CarryableObject carryObject)
	{
		// True only for the two attachable tool types.
		return carryObject is HighPressureHose || carryObject is HydraulicRescueTool;
	}
}
