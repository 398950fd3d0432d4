/*
 * Builds the mission objective announcements and marks them complete when the accident reports
 * progress. Start finds the scene's AccidentVehicle objects and then creates the examine,
 * extricate, fire and treat objectives, each only when the mission has burning objects, patients
 * or accident vehicles. Each objective created subscribes an update handler to the matching
 * Accident event, and that handler calls UpdateObjectiveAnnouncement with true. The examine and
 * extricate handlers recheck every vehicle before completing. State lives in static fields, and
 * OnDestroy unsubscribes all four handlers.
 */
using UnityEngine;

public class MissionObjectives : MonoBehaviour
{
    /// <summary>
    /// Objects returned by Announcements.CreateObjective, kept so the matching handler can later
    /// mark its objective complete.
    /// </summary>
    private static GameObject _fireObjective;
    private static GameObject _treatObjective;
    private static GameObject _examineObjective;
    private static GameObject _extricateObjective;
    /// <summary>
    /// All accident vehicles in the scene, used by the examine and extricate checks.
    /// </summary>
    private static Object[] _accidentVehicles;
    /// <summary>
    /// One accident vehicle, used only to test whether any exists.
    /// </summary>
    private static Object _accidentVehicle;

    /// <summary>
    /// Types of mission objectives.
    /// </summary>
    public enum ObjectiveType
    {
        Fire,
        Treat,
        Examine,
        Extricate
    }

    /// <summary>
    /// Objective data struct
    /// </summary>
    public struct ObjectiveInfo
    {
        public string headline;
        public string description;
        public ObjectiveType type;
    }
    #region Unity methods

    void Awake()
    {
    }

    void Start()
    {
        // The vehicle lookups must run first because the examine and extricate objectives depend
        // on them.
        _accidentVehicle = FindObjectOfType(typeof(AccidentVehicle));
        _accidentVehicles = FindObjectsOfType(typeof(AccidentVehicle));

        CreateExamineObjective();
        CreateExtricateObjective();
        CreateFireObjective();
        CreateTreatObjective();


    }

    void OnDestroy()
    {
        // Removing a handler that was never added has no effect, so all four can be removed
        // whichever objectives were created.
        Accident.AllFiresExtinguished -=  new System.Action(UpdateFireObjective);
        Accident.AllPatientsRescued -= new System.Action(UpdateTreatObjective);
        Accident.AllVehiclesExamined -= new System.Action(UpdateExamineObjective);
        Accident.AllVehiclesExtracted -= new System.Action(UpdateExtricateObjective);
    }

    #endregion

    #region Private methods

    #region ObjectiveCreation
    /// <summary>
    /// Creates the fire objective if the current mission has burning objects.
    /// </summary>
    private void CreateFireObjective()
    {
        var missionContainer = GameManager.Instance.GetMissionContainer();

        if (missionContainer == null)
        {
            return;
        }
        // The fire objective is created only when the current mission has at least one burning
        // object.
        if (missionContainer != null &&
            missionContainer.GetCurrentMissionInstanceData().BurningObjects.Count > 0)
        {
            string headline = Language.Get("OBJECTIVE_FIRE_HEADLINE", "Objectives");
            string description = Language.Get("OBJECTIVE_FIRE_DESCRIPTION", "Objectives");

            // type is not set here, so it keeps its default value, Fire, the enum's first member.
            ObjectiveInfo info = new ObjectiveInfo
            {
                headline = headline,
                description = description
            };

            _fireObjective = Announcements.Instance.CreateObjective(info);
            Accident.AllFiresExtinguished += UpdateFireObjective;
        }
        else if (missionContainer == null)
        {
            Debug.LogWarning("The MissionContainer seems to be missing...");
        }

    }

    /// <summary>
    /// Creates the treat objective
    /// </summary>
    private void CreateTreatObjective()
    {
        string headline = Language.Get("OBJECTIVE_TREAT_HEADLINE", "Objectives");
        string description = Language.Get("OBJECTIVE_TREAT_DESCRIPTION", "Objectives");

        MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();

        // The treat objective appears only if the mission lists at least one patient.
        if (missionContainer.GetCurrentMissionInstanceData().Patients.Count > 0)
        {

            ObjectiveInfo info = new ObjectiveInfo
            {
                headline = headline,
                description = description,
                type = ObjectiveType.Treat
            };

            _treatObjective = Announcements.Instance.CreateObjective(info);

            Accident.AllPatientsRescued += UpdateTreatObjective;
        }
    }

    /// <summary>
    /// Creates the examine objective
    /// </summary>
    private void CreateExamineObjective()
    {
        string headline = Language.Get("OBJECTIVE_EXAMINE_HEADLINE", "Objectives");
        string description = Language.Get("OBJECTIVE_EXAMINE_DESCRIPTION", "Objectives");

        // Both vehicle objectives need at least one AccidentVehicle in the scene.
        if (_accidentVehicle != null)
        {
            ObjectiveInfo info = new ObjectiveInfo
            {
                headline = headline,
                description = description,
                type = ObjectiveType.Examine
            };

            _examineObjective = Announcements.Instance.CreateObjective(info);

            Accident.AllVehiclesExamined += UpdateExamineObjective;
        }
    }

    /// <summary>
    /// Creates the extricate objective
    /// </summary>
    private void CreateExtricateObjective()
    {
        string headline = Language.Get("OBJECTIVE_EXTRICATE_HEADLINE", "Objectives");
        string description = Language.Get("OBJECTIVE_EXTRICATE_DESCRIPTION", "Objectives");

        if (_accidentVehicle != null)
        {
            ObjectiveInfo info = new ObjectiveInfo
            {
                headline = headline,
                description = description,
                type = ObjectiveType.Extricate
            };

            _extricateObjective = Announcements.Instance.CreateObjective(info);

            Accident.AllVehiclesExtracted += UpdateExtricateObjective;
        }
    }

    #endregion
    #region ObjectiveUpdate
    /// <summary>
    /// Updates the fire objective.
    /// </summary>
    private void UpdateFireObjective()
    {
        Announcements.Instance.UpdateObjectiveAnnouncement(true, _fireObjective);
    }

    /// <summary>
    /// Updates the treat objective.
    /// </summary>
    private void UpdateTreatObjective()
    {
        Announcements.Instance.UpdateObjectiveAnnouncement(true, _treatObjective);
    }

    /// <summary>
    /// Updates the examine objective.
    /// </summary>
    private void UpdateExamineObjective()
    {
        // The objective stays open until every vehicle is examined: with two vehicles and only one
        // examined, the method returns and waits for the event to fire again.
        foreach (AccidentVehicle accident in _accidentVehicles)
        {
            if (accident.hasBeenExamined == false)
            {
                // Some of the vehicles hasn't been examined yet, cant do anything
                return;
            }
        }
        Announcements.Instance.UpdateObjectiveAnnouncement(true, _examineObjective);
    }

    /// <summary>
    /// Updates the extricate objective.
    /// </summary>
    private void UpdateExtricateObjective()
    {
        foreach (AccidentVehicle accident in _accidentVehicles)
        {
            // A vehicle counts as done if it has been opened or has no passengers: an unopened
            // empty vehicle does not block completion.
            if (accident.hasBeenOpened == false && accident.hasPassengers)
            {
                // Some of the vehicles hasn't been extricated yet, cant do anything
                return;
            }
        }
        Announcements.Instance.UpdateObjectiveAnnouncement(true, _extricateObjective);
    }



    #endregion
    #endregion

}
