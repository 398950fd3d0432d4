/*
 * Creates and tracks one triage icon per patient. It hears every new patient through the static
 * PatientCreated event, instantiates the prefab loaded once from Resources, parents it under this
 * object and binds it. It keeps the dictionary key in step when a legacy patient is replaced, and
 * destroys an icon when the icon reports that its patient is gone.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriageIcons : MonoBehaviour
{
    private const string PathToTriageIconPrefab = "GUI/TriageIcon";
	private GameObject _triageIconPrefab;

    private Dictionary<AbstractPatient, TriageIcon> _triageIcons = new Dictionary<AbstractPatient, TriageIcon>();

    private void Awake()
    {
        RegisterEventHandlers();
    }

    private void OnDestroy()
    {
        UnregisterEventHandlers();
    }

    private void RegisterEventHandlers()
    {
        AbstractPatient.PatientCreated += AddTriageIcon;
    }

    private void UnregisterEventHandlers()
    {
        AbstractPatient.PatientCreated -= AddTriageIcon;
    }

    public void AddTriageIcon(AbstractPatient patient)
    {
        // A patient that already has an icon is ignored.
        if (!_triageIcons.ContainsKey(patient))
        {
            var triageIconObject = CreateNewTriageIcon();
            var triageIcon = triageIconObject.GetComponent<TriageIcon>();
            
            //error handling
            if (triageIcon == null)
            {
                Debug.LogError("Script called FloatingIcon was not found from TriageIconPrefab. Make sure you are using a correct prefab.");
                Destroy(triageIconObject);
                return;
            }

			//set up new triage icon
			triageIcon.transform.parent = transform;
			triageIcon.transform.localScale = Vector3.one;
			triageIcon.transform.localPosition = Vector3.zero;
            // Cleared before SetPatient, whose SetInjuryState reads Active, so the first sprite
            // starts switched off.
            triageIcon.Active = false;
            triageIcon.SetPatient(patient);

            triageIcon.DestroyIcon += DestroyTriageIcon;

            if (patient is LegacyPatient)
            {
                (patient as LegacyPatient).PatientUpdated += HandlePatientUpdated;
            }
            
            _triageIcons.Add(patient, triageIcon);
        }
    }

    private void HandlePatientUpdated(LegacyPatient oldPatient, LegacyPatient newPatient)
    {
        // Moves the icon to the new patient's key and moves this handler along with it, so later
        // destroy events find the entry.
        if (_triageIcons.ContainsKey(oldPatient))
        {
            var icon = _triageIcons[oldPatient];
            _triageIcons.Remove(oldPatient);
            _triageIcons.Add(newPatient, icon);

            oldPatient.PatientUpdated -= HandlePatientUpdated;
            newPatient.PatientUpdated += HandlePatientUpdated;
        }
    }

    public void DestroyTriageIcon(AbstractPatient patient)
    {
        if (_triageIcons.ContainsKey(patient))
        {
            _triageIcons[patient].DestroyIcon -= DestroyTriageIcon;

            // Unity's equality test also catches icons whose object was already destroyed
            // elsewhere.
            if (_triageIcons[patient] != null)
            {
                Destroy(_triageIcons[patient].gameObject);
            }

            _triageIcons.Remove(patient);
        }
    }

    private GameObject CreateNewTriageIcon()
    {
        return Instantiate(GetTriageIconPrefab()) as GameObject;
    }

    private Object GetTriageIconPrefab()
    {
		// The prefab is loaded from Resources on first use and cached for later icons.
		if (_triageIconPrefab == null)
        {
			_triageIconPrefab = Resources.Load(PathToTriageIconPrefab) as GameObject;
        }

        return _triageIconPrefab;
    }
}
