/*
 * Has a fireman put out a BurningObject with an extinguisher. While a MoveTo is current and this
 * task is queued next, Update casts a ray from the extinguisher toward the target and takes over
 * once the fireman is in range with a usable line of sight. Once current, the fireman stops, turns
 * in place until facing the target within 10 degrees, then aims the extinguisher and plays the
 * tool animation. When the target cools below 80% of its smoking temperature, the task ends and
 * the fireman is ordered to the hottest smoking object within reach. It also ends when
 * extinguishant and connected water are both used up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Extinguish : UnitTask {
	Transform _targetTransform;
	Extinguisher _extinguisher;
	FiremanAnimator _animator;
	IMovementAgent _agent;
	Vector3 _positionInTarget;
	float _consumptionModifier;
	Transform _firemanTransform;
	Vector3 tmpVec;
	Vector3 tmpVec2;

	float _noModifier = 1.0f;
	
	public Extinguish(Fireman fireman, Extinguisher extinguisher, BurningObject target, Vector3 positionInTarget): base(fireman) {
		_animator = _fireman.gameObject.GetComponent<FiremanAnimator>();
		_agent = _fireman.GetMovementAgent();
		_firemanTransform = _fireman.transform;
		_extinguisher = extinguisher;
		xn = target;
		_targetTransform = target.transform;
		_positionInTarget = positionInTarget;
		_canHaveMultipleTargetters = true;
		
		if (fireman.MyCharacter != null) {
			// The fireman's rank level indexes Config.firemanSkillByLevel; a fireman without a
			// character gets the neutral 1.0 factor.
			_consumptionModifier = Config.firemanSkillByLevel[fireman.MyCharacter.GetRankLevelAsInt()];
		}
		else {
			_consumptionModifier = _noModifier;
		}
	}
	
	public override void Begin() {
		// The factor applies only while this task runs; End sets it back to _noModifier.
		_extinguisher.SkillModifier = _consumptionModifier;
		base.Begin();
	}
	
	public override void Update() {
		BurningObject burningObject = (BurningObject) xn;

		if(_fireman.CurrentTask == this) {
			// Both directions are flattened to the ground plane so the facing test ignores height;
			// tmpVec is the forward direction, tmpVec2 the direction to the target.
			tmpVec.Set(_firemanTransform.forward.x, 0.0f, _firemanTransform.forward.z);
			tmpVec2 = (_targetTransform.position - _firemanTransform.position).normalized;
			tmpVec2.y = 0.0f;
			
			if(_agent.Velocity.magnitude > 0) {
				_agent.Stop();
			}
			// While more than 10 degrees off, the agent's own rotation is suppressed and the
			// fireman turns at AngularSpeed converted to radians per frame. Example: AngularSpeed
			// 120 at 60 fps turns at most 2 degrees a frame.
			if(Vector3.Angle(tmpVec, tmpVec2) > 10.0f) {
				_agent.StopRotation = true;
				_firemanTransform.forward = Vector3.RotateTowards(_firemanTransform.forward, tmpVec2, _agent.AngularSpeed * Mathf.Deg2Rad * Time.deltaTime, 0.0f);
			}
			else if (_extinguisher && _extinguisher.target != _targetTransform) {
				// Because the target is assigned only when it differs, this runs once; after that
				// the next branch watches stopExtinguishing.
				_extinguisher.target = _targetTransform;
				_extinguisher.positionInTarget = _positionInTarget;
				_animator.CurrentState = FiremanAnimator.AnimatedState.UsingTool;
			}
			else if (_extinguisher && _extinguisher.stopExtinguishing) {
				_fireman.CurrentTask = null;
				_fireman.NextTask = null;
			}
			
			// Example: smokingTemperature 200 gives a cut-off of 160; below that the target counts
			// as put out.
			if (burningObject && burningObject.temperature < burningObject.burningMaterial.smokingTemperature * 0.8f) {
				_agent.StopRotation = false;
				
				//check for smoking objects around and go to extinguish them
				End();
				List<Collider> colliders = new List<Collider>();
				colliders.AddRange(Physics.OverlapSphere(_fireman.transform.position, _extinguisher.extinguishingDistance));
				colliders.Sort((x, y) => maxCamera.OverOneOrZero(Vector3.Distance(x.transform.position, _fireman.transform.position) - Vector3.Distance(x.transform.position, _fireman.transform.position)));
				
				float highestTemperature = 0.0f;
				BurningObject objectWithHighestTemperature = null;
				
				// Only objects at or above their own smoking temperature qualify, and the
				// strictly-hotter test keeps the first of equally hot candidates in list order.
				foreach (Collider hit in colliders) {
					BurningObject result = hit.GetComponent<BurningObject>();
					if (result && result.temperature > highestTemperature && result.temperature >= result.burningMaterial.smokingTemperature) {
						objectWithHighestTemperature = result;
						highestTemperature = result.temperature;
					}
				}
				
				if (objectWithHighestTemperature != null) {
					// If no candidate qualifies, no new command is issued.
					_fireman.Extinguish(new Unit.CommandParameter(objectWithHighestTemperature.transform.position, objectWithHighestTemperature.gameObject, -1, null, 1));
				}
			}
			
			// A missing supply counts as empty, so the task stops only when the built-in
			// extinguishant is gone and no connected water remains.
			if (_extinguisher.includedExtinguishant <= 0) {
				if (!_extinguisher.ConnectedSupply || _extinguisher.ConnectedSupply.waterAmount <= 0.0f) {
					_agent.StopRotation = false;
					_fireman.CurrentTask = null;
				}
			}
		}
		else if(_fireman.CurrentTask.GetType() == typeof(MoveTo)) {
			// layerMask lists layers that must not block sight in alternative detection, where the
			// ray uses its complement; layerMask2 is used as-is, so in the normal case only
			// vehicles are hit.
			int layerMask = (1 << LayerMask.NameToLayer("Character")) | (1 << LayerMask.NameToLayer("BurningObject")) | (1 << LayerMask.NameToLayer("Extinguishant"));
			int layerMask2 = 1 << LayerMask.NameToLayer("Vehicle");
			
			if(_fireman.NextTask == this) {
				Vector3 position = xn.transform.position;
				
				//Check if the object is an alternative detection building
				if(burningObject && burningObject.extinguishMethod.useAlternativeDetection) {
					// vec is the offset from the target's centre to the hit point; angle is its
					// dot product with the fireman's offset, so a non-negative value means the hit
					// lies on the fireman's side.
					RaycastHit hit = new RaycastHit();
					Vector3 extinguishDirection = position - _extinguisher.transform.position;
					bool isHit = Physics.Raycast(_extinguisher.transform.position, extinguishDirection, out hit, _extinguisher.extinguishingDistance, ~layerMask);
					Debug.DrawLine(_extinguisher.transform.position, hit.point);
					Vector3 vec = Vector3.zero;
					float angle = 0.0f;
					if (isHit) {
						vec = hit.point - position;
						Vector3 dirFire = _fireman.transform.position - position;
						angle = Vector3.Dot(dirFire, vec);
					}
					
					// Height is matched to the fireman so the distance is measured on the ground
					// plane.
					position.y = _fireman.transform.position.y;
					float distance = (position - _fireman.transform.position).magnitude;
					
					// A hit on the fireman's side that lies outside the target's half-size box
					// means the ray stopped short of the target, so the task does not take over.
					if (isHit && !CollisionCheck(vec, xn.transform.lossyScale) && angle >= 0.0f) {
						return;
					}
					
					if (distance < _extinguisher.extinguishingDistance) {
						ChangeTaskToThis();
					}
				}
				//If not but the distance is different then it uses extinguish distance
				else if (burningObject && !burningObject.extinguishMethod.useAlternativeDetection) {
					RaycastHit hit = new RaycastHit();
					Vector3 extinguishDirection = position - _extinguisher.transform.position;
					bool isHit = Physics.Raycast(_extinguisher.transform.position, extinguishDirection, out hit, _extinguisher.extinguishingDistance, layerMask2);
					Debug.DrawLine(_extinguisher.transform.position, hit.point);
					
					// A miss, a hit on the target itself, or a hit on anything outside the Vehicle
					// layer counts as a clear line; only another vehicle blocks.
					if(!isHit || (isHit && (hit.collider.gameObject == burningObject.gameObject || hit.collider.gameObject.layer != LayerMask.NameToLayer("Vehicle")))) {
						position.y = _fireman.transform.position.y;
						float distance = (position - _fireman.transform.position).magnitude;
						
						// With useAlternativeDistance the range is a band from minDistance
						// (inclusive) to maxDistance (exclusive) instead of the extinguisher's own
						// range. Example: min 3 and max 8 accept 3 but not 8.
						if (distance < _extinguisher.extinguishingDistance && !burningObject.extinguishMethod.useAlternativeDistance) {
							ChangeTaskToThis();
						}
						else if (distance < burningObject.extinguishMethod.maxDistance && distance >= burningObject.extinguishMethod.minDistance && burningObject.extinguishMethod.useAlternativeDistance) {
							ChangeTaskToThis();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns true when each component of the offset is strictly within half of size, treating
	/// size as a box centred on the target. Example: size (4,2,4) accepts (1.9,0.5,-1) but not
	/// (2,0,0).
	/// </summary>
	bool CollisionCheck(Vector3 vector, Vector3 size) {
		float x = Mathf.Abs(vector.x), y = Mathf.Abs(vector.y), z = Mathf.Abs(vector.z);
		
		if (size.x / 2 > x && size.y / 2 > y && size.z / 2 > z) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Besides taking both task slots, this stops the agent so the fireman does not walk on toward
	/// the MoveTo target.
	/// </summary>
	void ChangeTaskToThis() {
		_fireman.CurrentTask = this;
		_fireman.NextTask = null;
		_agent.Stop();
	}
	
	/// <summary>
	/// Undoes Begin and the aiming step: rotation goes back to the agent, the skill factor returns
	/// to neutral, and the cleared target lets the aiming step run again if this task resumes.
	/// </summary>
	public override void End() {
		base.End();
		_agent.StopRotation = false;
		_extinguisher.SkillModifier = _noModifier;
		_extinguisher.target = null;
		_animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
	}
}
