using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class Room : MonoBehaviour
{	
	public float temperature = 20f;
	public float smokeAmount = 0f;
	public float temperatureAcceptance = 0.05f;
	public float temperatureDropFactor = 0.05f;
	public float maximumSmokeAmount = 200f;
	public List<BurningObject> burningObjects = new List<BurningObject>();
	private List<Room> roomsAbove = new List<Room>();
	private List<Room> roomsBelow = new List<Room>();
	private List<Room> roomsInSameLevel = new List<Room>();
	
	private Collider[] colliders;
	private ParticleEmitter[] smokes;
	private float[] originalSmokeMaxEmission;
	private GameObject fogOfWar;
	
	private bool hasBeenEntered;
	public List<Unit> unitsInside;
    public List<Opening> openings = new List<Opening>();
	
	
	private static List<Room> allRooms = new List<Room>();
	
	private void Awake()
	{
		allRooms.Add(this);
	}
	
	private void OnDestroy()
	{
		allRooms.Remove(this);
	}
	
	// Use this for initialization
	private void Start()
	{
		colliders = GetComponentsInChildren<Collider>();
		// Compute a center point and bounding sphere of all the colliders attached to this room
		Vector3 center = new Vector3(0,0,0);
		foreach(Collider collider in colliders)
		{
			center += collider.transform.position;
		}
		// With no child colliders this divides by zero and the later search uses a NaN radius.
		center /= colliders.Length;
		
		float radius = 0f;
		foreach(Collider collider in colliders)
		{
			radius = Mathf.Max(radius, (collider.transform.position + collider.bounds.max - center).magnitude);
		}
		// The sphere is centred on the room's transform, not on the computed centre. Its radius
		// adds the bounds maximum to a world position, which overestimates it, so the box test
		// below does the real filtering.
		Collider[] overlaps = Physics.OverlapSphere(transform.position, radius); // To determine burning objects
		
		// For all colliders on this room, check if burning objects (determined by above step) are inside it.
		// If so, add them to a list of burning objects that originate from this room.
		// This list is used to create localized heat dynamics.
		foreach(Collider collider in colliders)
		{
			foreach(Collider overlap in overlaps)
			{
				BurningObject burning = overlap.GetComponent<BurningObject>();
				if(burning != null)
				{
					Vector3 location = burning.transform.position;
					// Every child collider is cast to a BoxCollider, so a room made of other
					// collider types fails here.
					BoxCollider box = collider as BoxCollider;
					Plane top = new Plane(-box.transform.up, box.transform.position + box.transform.up*box.extents.y*box.transform.localScale.y);
					Plane bottom = new Plane(box.transform.up, box.transform.position - box.transform.up*box.extents.y*box.transform.localScale.y);
					
					Plane left = new Plane(-box.transform.forward, box.transform.position + box.transform.forward*box.extents.z*box.transform.localScale.z);
					Plane right = new Plane(box.transform.forward, box.transform.position - box.transform.forward*box.extents.z*box.transform.localScale.z);
					
					Plane in_plane = new Plane(box.transform.right, box.transform.position - box.transform.right*box.extents.x*box.transform.localScale.x);
					Plane out_plane = new Plane(-box.transform.right, box.transform.position + box.transform.right*box.extents.x*box.transform.localScale.x);
					
					// A burning object is added only if it lies on the inner side of all six faces
					// of one box, and only once even if the boxes overlap.
					if(top.GetSide(location) && bottom.GetSide(location) &&
					   left.GetSide(location) && right.GetSide(location) &&
					   in_plane.GetSide(location) && out_plane.GetSide(location) && !burningObjects.Contains(burning))
					{
						burningObjects.Add(burning);
					}
				}
			}
		}
		
		// For each particle emitter, add on the corresponding smoke effects.
		//   (A particle emitter is what makes the diegetic smoke).
		
		smokes = GetComponentsInChildren<ParticleEmitter>(true);
		originalSmokeMaxEmission = new float[smokes.Length];
		for(int i=0; i<smokes.Length; ++i)
		{	
			originalSmokeMaxEmission[i] = smokes[i].maxEmission;
		}
		
		// Do the same with the FogOfWar
		Transform foghide = transform.FindChild("FogOfWar");
		if(foghide)
			fogOfWar = foghide.gameObject;
		
		 
		// allRooms includes this room itself, which is added to roomsInSameLevel. Rooms whose
		// Awake comes after this Start are missed.
		foreach(Room room in allRooms)
		{
			switch(GetDirectionTo(room))
			{
			case Opening.Direction.Up:
				roomsAbove.Add(room);
				break;
			case Opening.Direction.InLevel:
				roomsInSameLevel.Add(room);
				break;
			case Opening.Direction.Down:
				roomsBelow.Add(room);
				break;
			}
		}
	}
	
	private void FixedUpdate()
	{
		this.burningObjects.RemoveAll((item)=>{return item==null;});
		foreach(BurningObject burning in this.burningObjects)
		{
			burning.CurrentRoom = this;
			// The air oxygen factor never drops below 0.5 and falls as smoke builds, being 1 when
			// the room is free of smoke.
			burning.airOxygenFactor = Mathf.Max(0.5f, 1f - this.smokeAmount / this.maximumSmokeAmount);
			
			// Each exchange is one-way and clamped to the gap, so the room only warms from hotter
			// objects and objects only warm from a hotter room. Neither overshoots.
			float tempTransferAmount = Mathf.Max(0f, Mathf.Min((burning.temperature - this.temperature) * temperatureAcceptance * Time.deltaTime, burning.temperature - this.temperature));
			this.temperature += tempTransferAmount;
			
			float burningTempTransfer = Mathf.Max(0f, Mathf.Min((this.temperature - burning.temperature) * burning.burningMaterial.temperatureAcceptance * Time.deltaTime, this.temperature - burning.temperature));
			burning.temperature += burningTempTransfer;
			
			if(burning.temperature >= burning.burningMaterial.smokingTemperature)
			{
				// Smoke stays at or below maximumSmokeAmount.
				this.smokeAmount += Mathf.Min(burning.burningMaterial.smokeProduction*Time.deltaTime, this.maximumSmokeAmount-this.smokeAmount);
			}
		}
		
		// Rooms warmer than the ambient air cool down,
		// so they naturally drift toward ambient temperature.
		this.temperature -= Mathf.Max(this.temperature - Environment.Singleton.ambientTemperature, 0f) * temperatureDropFactor * Time.deltaTime;
		
		// Lastly, control smoke effects (diegetic smoke)
		if(smokes != null)
		{
			for(int i=0; i<smokes.Length; ++i)
			{	
				smokes[i].maxEmission = originalSmokeMaxEmission[i] * (smokeAmount/maximumSmokeAmount);
				// Setting minEmission equal to maxEmission gives a steady rate, which scales with
				// how full of smoke the room is.
				smokes[i].minEmission = smokes[i].maxEmission;
				if(smokeAmount > 0f)
				{				
					if(!smokes[i].gameObject.activeSelf)
						smokes[i].gameObject.SetActive(true);
				}
				else
				{
					if(smokes[i].gameObject.activeSelf)
						smokes[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	private void Update()
	{
		if(fogOfWar && fogOfWar.activeSelf)
		{
			foreach(BurningObject burning in burningObjects)
			{
				// While the fog covers the room, burning objects are hidden every frame, and
				// FireEffect hides their visuals along with them.
				burning.renderer.enabled = false;
			}
		}
	}
	
	
	/// <summary>
	/// Transfers heat from this room to another room at the given rate.
	/// </summary>
	/// <param name="otherRoom">
	/// Room that receives the heat.
	/// </param>
	/// <param name="rate">
	/// Transfer rate.
	/// </param>
	public void DoHeatTransfer(Room otherRoom, float rate)
	{
		// Complicated equation to do heat transfer taking into account hitting 0 and overappropriating.
		float tempDiff = Mathf.Max(0f, Mathf.Min((this.temperature - otherRoom.temperature) * rate * Time.deltaTime, this.temperature - otherRoom.temperature));
		otherRoom.temperature += tempDiff;
		this.temperature -= tempDiff;
	}
	
	public void DoSmokeTransfer(Room otherRoom, float rate)
	{
		float smokeDiff = Mathf.Max(0f, Mathf.Min((this.smokeAmount - otherRoom.smokeAmount) * rate * Time.deltaTime, this.smokeAmount-otherRoom.smokeAmount));
		otherRoom.smokeAmount += smokeDiff;
		this.smokeAmount -= smokeDiff;
	}
	
	public Opening.Direction GetDirectionTo(Room otherRoom)
	{
		int level;		
		// The level is the parent object's name read as an integer. A name that does not parse
		// counts as level 0.
		int.TryParse(transform.parent.name, out level);
		
		int targetLevel;
		int.TryParse(otherRoom.transform.parent.name, out targetLevel);
		
		if(targetLevel == level+1)
		{
			return Opening.Direction.Up;
		}
		else if(targetLevel == level)
		{
			return Opening.Direction.InLevel;
		}
		else if(targetLevel == level-1)
		{
			return Opening.Direction.Down;
		}
		return Opening.Direction.Nowhere;
	}
	
	public void UnitEnter(Unit unit)
	{
		unitsInside.Add(unit);
		
		int level = 0;
		// Entry uses the grandparent's name as the floor. Only the first entry shows that floor.
		bool isLevelRoom = int.TryParse(transform.parent.parent.name, out level);
		
		if(!hasBeenEntered)
		{
			if(isLevelRoom)
			{
				FloorSelection.Singleton.ShowFloor(level);
			}
			hasBeenEntered = true;
		}		
		
		if(isLevelRoom)
		{
			if(level <= FloorSelection.Singleton.CurrentFloor)
			{
				unit.InHiddenRoom = false;
			}
			else
			{
				unit.InHiddenRoom = true;
			}	
		}
		
		// Handle Fog
		if(fogOfWar)
		{
			fogOfWar.SetActive(false);
			
			if(isLevelRoom && FloorSelection.Singleton.CurrentFloor == level)
			{
				foreach(BurningObject burning in burningObjects)
				{
					burning.renderer.enabled = true;
				}
			}
		}

	}
	
	public void UnitExit(Unit unit)
	{
		unitsInside.Remove(unit);
	}
	
	/// <summary> Converts a string into a semi-transparent color with a hash function. </summary>
	/// <param name="input"> Input string </param>
	/// <returns> Converted color </returns>
	public static Color HashStringToColor(string input)
	{
		Color retColor = new Color();
		
		using (MD5 hasher = MD5.Create())
		{
			byte[] hash = hasher.ComputeHash(Encoding.UTF8.GetBytes(input));
			if (hash.Length >= 3)
			{
				retColor.r = (float)hash[(hash.Length - 1) - 0] / 255.0f;
				retColor.g = (float)hash[(hash.Length - 1) - 1] / 255.0f;
				retColor.b = (float)hash[(hash.Length - 1) - 2] / 255.0f;
			}
			
			retColor.a = 0.5f;
		}
		return retColor;
	}
}
