using UnityEngine;

/// <summary>
/// A seat in an accident vehicle; the patient below it is seated here until extracted.
/// </summary>
public class Seat : MonoBehaviour {

	public Transform extractAnimationPoint;
	public Transform extractedVictimLocation;

	void Start() {
		AbstractPatient patient = GetComponentInChildren<AbstractPatient>();
		if(patient) {
			patient.Seating = this;
		}
	}
}
