/*
 * A floating triage marker that follows one patient. SetPatient subscribes to the patient's
 * events: injury changes swap which colored child sprite is shown, triage shows the icon, being
 * put on stretchers hides it, and a node change moves its target. When the patient is destroyed,
 * the icon unhooks and raises DestroyIcon for its owner. A replaced legacy patient is rebound
 * through SetPatient.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TriageIcon : FloatingIcon
{
    //sprite names in IN_GAME_TRIAGE_ICON atlas
    private const string UninjuredSpriteName = "triage_green";
    /// <summary>
    /// Minor shares the green sprite with Uninjured, so both levels map to the same sprite object.
    /// </summary>
    private const string MinorSpriteName = "triage_green";
    private const string ModerateSpriteName = "triage_yellow";
    private const string SeriousSpriteName = "triage_red";
    private const string DeadSpriteName = "triage_black";

    private AbstractPatient _patient;
    private Dictionary<Injury, UISprite> _injurySprites = new Dictionary<Injury, UISprite>();

    /// <summary>
    /// Destroys this triage icon because the patient is destroyed.
    /// </summary>
    public event Action<AbstractPatient> DestroyIcon; 

    protected override void Awake()
    {
        if (!FindInjurySprites())
        {
            Debug.LogError("Could not found all needed triage icon sprites from gameObject's childred!");
            // Removes only this component when a sprite is missing; the base Awake still runs
            // afterwards.
            Destroy(this);
        }

        base.Awake();
    }

    private bool FindInjurySprites()
    {
        // Each sprite is looked up under this transform by its sprite-name constant, and all start
        // disabled until SetInjuryState picks one.
        var greenSprite = transform.FindComponent<UISprite>(UninjuredSpriteName);
        var yellowSprite = transform.FindComponent<UISprite>(ModerateSpriteName);
        var redSprite = transform.FindComponent<UISprite>(SeriousSpriteName);
        var blackSprite = transform.FindComponent<UISprite>(DeadSpriteName);
            
        if (!Toolkit.AreAllAttributesNotNull(greenSprite, yellowSprite, redSprite, blackSprite))
        {
            return false;
        }

        _injurySprites.Add(Injury.Uninjured, greenSprite);
        _injurySprites.Add(Injury.Minor, greenSprite);
        _injurySprites.Add(Injury.Moderate, yellowSprite);
        _injurySprites.Add(Injury.Serious, redSprite);
        _injurySprites.Add(Injury.Dead, blackSprite);
        
        greenSprite.enabled = false;
        yellowSprite.enabled = false;
        redSprite.enabled = false;
        blackSprite.enabled = false;

        return true;
    }

    private void HandlePatientDestroyed()
    {
        UnregisterEventHandlers(_patient);
        if (DestroyIcon != null) DestroyIcon(_patient);
    }

    public void SetPatient(AbstractPatient patient)
    {
        //if the patient is already set, remove all event handlers
        if (_patient != null)
        {
            // Unhooking the old patient keeps the icon bound to a single patient; without it,
            // events from the previous patient would still change this icon.
            UnregisterEventHandlers(_patient);
        }

        //set new patient
        _patient = patient;
        RegisterEventHandlers(patient);

        //init icon state
        SetInjuryState(_patient.InjuryLevel);
        // The icon follows the patient's triage node and is visible only if the patient was
        // already triaged.
        Target = _patient.triageIconNode.gameObject;
        Active = _patient.Triaged;
    }

    private void UnregisterEventHandlers(AbstractPatient patient)
    {
        patient.InjuryLevelChanged -= SetInjuryState;
        patient.PatientDestroyed -= HandlePatientDestroyed;
        patient.PatientTriaged -= ShowTriageIcon;
        patient.PatientPutOnStretchers -= HideTriageIcon;
        patient.TriageIconNodeChanged -= UpdateTarget;

        if (patient is LegacyPatient)
        {
            (patient as LegacyPatient).PatientUpdated -= HandlePatientUpdated;
        }
    }

    /// <summary>
    /// Replaces the bound patient with its successor; SetPatient unhooks the old one first.
    /// </summary>
    private void HandlePatientUpdated(LegacyPatient oldPatient, LegacyPatient newPatient)
    {
        SetPatient(newPatient);
    }

    private void RegisterEventHandlers(AbstractPatient patient)
    {
        patient.InjuryLevelChanged += SetInjuryState;
        patient.PatientTriaged += ShowTriageIcon;
        patient.PatientDestroyed += HandlePatientDestroyed;
        patient.PatientPutOnStretchers += HideTriageIcon;
        patient.TriageIconNodeChanged += UpdateTarget;

        if ( patient is LegacyPatient)
        {
            (patient as LegacyPatient).PatientUpdated += HandlePatientUpdated;
        }
    }

    private void UpdateTarget(Transform newIconNode)
    {
        Target = newIconNode.gameObject;
    }

    private void ShowTriageIcon()
    {
        Active = true;
    }

    private void HideTriageIcon()
    {
        Active = false;
    }

    /// <summary>
    /// Turns the previous sprite off before choosing the new one, which then takes the icon's
    /// Active flag, so a hidden icon switches level without showing.
    /// </summary>
    public void SetInjuryState(Injury injuryLevel)
    {
        //turn previous sprite off
        if (Sprite != null)
        {
            Sprite.enabled = false;
        }

        Sprite = _injurySprites[injuryLevel];

        //turn on if icon is active
        Sprite.enabled = Active;
    }
}
