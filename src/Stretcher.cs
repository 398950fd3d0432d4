/*
 * Extends CarryableObject into a stretcher that a second firefighter can help carry and that can
 * hold one patient. Setting SecondCarrier links that firefighter both ways and, the first time,
 * groups both carriers into a special unit. Setting PatientCarried hides the patient object and
 * shows carryPatient's renderer. Update keeps the second carrier on secondCarrierNode and the
 * patient on the stretcher each frame, and the animation names and offered commands change with
 * whether either is present.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stretcher : CarryableObject {
  /// <summary>
  /// The other firefighter that is also carrying the stretcher.
  /// </summary>
  private Fireman _secondCarrier;
  public Transform secondCarrierNode;

  /// <summary>
  /// The second firefighter carrying this stretcher (if any).
  /// </summary>
  public Fireman SecondCarrier {
    get {
      return _secondCarrier;
    }
    // The old carrier's back link is cleared before the new one is set. The special unit is made
    // only when none exists yet, at Carrier's position, so Carrier must be set first. Setting null
    // leaves an existing special unit in place.
    set {
      if (_secondCarrier != value) {
        if (_secondCarrier) {
          _secondCarrier.OtherCarriedObject = null;
        }
        _secondCarrier = value;
        if (_secondCarrier) {
          _secondCarrier.OtherCarriedObject = this;
        }
        if (specialUnit == null && _secondCarrier) {
          
          CreateSpecialUnit(Carrier.transform.position);
          var children = new List<Transform>();
          children.Add(_secondCarrier.transform);
          children.Add(Carrier.transform);
          specialUnit.Initialize(children, Carrier);
          var selectionSystem = SelectionSystem.Instance;
          if (selectionSystem.CheckIfSpecificUnitIsSelected(Carrier) || selectionSystem.CheckIfSpecificUnitIsSelected(_secondCarrier)) {
            SelectionSystem.Instance.InvokeSelectSpecificUnit(specialUnit, 0.01f); //selecterer den igen så den får nye commands.
          }
        }
      }
    }
  }
  private AbstractPatient _patientCarried;

  public GameObject carryPatient;

  public AbstractPatient PatientCarried {
    get {
      return _patientCarried;
    }
    set {
      if (_patientCarried != value) {
        // A replaced patient is deactivated. The new one is also hidden after
        // PutPatientOnStretchers, and carryPatient's renderer shows it on the stretcher.
        if (_patientCarried) {
          _patientCarried.gameObject.SetActive(false);
        }
        _patientCarried = value;
        if (_patientCarried) {
          #region Hack the eyes!
          _patientCarried.PutPatientOnStretchers();
          _patientCarried.gameObject.SetActive(false);
          #endregion
          carryPatient.renderer.enabled = true;
        } else {
          carryPatient.renderer.enabled = false;
        }

      }
    }
  }

  protected override void Awake() {
    base.Awake();
    // carryPatient must be assigned, since it is used here without a check.
    carryPatient.renderer.enabled = false;
  }

  void Update() {
    if (SecondCarrier) {
      SecondCarrier.transform.position = secondCarrierNode.position;
      SecondCarrier.transform.rotation = secondCarrierNode.rotation;
    }
    if (_patientCarried) {
      _patientCarried.transform.position = transform.position;
      _patientCarried.transform.rotation = transform.rotation;
    }
  }

  public string loadedCarryAnimation;
  public string loadedIdleAnimation;

  protected override string CarryAnimationName { //We add this in case we need to be able to change the animations.
    get {
      if (PatientCarried || SecondCarrier) {
        return loadedCarryAnimation;
      }
      return _carryAnimationName;
    }
  }

  protected override string IdleAnimationName {
    get {
      if (PatientCarried || SecondCarrier) {
        return loadedIdleAnimation;
      }
      return _idleAnimationName;
    }
  }

  public override Unit.Command[] GetAvailableCommandsInStorage() {
    // A stretcher holding a patient offers no commands while it is stored.
    if (PatientCarried) {
      return new Unit.Command[] {
      };
    }
    return base.GetAvailableCommandsInStorage();
  }

  public override Unit.Command[] GetAvailableCommandsWhenCarried() {
    var commands = new List<Unit.Command>();
    // With a patient aboard, commands are offered only once both carriers are present.
    if (PatientCarried) {
      if (SecondCarrier) {
        commands.Add(new Unit.Command(Unit.CommandType.MoveTo, null));
        commands.Add(new Unit.Command(Unit.CommandType.PutInContainer, null));
      }
    } else {
      commands.Add(new Unit.Command(Unit.CommandType.PutInContainer, null));
      commands.Add(new Unit.Command(Unit.CommandType.MoveTo, null));
      commands.Add(new Unit.Command(Unit.CommandType.PutPatientOnStretcher, null));
    }
    return commands.ToArray();
  }

  public override void Place(CarryableObjectContainer storage) {
    // The second carrier is released before base.Place runs.
    SecondCarrier = null;
    base.Place(storage);
    // lastStorage is read after base.Place runs. When it is the same storage, its truck is
    // updated; otherwise only the truck above the new storage is updated.
    var ft = lastStorage.transform.GetComponentInParents<FireTruck>();
    if (ft != null) {
      if (storage == lastStorage) {
        ft.UpdateEvent();
      }
      else {
        ft = storage.transform.GetComponentInParents<FireTruck>();
        if (ft != null) {
          ft.UpdateEvent();
        }
      }
    }
    else {
      ft = storage.transform.GetComponentInParents<FireTruck>();
      if (ft != null) {
        ft.UpdateEvent();
      }
    }
  }
}
