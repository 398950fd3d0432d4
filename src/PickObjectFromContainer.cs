/*
 * Takes an object of a given type out of a container, putting back whatever the fireman already
 * carries. Update takes over from the queued MoveTo once within containerPickupDistance and below
 * 0.15 speed, then starts the PickingUp animation. When the animation stops playing, the carried
 * object goes back into the container if there is space, and an object of the requested type is
 * taken and picked up. Door tweens depend on whether the object is attachable: otherwise Begin
 * opens the door with Take, and for attachable objects End tweens Attach on success or Detach if
 * not.
 */
using System;
using UnityEngine;

public class PickObjectFromContainer : UnitTask {
	FiremanAnimator _animator;
	IMovementAgent _agent;
	CarryableObjectContainer _container;
	Type _containerPickupTarget;
	CarryableObject _carryObject;
	
	public PickObjectFromContainer(Fireman fireman, CarryableObjectContainer container, Type containerPickupTarget) : base(fireman) {
		_animator = _fireman.gameObject.GetComponent<FiremanAnimator>();
		_containerPickupTarget = containerPickupTarget;
		_container = container;
		_agent = _fireman.gameObject.GetComponent(typeof(IMovementAgent)) as IMovementAgent;
		// This lookup only decides the door handling; the object actually taken is looked up again
		// when the animation ends.
		_carryObject = container.GetObjectOfType(_containerPickupTarget);
		_canHaveMultipleTargetters = false;
	}
	
	public override void Begin() {
		if(!CarryableObject.AttachableObject(_carryObject)) {
			_container.TweenContainerDoor(_container.GetObjectOfType(_containerPickupTarget), _fireman.transform, SubContainerLocation.Action.Take);
		}
		taskCompleted = false;
	}
	
	public override void Update() {
		MoveTo move = _fireman.CurrentTask as MoveTo;
		
		if(move != null && _fireman.NextTask == this) {
			
			float distance = (move.MoveTarget - _fireman.transform.position).magnitude;
			if(distance <= _fireman.containerPickupDistance) {
				if(_agent.Velocity.magnitude < 0.15f) {
					_agent.Stop();
					_fireman.CurrentTask = this;
					_fireman.NextTask = null;
				}
			}
		}
		else if(_fireman.CurrentTask == this) {
			// The first pass only switches the animation; later passes wait for it to stop playing
			// before the swap.
			if(_animator.CurrentState != FiremanAnimator.AnimatedState.PickingUp) {
				_animator.CurrentState = FiremanAnimator.AnimatedState.PickingUp;
			}
			else if(!_animator.animation.isPlaying) {
				_animator.CurrentState = FiremanAnimator.AnimatedState.Idle;	
				
				if(_fireman.carriedObject) {
					// The carried object is unparented first and added back only if the container
					// has room; otherwise it stays unparented.
					_fireman.carriedObject.transform.parent = null;
					if(_container.HasSpaceForObject(_fireman.carriedObject) ) {
						_container.AddObject(_fireman.carriedObject);
					}
				}
				
				// If the container has no object of the type, the task ends uncompleted with the
				// no-item message.
				if(_container.GetObjectOfType(_containerPickupTarget)) {
					taskCompleted = true;
				}
				// The lookup just above runs after the put-back, so a stowed object of the
				// requested type counts and can be taken straight back.
				CarryableObject carriedObject = _container.TakeObjectOfType(_containerPickupTarget);
				if(carriedObject != null) {
					carriedObject.PickedUpBy(_fireman);
				} else {
					ActionLog.Instance.ShowAction(Language.Get("ERROR_AM_CONTAINER_PICKUP_NOITEM", "ErrorMessages"), ActionLog.Type.Default);
				}
				_fireman.CurrentTask = null;
				_fireman.NextTask = null;
			}
		}
	}
	
	public override void End() {
		if(taskCompleted && CarryableObject.AttachableObject(_carryObject)) {
			// Both tweens look the object up in the container again, after the take has already
			// happened.
			_container.TweenContainerDoor(_container.GetObjectOfType(_containerPickupTarget), _fireman.transform, SubContainerLocation.Action.Attach);
		}
		else if(!taskCompleted && CarryableObject.AttachableObject(_carryObject)) {
			_container.TweenContainerDoor(_container.GetObjectOfType(_containerPickupTarget), _fireman.transform, SubContainerLocation.Action.Detach);
		}
		_animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
	}
}
