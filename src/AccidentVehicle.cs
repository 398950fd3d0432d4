using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A crashed vehicle with victims in its seats: it is examined, triaged and cut open in that order
/// before the victims can be extracted.
/// </summary>
public class AccidentVehicle : TaskTarget {

	public Transform[] examinePoints;
	public Transform[] jawsUsagePoints;
	public bool hasBeenExamined;
	public bool hasBeenTriaged;
	public bool hasBeenOpened;

	public bool hasPassengers {
		get { return GetVictimCount() > 0; }
	}

	/// <summary>
	/// Victims are the patients below the vehicle that still sit in a seat.
	/// </summary>
	private List<AbstractPatient> GetVictims() {
		return new List<AbstractPatient>(GetComponentsInChildren<AbstractPatient>()).FindAll(patient => patient.Seating);
	}

	public int GetVictimCount() {
		return GetVictims().Count;
	}

	public Transform GetExaminePointNearestTo(Vector3 position) {
		return GetNearest(examinePoints, position);
	}

	public Transform GetJawsUsagePointNearestTo(Vector3 position) {
		return GetNearest(jawsUsagePoints, position);
	}

	private Transform GetNearest(Transform[] points, Vector3 position) {
		Transform nearest = null;
		foreach(Transform point in points) {
			if(!nearest || Vector3.Distance(point.position, position) < Vector3.Distance(nearest.position, position)) {
				nearest = point;
			}
		}
		return nearest;
	}

	public void Investigated() {
		hasBeenExamined = true;
		Accident accident = Accident.GetRelatedAccident(this);
		if(accident) {
			accident.AreVehiclesExamined();
		}
	}

	/// <summary>
	/// Triaging the vehicle triages every victim in it.
	/// </summary>
	public void Triaged() {
		hasBeenTriaged = true;
		foreach(AbstractPatient victim in GetVictims()) {
			victim.Triaged = true;
		}
	}

	public void CutWithJaws() {
		hasBeenOpened = true;
		Accident accident = Accident.GetRelatedAccident(this);
		if(accident) {
			accident.AreVehiclesExtracted();
		}
	}

	public void Reset() {
		hasBeenExamined = false;
		hasBeenTriaged = false;
		hasBeenOpened = false;
		IsTargetedBy = null;
	}
}
