/*
 * Handles vehicles that reach the station trigger. Instance lazily creates the scene's single
 * component, and a duplicate destroys itself in Awake. A truck going away for something has its
 * carried patients marked rescued, is deactivated and is queued; after 10 seconds Update
 * reactivates it, refills its water, sends it back to its starting point and announces the
 * arrival. A truck going back to the station only raises UnitReturnsToStation.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

public class EnterExitPoint : MonoBehaviour {

    private static EnterExitPoint _instance;

    public static EnterExitPoint Instance {
        get {
            // AddComponent runs Awake at once, which sets _instance before the getter returns.
            if (_instance == null) {
                var go = new GameObject("EnterExitPoint");
                go.AddComponent<EnterExitPoint>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Raised for each truck that enters the trigger while heading back to the station.
    /// </summary>
    public static event Action<Unit> UnitReturnsToStation;

    private Transform _patientTransformPoint;
    private Transform _refillPoint;

    private class ReturningVehicle {
        public float returnTimer;
        public FireTruck vehicle;
    }
    private List<ReturningVehicle> _returningVehicles = new List<ReturningVehicle>();

    private void Awake() {
        if (_instance == null)
            _instance = this;
        else {
            Debug.LogWarning("There can be only one EnterExitPoint in a scene at once.");
            Destroy(gameObject);
        }
    }

    private void Start() {
        // Optional child points; the getters below fall back to this object's own transform.
        _patientTransformPoint = transform.FindChild("TransportPatientPoint");
        _refillPoint = transform.FindChild("RefillWaterPoint");
    }

    public Transform GetPatientTransformPoint() {
        return _patientTransformPoint != null ? _patientTransformPoint : transform;
    }

    public Transform GetRefillPoint() {
        return _refillPoint != null ? _refillPoint : transform;
    }

    private void OnTriggerEnter(Collider col) {
        VehicleEnteredCollisionArea(col);
    }

    public void VehicleEnteredCollisionArea(Collider col) {
        var vehicle = col.GetComponent<FireTruck>();
        if (vehicle) {
            // A truck going away for something takes priority over one returning to the station.
            if (vehicle.GoingAwayForSomething) {
                VisitStation(vehicle);
            } else if (vehicle.IsGoingBackToStation) {
                ReturnToStation(vehicle);
            }
        }
    }

    private void VisitStation(FireTruck truck) {
        var stretchers = truck.ContainedStretchers();
        if (stretchers != null) {
            foreach (Stretcher s in stretchers) {
                // Patients on the truck's stretchers count as rescued and are taken off them.
                if (s.PatientCarried) {
                    s.PatientCarried.IsRescued = true;
                    s.PatientCarried = null;
                }
            }
        }

        var retVec = new ReturningVehicle();
        // Seconds until Update brings the truck back.
        retVec.returnTimer = 10f;
        retVec.vehicle = truck;
        _returningVehicles.Add(retVec);
        // The truck is deactivated at the end of the current frame, outside this trigger callback.
        StartCoroutine(DisableInTime(truck.gameObject));
    }

    private void ReturnToStation(FireTruck firetruck) {
        if (UnitReturnsToStation != null)
            UnitReturnsToStation(firetruck);
    }

    private IEnumerator DisableInTime(GameObject go) {
        yield return new WaitForEndOfFrame();
        go.SetActive(false);
    }

    private void Update() {
        // Timers run on unscaled-by-us Time.deltaTime, so a paused timescale also pauses the
        // countdown.
        for (int i = 0; i < _returningVehicles.Count; i++) {
            _returningVehicles[i].returnTimer -= Time.deltaTime;
            if (_returningVehicles[i].returnTimer <= 0f) {
                _returningVehicles[i].vehicle.gameObject.SetActive(true);

                WaterSupply supply = _returningVehicles[i].vehicle.gameObject.GetComponent<WaterSupply>();
                // Refills to the supply's starting amount before the truck reappears.
                if (supply) supply.waterAmount = supply.StartingWaterAmount;

                // Sends the truck back to the point recorded as GoAwayStartingPoint.
                _returningVehicles[i].vehicle.SendCommand(Unit.CommandType.MoveTo, new Unit.CommandParameter(_returningVehicles[i].vehicle.GoAwayStartingPoint, null, -1, null, 1));
                _returningVehicles[i].vehicle.Selected = false;
                _returningVehicles.RemoveAt(i);

                ActionLog.Instance.ShowAction(Language.Get("ACTIONMESSAGE_RETURNING_TO_SCENE_01", "ActionLog"), ActionLog.Type.Default);
                SoundManager.Instance.PlayVoice(SoundManager.VoiceEvent.Arrival);
            }
        }
    }
}
