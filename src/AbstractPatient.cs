/*
 * Base component for patients: health is clamped to 0–100, and an injury level is derived from it
 * by scanning the configured health ranges. While injured, health drains every frame, and
 * InjuryLevelChanged is raised whenever the derived level differs from the last one seen. Start
 * adds the instance to the static allPatients list, then runs Init and raises PatientCreated. Init
 * caches renderers and the collider, applies the current inside and hidden visuals, and moves a
 * full-health patient into an injured range. OnDestroy raises PatientDestroyed and removes the
 * instance from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbstractPatient : TaskTarget {

	/// <summary>
	/// Shared registry of every started patient; entries are added in Start and removed in
	/// OnDestroy.
	/// </summary>
	public static List<AbstractPatient> allPatients = new List<AbstractPatient>();

	[SerializeField]
		private float _health = 100;
	[SerializeField]
		private bool _hidden = false;
	[SerializeField]
		private bool _inside = false;
        private bool _isRescued = false;
	protected Seat _seating;

	public Transform triageIconNode;
	public Transform triagePoint;
	public Transform healPoint;
	public GameObject groundVersionPrefab;
	public Material insideMaterial;
	public Material outsideMaterial;
	public Renderer _patientRenderer;
	private Renderer[] _renderers;
	private Collider _collider;

	[SerializeField]
	private bool _triaged;
	/// <summary>
	/// Last level reported through InjuryLevelChanged; starting at Uninjured means the first drop
	/// into an injured range raises the event.
	/// </summary>
	private Injury _previousInjuryLevel = Injury.Uninjured;
	
	public static event System.Action<AbstractPatient>  PatientCreated;

	public event System.Action<Injury>					InjuryLevelChanged;
	public event System.Action							PatientDestroyed;
	public event System.Action							PatientTriaged;
	public event System.Action							PatientPutOnStretchers;
	public event System.Action<Transform>				TriageIconNodeChanged;
    
    
	public bool Hidden
	{
		get
		{
			return this._hidden;
		}
		// Only a real change calls HiddenChanged, which reads _renderers, so Init must have run
		// before this is set to a new value.
		set 
        {
			if (value != this._hidden)
                {
                    this._hidden = value;
                    HiddenChanged();
                }
        }
	}

	public bool Inside
    {
		get
		{
			return this._inside;
		}
		set
		{
			if (value != this._inside)
			{
				this._inside = value;
				InsideChanged();
			}
		}
	}
	
	public float Health
	{
		get
		{
			return this._health;
		}
		set
		{
			// Clamped into 0–100, so setting 120 stores 100 and setting -5 stores 0.
			this._health = Mathf.Min(Mathf.Max(0, value), 100);
		}
	}

	private Material[] _outsideMaterials;

	public virtual bool IsRescued{
		get{
			return this._isRescued;
		}
		set{
			this._isRescued = value;
		}
	}
	public virtual Seat Seating{
		get{
			return this._seating;
		}
		set{
			this._seating = value;
		}
	}
	public bool Triaged
	{
		get
		{
			return this._triaged;
		}
		set
		{
			this._triaged = value;

			// The event fires only when set to true; clearing the flag raises nothing.
			if (this._triaged)
			{
				if (this.PatientTriaged != null)
				{
					this.PatientTriaged();
				}
			}
		}
	}

	public Injury InjuryLevel
	{
		get
		{
			// Every threshold entry is checked and the last matching range wins; if none matches,
			// the result stays Uninjured.
			Injury level = Injury.Uninjured;
			
			foreach (var injuryThreshold in Config.InjuryThresholds)
			{
				if (this.Health.IsBetween(injuryThreshold.Value.First, injuryThreshold.Value.Second))
				{
					level = injuryThreshold.Key;
				}
			}

			return level;
		}
	}

    protected override void Awake()
    {
        base.Awake();
    }

    protected virtual void Start()
    {
        AbstractPatient.allPatients.Add(this);

        this.Init();

        // Raised after Init, so listeners see the patient with its renderers, collider and
        // starting health already set.
        if (AbstractPatient.PatientCreated != null)
        {
            AbstractPatient.PatientCreated(this);
        }

    }

	public void Init()
	{
		// The true argument includes inactive children, so renderers under disabled objects are
		// also toggled by HiddenChanged.
		this._renderers = this.GetComponentsInChildren<Renderer>(true);

		if (this._collider == null)
		{
			this._collider = this.GetComponentInChildren<Collider>();
		}

		this.InsideChanged();
		this.HiddenChanged();

		this.SetInjuryLevel();
	}
    
	protected void Update()
    {
		// Drain stops once health reaches 0, since the Health setter clamps there; an uninjured
		// patient never loses health.
		if (this.InjuryLevel != Injury.Uninjured && this.Health > 0)
        {
			this.Health -= Config.HealthLoseSpeedWhenInjured * Time.deltaTime;
			this.UpdateInjuryLevel();
		}
	}

	void UpdateInjuryLevel()
	{
		if (this._previousInjuryLevel != this.InjuryLevel)
        {
			if (this.InjuryLevelChanged != null)
				this.InjuryLevelChanged(this.InjuryLevel);

			this._previousInjuryLevel = this.InjuryLevel;
		}
	}

    protected virtual void OnDestroy()
    {
        if (this.PatientDestroyed != null)
        {
            this.PatientDestroyed();
        }

        AbstractPatient.allPatients.Remove(this);
    }

    public virtual void Reset()
    {
        this.IsTargetedBy = null;
    }

    protected void SetInjuryLevel()
	{
		// A patient that starts at full health is given a random value between the lower bound of
		// Moderate and one below the upper bound of Minor. For example, with Moderate starting at
		// 30 and Minor ending at 80, health becomes a value from 30 up to 79.
		if (this.Health >= 100)
        {
			var uninjuredThreshold = Config.InjuryThresholds[Injury.Minor].Second;
			var minInjuryThreshold = Config.InjuryThresholds[Injury.Moderate].First;
			this.Health = UnityEngine.Random.Range(minInjuryThreshold, uninjuredThreshold - 1);
		}
	}


	public Transform GetTriagePoint()
	{
		// Unity's object truth test is used, so an unassigned or destroyed point falls back to the
		// patient's own transform.
		return this.triagePoint ? this.triagePoint : this.transform;
	}

	public Transform GetHealPoint()
	{
		return this.healPoint ? this.healPoint : this.transform;
	}

	public void SetRenderer(Renderer patientRenderer)
	{
		this._patientRenderer = patientRenderer;
	}

	public void SetCollider(Collider collider)
	{
		this._collider = collider;
	}

	public void SetTriageIconNode(Transform node)
	{
		this.triageIconNode = node;

		if (this.TriageIconNodeChanged != null)
        {
			this.TriageIconNodeChanged(node);
		}
	}

	public void SetTriagePoint(Transform point)
	{
		this.triagePoint = point;
	}

	public void SetHealPoint(Transform point)
	{
		this.healPoint = point;
	}

	protected void HiddenChanged()
	{
		foreach (var renderer in this._renderers)
		{
			if (renderer != null)
            {
				renderer.enabled = !this.Hidden;
            }
		}
	}

	protected void InsideChanged()
	{
        // Both material and collider follow Inside: the inside material is used and the collider
        // is off while inside, and both are reversed outside.
        var material = this.Inside ? this.insideMaterial : this.outsideMaterial;

		if (material != null && this._patientRenderer != null)
        {
			this._patientRenderer.material = material;
		}

		if (this._collider != null)
        {
			this._collider.enabled =  !this.Inside;
		}
	}

	public void PutPatientOnStretchers()
	{
		if (this.PatientPutOnStretchers != null)
        {
			this.PatientPutOnStretchers();
		}
	}
    
    public abstract void ExtractedFromVehicle();
}
