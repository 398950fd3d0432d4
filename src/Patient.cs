/*
 * Saves a patient's starting state when it wakes and restores it on Reset, so the scene can be
 * replayed. ExtractedFromVehicle takes the patient off its seat, puts it at the seat's drop point
 * and switches to the ground prefab. Reset undoes both and puts the patient back under its first
 * parent and seat.
 */
using UnityEngine;

public class Patient : AbstractPatient {
	
	public struct OriginalValues {
		public float originalHealth;
		public Vector3 originalPosition;
		public Quaternion originalRotation;
		public bool originalHidden;
		public bool originalIndise;
		public Transform originalParent;
		public Seat originalSeat;
		public OriginalValues(float originalHealth, Vector3 originalPosition, Quaternion originalRotation, bool originalHidden, bool originalIndise, Transform originalParent, Seat originalSeat)
		{
			this.originalHealth = originalHealth;
			this.originalHidden = originalHidden;
			this.originalIndise = originalIndise;
			this.originalParent = originalParent;
			this.originalPosition = originalPosition;
			this.originalRotation = originalRotation;
			this.originalSeat = originalSeat;
		}
	}
	private OriginalValues _originalValues;
	private PrefabChanger _prefabChanger;
	
	/// <summary>
	/// This setter also overwrites the saved seat, so Reset returns the patient to the last seat
	/// assigned here, not only the seat it had at Awake.
	/// </summary>
	public override Seat Seating {
		get {
			return _seating;
		}
		set  {
			_seating = value;
			_originalValues.originalSeat = _seating;

		}
	}
	
	
	protected override void Awake ()
	{
		_prefabChanger = GetComponent<PrefabChanger>();
		SetInitialValues();
		base.Awake();
	}
	protected override void Start()
	{
		
		base.Start();
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
	}
	
	private void SetInitialValues()
	{
		_originalValues = new OriginalValues(Health, transform.position, transform.rotation, Hidden, Inside,transform.parent,Seating);
	}
	
	public override void Reset ()
	{
		// The parent is restored first, so the world position and rotation set next match the
		// saved values whatever the parent's pose is.
		transform.parent = _originalValues.originalParent;
		transform.position = _originalValues.originalPosition;
		transform.rotation = _originalValues.originalRotation;
		Health = _originalValues.originalHealth;
		Inside = _originalValues.originalIndise;
		Hidden = _originalValues.originalHidden;
		IsRescued = false;
		Triaged = false;
		this.gameObject.SetActive(true);
		Seating = _originalValues.originalSeat;
		
		_prefabChanger.SetDefaultPrefab();
		
		base.Reset();
	}

	public override void ExtractedFromVehicle ()
	{
		_prefabChanger.SetPrefab(groundVersionPrefab);
		transform.parent = Seating.extractedVictimLocation;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		// The field is cleared directly rather than through the setter, so the saved seat survives
		// for Reset. Seating must be non-null on entry, because its drop point is read above.
		_seating = null;
	}
}
