/*
 * Carry handle for a patient: picking it up moves the whole AbstractPatient found in its parents
 * onto the fireman and can play a carried animation. While carried, the only command offered is
 * PutOnGround. Place is empty, so dropping happens in StartedPlacing: it unparents the patient,
 * returns carryPoint to its saved parent, puts the patient on the ground below the carrier,
 * restores the speed and replays the starting animation.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class CarryablePatient : CarryableObject {

	public string carriedAnimationName;

	string _startingAnimationName;

	void Start(){
		this._startingAnimationName = this.animation.clip.name;
	}

	Transform _originalCarryPointParent;

	public override void PickedUpBy(Fireman fireman)
	{
		// The clip is read again on every pickup, so StartedPlacing returns to whatever was
		// playing just before that pickup.
		this._startingAnimationName = this.animation.clip.name;

		AbstractPatient patient = this.transform.GetComponentInParents<AbstractPatient>();

		fireman.carriedObject = this;

		previousState = this.currentState;

		this.currentState = State.Carried;

		if (this.carryPoint)
		{
			// The carry point's parent is saved so StartedPlacing can put it back there instead of
			// under this object.
			_originalCarryPointParent = this.carryPoint.parent;
			this.carryPoint.parent = null;
			// The patient root, not this handle, is parented under the carry point, so the whole
			// patient moves with the fireman.
			patient.transform.parent = this.carryPoint;
			this.carryPoint.parent = fireman.carriedObjectAttachPoint;
			this.carryPoint.localPosition = Vector3.zero;
			this.carryPoint.localRotation = Quaternion.identity;
		}
		else
		{
			patient.transform.parent = fireman.carriedObjectAttachPoint;
			patient.transform.localPosition = Vector3.zero;
			patient.transform.localRotation = Quaternion.identity;
		}

		if (this.previousState == State.Carried)
		{
			Debug.LogError("A carryable object was picked up while it was already being carried!");
		}
		
		this.lastCarrier = fireman;

		if (this.carrySpeed >= 0)
		{
			IMovementAgent agent = fireman.GetComponent(typeof(IMovementAgent)) as IMovementAgent;
			if (agent != null)
			{
				this._savedSpeed = agent.Speed;
				agent.Speed = this.carrySpeed;
			}
		}

		// carriedAnimationName must not be null; an empty name keeps the current animation.
		if(this.carriedAnimationName.Length > 0)
		{
			this.animation.Play(this.carriedAnimationName);
		}
    }

	public override void Place(CarryableObjectContainer storage)
	{

	}

	public override Unit.Command[] GetAvailableCommandsWhenCarried()
	{
		List<Unit.Command> commands = new List<Unit.Command>();
		
		commands.Add(new Unit.Command(Unit.CommandType.PutOnGround, null));
		
		return commands.ToArray();
	}

	public override void StartedPlacing()
	{
		if (this.currentState == State.Carried)
		{
			previousState = this.currentState;
			AbstractPatient patient = this.transform.GetComponentInParents<AbstractPatient>();
			patient.transform.parent = null;

			if (this.carryPoint)
			{
				this.carryPoint.parent = this._originalCarryPointParent;
			}
			this.lastCarrier.carriedObject = null;

			// Orientation and ground position are applied to this handle's transform after the
			// patient has been unparented.
			this.transform.forward = this.lastCarrier.transform.forward;
			
			RaycastHit hitInfo;
			if(Physics.Raycast(lastCarrier.transform.position, Vector3.down, out hitInfo, 2.0f))
			{
				this.transform.position = hitInfo.point + Vector3.up * 0.2f;
			}
			
			this.currentState = State.OnGround;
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

		this.animation.Play(this._startingAnimationName);
	}
}
