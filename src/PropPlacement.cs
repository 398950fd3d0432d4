/*
 * Runs the mode in which props follow the mouse over the station grid and are dropped with a left
 * click, either as a queue of newly bought props or as one existing prop being moved. PlaceProps
 * and ReplaceProp load the queue, and Update projects the cursor onto the y=0 plane, draws node
 * indicators coloured by fit, and hands off to TryToPlaceProp, which charges for new props and
 * advances the queue. StartPlacingProp and StopPlacingProp fire when an object starts or stops
 * following the cursor.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropPlacement : MonoBehaviour {
	
	private List<Prop> _propsToBePlaced;
	private StationGridObject _currentlyPlacedObject;
	private Prop _currentlyPlacedProp;
	public Prop CurrentlyPlacedProp {
		get { return _currentlyPlacedProp; }
	}
	
	public StationGridObject CurrentlyPlacedObject {
		get { return _currentlyPlacedObject; }
	}
	
	public Mesh indicator;
	public Material placeableMaterial;
	public Material nonPlaceableMaterial;
	
	public GameObject shoppingList;
	
	public static event System.Action<PropPlacement> StartPlacingProp;
	public static event System.Action<PropPlacement> StopPlacingProp;
	
	private static PropPlacement _instance;
	public static PropPlacement Instance {
		get { return _instance; }
	}
	
	private void Awake () {
		// The first instance to wake becomes Instance; any later one only logs an error.
		if(_instance == null) {
			_instance = this;
		} else {
			Debug.LogError("Multiple PropPlacement instances running!");
		}
	}
	
	public bool IsPlacingProp {
		get {
			if(_currentlyPlacedObject != null) {
				return true;
			}
			return false;
		}
	}
	
	private StationProp _propToMove;
	private bool _movingProp;
	private bool _lastPropInList;
	
	private void Update () {
		if(_currentlyPlacedObject) {
			Ray ray = Camera.mainCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
			
			// hmm, a cool math trick! find the correct t e.g. ray = origin + direction*t
			// (since we want to know where the ray intersects the y=0 plane, and a ray extends from its origin infinitely :)
			float t = Mathf.Abs(ray.origin.y / ray.direction.y);
			// For example, an origin y of 10 and a direction y of -0.5 give a t of 20, which lands
			// exactly on y 0.
			Vector3 pos = ray.GetPoint(t);
			
			// An upward ray still gets a positive t from Abs but ends above the plane, so its
			// point is skipped here.
			if(ray.direction.y < 0){
				int size = _currentlyPlacedObject.Size;
			
				StationGrid.StationNode[,] area = StationGrid.Instance.GetNearestArea(pos, size, size);
				
				// The object snaps to the first node of the size-by-size area nearest the cursor
				// point.
				if(area != null && area.GetLength(0) > 0 && area.GetLength(1) > 0 && area[0,0] != null){
					_currentlyPlacedObject.MoveToPosition(area[0, 0]);
				}

				// The footprint fits only if every node exists and CanOccupyNode accepts it at its
				// offset; a single failure marks the whole footprint as unplaceable.
				bool placeable = true;
				for (int i = 0; i < area.GetLength(0); i++) {
					for (int j = 0; j < area.GetLength(1); j++) {
						StationGrid.StationNode node = area[i,j];
						if(node != null) {
							if( !_currentlyPlacedObject.CanOccupyNode(node, i, j, false) ) {
								placeable = false;
							}
						}else{
							placeable = false;
						}
					}
				}


				for (int i = 0; i < area.GetLength(0); i++) {
					for (int j = 0; j < area.GetLength(1); j++) {
						StationGrid.StationNode node = area[i,j];
						if(node != null) {
							Matrix4x4 matrix = Matrix4x4.TRS((Vector3)node.astarNode.position + 0.1f * Vector3.up, Quaternion.identity, new Vector3(0.5f, 0.25f, 0.5f));
							
							Material material = placeableMaterial;
							if(!placeable) {
								material = nonPlaceableMaterial;
							}
							
							// Indicators sit slightly above each node at a reduced scale, only for
							// cells the rotated object takes, and all share one colour for the
							// whole footprint.
							if(_currentlyPlacedObject.GetRotatedNodeTake(i, j) != StationGridObject.NodeTakeType.NotTaken) {
								Graphics.DrawMesh(indicator, matrix, material, LayerMask.NameToLayer("Default"));
							}
						}
					}
				}
				
				TryToPlaceProp(area, placeable);
			}
			
			RotateProp();
		}
	}
	

	private void TryToPlaceProp(StationGrid.StationNode[,] area, bool placeable)
	{
			// Placing needs a left-button release on a fitting spot while the pointer is not over
			// an object on the GUI layer.
			if(Input.GetMouseButtonUp(0) && placeable) {
				if(!UICamera.hoveredObject || UICamera.hoveredObject.layer != LayerMask.NameToLayer("GUI")) {

				// Moved props skip this funds check and also skip the charge below.
				if(_movingProp || AssetController.Instance.Economy.CheckBalance() >= _currentlyPlacedProp.Price){
				_currentlyPlacedObject.Occupy(area);

				SoundManager.Instance.PlayUISound("propPlanted");
				
				Debug.Log ("Placing prop");
				if(!_movingProp){
					// A new purchase is recorded in AssetController as a StationProp with its
					// position, rotation and the room of the area's first node.
					StationProp stationProp = new StationProp(_currentlyPlacedProp, _currentlyPlacedObject.transform.position, 
					                                          _currentlyPlacedObject.Rotation, StationGrid.Instance.RoomOfNode(area[0,0]), _currentlyPlacedObject);
					AssetController.Instance.StationProps.Add(stationProp);
				}else{
					// A moved prop keeps its StationProp record, which is pointed at the grid
					// object and updated with the new position, rotation and room.
					_propToMove.SetStationGridObject(_currentlyPlacedObject);
					_propToMove.ResetPropInformation(_currentlyPlacedObject.transform.position, _currentlyPlacedObject.Rotation, StationGrid.Instance.RoomOfNode(area[0,0]));
					_propToMove.IsBeingMoved = false;
					_propToMove = null;
				}
				
					Debug.Log ("Prop placed!");
					UIRoot.Broadcast("PropPlaced", _currentlyPlacedProp);
					if(!_movingProp){
						AssetController.Instance.Economy.SubstractFunds(_currentlyPlacedProp.Price);
						// Ei tallenneta siirrettyjen propsien hintoja
						AssetController.Instance.Economy.IncreaseTransactionData(PlayerEconomy.TransactionType.PropPurchases, _currentlyPlacedProp.Price);
					}
					
					// While props remain queued, the next one is taken from the front and its
					// prefab instantiated, so placing continues without another call.
					if(!_lastPropInList){
						_currentlyPlacedProp = _propsToBePlaced[0];
						_propsToBePlaced.RemoveAt(0);
						var temp = Instantiate(PrefabHolder.Instance.GetStationGridObjectById(_currentlyPlacedProp.Id).gameObject) as GameObject;
						_currentlyPlacedObject = temp.GetComponent<StationGridObject>();
						if(_propsToBePlaced.Count == 0){
							_lastPropInList = true;
						}
						
						if (StartPlacingProp != null) {
							StartPlacingProp(this);
						}
					}else{
						// After the last item, moving mode ends, the cursor object is dropped and
						// StopPlacingProp fires.
						if(_movingProp){
							_movingProp = false;
						}
						UIRoot.Broadcast("PropPlaced", _currentlyPlacedProp);
						_currentlyPlacedObject = null;
						Debug.Log ("No more placeable props.");
						
						if (StopPlacingProp != null) {
							StopPlacingProp(this);
						}
					}
					
				}else{
					Debug.Log ("Not enough money to purchase this prop!");
				}
			}
		}
	}
	
	
	private void RotateProp()
	{
		if(_currentlyPlacedObject && Input.GetMouseButtonDown(1)) {
			SoundManager.Instance.PlayUISound("propRotated");
			
			// Rotation steps through the Direction values in order and wraps back to North after
			// the last one.
			if ((int)_currentlyPlacedObject.Rotation < System.Enum.GetValues(typeof(StationGridObject.Direction)).Length-1) {
				_currentlyPlacedObject.Rotation += 1;
			} else {
				_currentlyPlacedObject.Rotation = StationGridObject.Direction.North;
			}
		}
	}
	
	/// <summary>
	/// The list passed in is sorted by name and has its first entry removed in place, so the
	/// caller's list becomes the queue. When ReplaceProp has set the moving flag, the given object
	/// is used instead of a new prefab instance and the shopping list is not shown.
	/// </summary>
	public void PlaceProps(List<Prop> props, StationGridObject objectToMove = null)
	{
		RemoveCurrentlyPlacedObject();
		_lastPropInList = false;
		_propsToBePlaced = props;
		_propsToBePlaced.Sort((Prop x, Prop y) => { return string.Compare(x.Name, y.Name); });
		if(!_movingProp){
			NGUITools.SetActive(shoppingList, true);
			UIRoot.Broadcast("SetShoppingList", new List<Prop>(props));
			
			var temp = Instantiate(PrefabHolder.Instance.GetStationGridObjectById(_propsToBePlaced[0].Id).gameObject) as GameObject;
			_currentlyPlacedObject = temp.GetComponent<StationGridObject>();
		}else{
			_currentlyPlacedObject = objectToMove;
		}
		

		_currentlyPlacedProp = _propsToBePlaced[0];
		_propsToBePlaced.RemoveAt(0);
		
		if(_propsToBePlaced.Count == 0){
			_lastPropInList = true;
		}

		if(StartPlacingProp != null) {
			StartPlacingProp(this);
		}
	}
	
	/// <summary>
	/// Raises StopPlacingProp first, then destroys the cursor object and empties the queue.
	/// </summary>
	public void RemovePropsToBePlaced()
	{
		if(StopPlacingProp != null) {
			StopPlacingProp(this);
		}
		
		Destroy(_currentlyPlacedObject.gameObject);
		_currentlyPlacedObject = null;
		
		_propsToBePlaced.Clear();
	}


	/// <summary>
	/// The current prop goes back into the queue, the queue is sorted, and each entry with
	/// nextProp's Id is moved to the front; for example, [A, B1, B2, C] with B gives [B2, B1, A,
	/// C]. The front entry then replaces the cursor object and leaves the queue.
	/// </summary>
	public void ChangeCurrentlyPlacedObject(Prop nextProp)
	{
		_propsToBePlaced.Add(_currentlyPlacedProp);
		_propsToBePlaced.Sort((Prop x, Prop y) => { return string.Compare(x.Name, y.Name); });
		for (int i = 0; i < _propsToBePlaced.Count; i++) {
			if(_propsToBePlaced[i].Id == nextProp.Id) {
				Prop temp = _propsToBePlaced[i];
				_propsToBePlaced.RemoveAt(i);
				_propsToBePlaced.Insert(0, temp);
			}
		}
		
		
		StationGridObject _nextObjToPlace = PrefabHolder.Instance.GetStationGridObjectById(_propsToBePlaced[0].Id);
		var temp2 = Instantiate(_nextObjToPlace.gameObject) as GameObject;
		
		Destroy(_currentlyPlacedObject.gameObject);
		_currentlyPlacedObject = temp2.GetComponent<StationGridObject>();
		
		_currentlyPlacedProp = _propsToBePlaced[0];
		_propsToBePlaced.RemoveAt(0);
		
		if(StartPlacingProp != null) {
			StartPlacingProp(this);
		}
	}
	
	/// <summary>
	/// This keeps the queue and raises StopPlacingProp only when an object was actually removed.
	/// </summary>
	public void RemoveCurrentlyPlacedObject()
	{
		if(_currentlyPlacedObject != null) {
			Destroy(_currentlyPlacedObject.gameObject);
			_currentlyPlacedObject = null;
			
			
			//check if we're still supposed to be placing
			if(StopPlacingProp != null) {
				StopPlacingProp(this);
			}
		}
	}
	
	/// <summary>
	/// Lifts an existing prop off the grid and reuses its grid object as the cursor object; the
	/// moving flag is set before PlaceProps because that call reads it to skip instantiation and
	/// the shopping list.
	/// </summary>
	public void ReplaceProp(StationProp prop)
	{
		StationGridObject oldProp = prop.GetGridObject();
		oldProp.LeaveGrid();

		// set the object being moved to the given stationProp object
		_propToMove = prop;
		List<Prop> props = new List<Prop>();
		props.Add(prop.GetProp());
		_movingProp = true;
		prop.IsBeingMoved = true;
		
		// start placing props mode with the object being moved
		PlaceProps(props, oldProp);
	}
	
}
