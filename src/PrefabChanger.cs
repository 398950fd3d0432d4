using UnityEngine;

/// <summary>
/// Swaps the model shown for a patient, e.g. the seated model for the one lying on the ground, and
/// hands the new model's renderer, collider and points to the patient.
/// </summary>
public class PrefabChanger : MonoBehaviour {

	public GameObject defaultPrefab;
	private GameObject _model;

	void Start() {
		SetDefaultPrefab();
	}

	public void SetDefaultPrefab() {
		SetPrefab(defaultPrefab);
	}

	/// <summary>
	/// A null prefab only removes the current model.
	/// </summary>
	public void SetPrefab(GameObject prefab) {
		if(_model) {
			Destroy(_model);
			_model = null;
		}
		if(!prefab) {
			return;
		}
		_model = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
		_model.transform.parent = transform;

		AbstractPatient patient = GetComponent<AbstractPatient>();
		patient.SetRenderer(_model.GetComponentInChildren<Renderer>());
		patient.SetCollider(_model.GetComponentInChildren<Collider>());
		Transform node = _model.transform.FindByName("TriageIconNode");
		if(node) {
			patient.SetTriageIconNode(node);
		}
		patient.SetTriagePoint(_model.transform.FindByName("TriagePoint"));
		patient.SetHealPoint(_model.transform.FindByName("HealPoint"));
		patient.Init();
	}
}
