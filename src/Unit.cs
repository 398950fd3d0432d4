/*
 * Base class for selectable units. It copies navigation tuning values into a movement agent and
 * tracks the current and queued task, selection, click bursts, overlap with fire trucks and hiding
 * inside rooms. Awake creates and configures the agent only when the mission container has current
 * mission data. Start adds the unit to the static allUnits list and OnDestroy removes it.
 * SendCommand plays effects and feedback, then dispatches the command by name with SendMessage, so
 * any component method named after a CommandType value receives the parameter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Unit : MonoBehaviour
{
    /// <summary>
    /// Pairs a command type with the parameter used by default. The base GetAvailableCommands
    /// always leaves that parameter null.
    /// </summary>
    public class Command
    {
        public CommandType type;
        public CommandParameter defaultParameter;

        public Command(CommandType type, CommandParameter defaultParameter)
        {
            this.type = type;
            this.defaultParameter = defaultParameter;
        }
    }

    
    /// <summary>
    /// Static registry shared by every unit. Entries are added in Start and removed in OnDestroy.
    /// </summary>
    public static List<Unit> allUnits = new List<Unit>();
    
    public float radius;
    public float maxSpeed;
    public float acceleration;
    public float angularSpeed;
    public float stoppingDistance;
    public float height;
    public bool IsGoingBackToStation
    {
        get;
        set;
    }

    /// <summary>
    /// Assigned in InitNavigationAgent during Awake. It stays null if Awake returned early, and
    /// GetMovementAgent then returns null.
    /// </summary>
    protected IMovementAgent agent;
    public CommandType[] availableCommandTypes;

    [HideInInspector]
    public bool isPressed;

    [SerializeField]
    protected GameObject selectionIndicator;

    [HideInInspector]
    public bool isColliding;
    [HideInInspector]
    public Unit collidingWith;

    private UnitTask _currentTask;
    private UnitTask _nextTask;
    private int _unitClickAmount;

    public SelectionSystem.WaypointSystem waypointSystem;
    [HideInInspector]
    public bool followingWaypoint = false;

    /// <summary>
    /// Builds one Command per entry in availableCommandTypes, in the same order, each with a null
    /// default parameter. Subclasses override this to supply parameters.
    /// </summary>
    public virtual Command[] GetAvailableCommands()
    {
        List<Command> commands = new List<Command>();
        foreach (CommandType type in availableCommandTypes)
        {
            commands.Add(new Command(type, null));
        }
        return commands.ToArray();
    }

    /// <summary>
    /// Copies the inspector tuning values onto the agent, then reports the result of agent.Init().
    /// It returns false without touching anything when no agent exists.
    /// </summary>
    protected virtual bool SetNavigationAgent()
    {
        if (agent == null) return false;
        agent.Radius = this.radius;
        agent.Speed = this.maxSpeed;
        agent.Acceleration = this.acceleration;
        agent.AngularSpeed = this.angularSpeed;
        agent.StoppingDistance = this.stoppingDistance;
        agent.Height = this.height;
        return agent.Init();
    }

    public virtual bool Selected
    {
        get
        {
            return selectionIndicator.activeInHierarchy;
        }
        set
        {
            // The indicator is toggled only on a real change. Every assignment of true still sets
            // isPressed and plays the stand-by voice, and OnSelected runs on every assignment,
            // even one that leaves the state unchanged.
            if (selectionIndicator.activeInHierarchy != value)
            {
                selectionIndicator.SetActive(value);
            }
            if (value)
            {
                isPressed = true;
                //Call on stand by voice every time a unit is selected
                SoundManager.Instance.PlayVoice(SoundManager.VoiceEvent.StandBy);
            }

            OnSelected(value);
        }
    }

    public UnitTask CurrentTask
    {
        get { return _currentTask; }
        // Target pointers refresh only when the task changes. End and Begin still run when the
        // same task is assigned again, so reassigning a task restarts it. The old task always ends
        // before the new one begins.
        set
        {
            if (_currentTask != value)
            {
                SelectionSystem.Instance.UpdateTargetPointers();
            }
            if (_currentTask != null)
            {
                _currentTask.End();
            }
            _currentTask = value;
            if (_currentTask != null)
            {
                _currentTask.Begin();
            }
        }
    }

    public UnitTask NextTask
    {
        get { return _nextTask; }
        // Replacing a queued task notifies the old one through NextTaskEnd, unless it has already
        // become the current task.
        set
        {
            if (_nextTask != null && _nextTask != _currentTask)
            {
                _nextTask.NextTaskEnd();
            }

            _nextTask = value;
        }
    }

    /// <summary>
    /// The amount of times the user has clicked on the unit.
    /// </summary>
    public int UnitClickAmount
    {
        get
        {
            return _unitClickAmount;
        }
        set
        {
            _unitClickAmount = value;
			
			//This is to make the function SetClickAmountToZero get called after 500ms from when the value was last set.
			if ( !IsInvoking( "SetClickAmountToZero" ) )
			{
				Invoke( "SetClickAmountToZero", 0.5f );
			}
        }
    }

    /// <summary>
    /// Writes the field directly so that no new reset gets scheduled.
    /// </summary>
    public void SetClickAmountToZero()
    {
        _unitClickAmount = 0;
    }

    protected virtual void OnSelected(bool selected) 
    {

    }

    /// <summary>
    /// Overrides should call this base version, since it creates the agent. Without a mission
    /// container it logs an error. Without current mission data it returns silently. In both cases
    /// agent stays null.
    /// </summary>
    protected virtual void Awake()
    {
        IsGoingBackToStation = false;
        MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
        if (missionContainer == null)
        {
            Debug.LogError("Cannot find MissionContainer");
            return;
        }
        AccidentData missionData = missionContainer.GetCurrentMissionInstanceData();
        if (missionData == null)
        {
            return;           
        }
        
        InitNavigationAgent();
        if (!SetNavigationAgent())
        {
            Debug.Log("Something went wrong initializing Navigation agent!");
        }
	}

    /// <summary>
    /// Reuses an existing component of the type chosen by NavigationType and adds one only when
    /// none is present, so repeated calls do not stack components.
    /// </summary>
    protected virtual void InitNavigationAgent()
    {
        var agentType = NavigationType.Instance.GetNavigationAgentType();
        agent = GetComponent(agentType) as IMovementAgent;
        if (agent == null)
            agent = gameObject.AddComponent(agentType) as IMovementAgent;
    }

    protected virtual void Start()
    {
        allUnits.Add(this);
        selectionIndicator.SetActive(false);
    }

    /// <summary>
    /// Deselects the unit and releases the camera from this unit's CameraAnchor child.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (SelectionSystem.Instance != null)
            SelectionSystem.Instance.DeselectSpecificUnit(this);
        maxCamera.Instance.ResetTarget(transform.FindByName("CameraAnchor"));
    }

    protected virtual void OnDestroy()
    {
        if (SelectionSystem.Instance != null)
            SelectionSystem.Instance.DeselectSpecificUnit(this);
        allUnits.Remove(this);
    }

	/// <summary>
	/// Only colliders whose parent carries a Room report entry to that room.
	/// </summary>
	private void OnTriggerEnter(Collider col)
	{
		if (col.transform.parent != null && col.transform.parent.GetComponent<Room>())
		{
			if ( (col.transform.parent.GetComponent<Room>() ) != null )
				col.transform.parent.GetComponent<Room>().UnitEnter(this);
		}
	}

	private void OnTriggerExit (Collider col)
	{
		if (col.transform.parent != null && col.transform.parent.GetComponent<Room>())
		{
			if ( (col.transform.parent.GetComponent<Room>() ) != null )
				col.transform.parent.GetComponent<Room>().UnitExit(this);
		}

	}

    /// <summary>
    /// Each frame of overlap with a FireTruck restarts a 0.5 s timer, so isColliding clears 0.5 s
    /// after the last overlapping frame. Units that are neither Fireman nor SpecialUnit never set
    /// it.
    /// </summary>
    void OnTriggerStay(Collider col)
    {
        if ((this is Fireman) || (this is SpecialUnit))  // Only fireman and special units can be inside of the clicktarget for trucks
        {
            Unit unitComp = col.gameObject.GetComponent<Unit>();
            if (unitComp != null && unitComp is FireTruck)
            {
                isColliding = true;
                collidingWith = unitComp;
                if (IsInvoking("RemoveCollision"))
                    CancelInvoke("RemoveCollision");
                Invoke("RemoveCollision", 0.5f);
            }
        }
    }

    void RemoveCollision()
    {
        isColliding = false;
        collidingWith = null;
    }

    /// <summary>
    /// Non-null exactly while the unit is hidden through InHiddenRoom. It holds each child
    /// renderer's enabled flag by index, in GetComponentsInChildren order.
    /// </summary>
    private bool[] savedRendererStates;
    private bool m_inHiddenRoom = false;
    public bool InHiddenRoom
    {
        get{ return m_inHiddenRoom; }
        set
        {
            m_inHiddenRoom = value;

            if (! value)
            {
                if (savedRendererStates != null)
                {
                    Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();

                    // Restoring relies on the child renderers still being the same ones, in the
                    // same order, as when the states were saved.
                    for (int i = 0; i < savedRendererStates.Length;i ++)
                    {
                        renderers[i].enabled = savedRendererStates[i];
                    }

                    savedRendererStates = null;
                }
            }
            else
            {
                // States are saved only when none are held yet. A second hide would otherwise
                // overwrite the saved flags with the all-false values it just set.
                if (savedRendererStates == null)
                {
                    Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
                    savedRendererStates = new bool[renderers.Length];
                    for (int i = 0; i < renderers.Length;i ++)
                    {
                        savedRendererStates[i] = renderers[i].enabled;
                        renderers[i].enabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Static, so one effect instance is shared by all units. It plays at param.point on MoveTo.
    /// </summary>
    public static ParticleSystem moveCommandEffect;

    public virtual void SendCommand(CommandType type, CommandParameter param)
    {
        //move effect
        if (type == CommandType.MoveTo)
        {
            ParticleHelper.PlayMoveEffect(moveCommandEffect, param.point);
        }

        if (param.showFeedback)
        {
            ShowCommandFeedBack(type);
        }

        // Calls the method named after the enum value, for example Extinguish(CommandParameter),
        // on every component of this GameObject. A missing receiver is not an error.
        SendMessage(type.ToString(), param, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Three command types get a specific voice line and an action log message. Every other type
    /// plays only the Confirm voice and logs nothing.
    /// </summary>
    private void ShowCommandFeedBack(CommandType type)
    {
        string action = string.Empty;
        SoundManager.VoiceEvent soundEvent = SoundManager.VoiceEvent.Confirm;

        switch (type)
        {
            case CommandType.TransportToHospital:
                action = Language.Get("ACTIONMESSAGE_TRANSPORT_TO_HOSPITAL_01", "ActionLog");
                soundEvent = SoundManager.VoiceEvent.TransportPatient;
                break;
            case CommandType.RefillWater:
                action = Language.Get("ACTIONMESSAGE_LEAVING_SCENE_01", "ActionLog");
                soundEvent = SoundManager.VoiceEvent.RefillWater;
                break;
            case CommandType.PlaceHoseCoupler:
                action = Language.Get("ACTIONMESSAGE_SETTING_UP_01", "ActionLog");
                soundEvent = SoundManager.VoiceEvent.SetupCoupler;
                break;
            default:
                // Play Confirm sound for the rest
                SoundManager.Instance.PlayVoice(SoundManager.VoiceEvent.Confirm);
                return;
        }
        SoundManager.Instance.PlayVoice(soundEvent);
        ActionLog.Instance.ShowAction( action, ActionLog.Type.Default );

    }

	/// <summary>
	/// Carries the target data for a command. id defaults to -1 and showFeedback defaults to true.
	/// </summary>
	public class CommandParameter
	{
        public Vector3 point;
        public GameObject target;
        public Type containerPickupObjectType;
        public int id;
        public int showAmount = 1; //only used for examination: show radial chart or show info card
        public bool showFeedback = true;

		public CommandParameter(Vector3 point, GameObject target, int id = -1, Type containerPickupObjectType = null, int showAmount = 1)
        {
            this.point = point;
            this.target = target;
            this.containerPickupObjectType = containerPickupObjectType;
            this.id = id;
            this.showAmount = showAmount;

        }

        /// <summary>
        /// Copies every field except showFeedback, which falls back to its default of true.
        /// </summary>
        public CommandParameter(CommandParameter commandParameter)
        {
            this.point = commandParameter.point;
            this.target = commandParameter.target;
            this.containerPickupObjectType = commandParameter.containerPickupObjectType;
            this.id = commandParameter.id;
            this.showAmount = commandParameter.showAmount;
            this.wayPoint = commandParameter.wayPoint;
            this.WaypointSystem = commandParameter.WaypointSystem;
        }

        public SelectionSystem.WaypointSystem WaypointSystem;
        public bool wayPoint = false;
    }

    public enum CommandType
    {
        MoveTo,
        Extinguish,
        SetupSupplyhose,
        SetupFirehose,
        PutInContainer,
        PickUp,
        PutOnGround,
        GetInVehicle,
        Examine,
        UseHydraulicRescueTool,
        Triage,
        Treat,
        TakeOtherEndOfStretcher,
        PutPatientOnStretcher,
        ExitPersonnel,
        TransportToHospital,
        TriageVehicle,
        ExtractVictimFromVehicle,
        AttachHoseToSupply,
        AttachHoseToCoupler,
        DetachHoseFromSupply,
        DetachHoseFromCoupler,
        PlaceHoseCoupler,
        RefillWater,
        ReturnToStation,
        EnableSiren,
        DisableSiren,
        MastUp,
        MastDown,
        MastCommandUp,
        MastCommandDown
    }

    public IMovementAgent GetMovementAgent()
    {
        return agent;
    }

    /// <summary>
    /// Searches within 5 units for a walkable position on the agent's WalkableMask. The point must
    /// have a value, because .Value throws on null. The result is whatever the navigation system
    /// returns.
    /// </summary>
    public Vector3? GetPositionOnGround(Vector3? point)
    {
        float maxDistance = 5.0f;
        IMovementAgent movementAgent = GetMovementAgent();
        INavigationSystem navigationSystem = NavigationType.Instance.NavigationSystem;

        Vector3? position = navigationSystem.GetClosestWalkablePosition(point.Value, movementAgent.WalkableMask, maxDistance);
        return position;
    }
}
