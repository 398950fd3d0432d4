using UnityEngine;
using System.Collections.Generic;

public class TablePropItems : MonoBehaviour {
	/// <summary>
	/// Fire when the last prop of the selected type has been placed from the shop, placement-shoplist
	/// </summary>
	public static event System.Action<TablePropItems> LastPropPlaced;

	public GameObject propItem;
	
	private bool _initialize;
	
	private float _totalPrice;
	/// <summary>
	/// Gets the total price.
	/// </summary>
	public float TotalPrice{get{ return _totalPrice; }}
	
	private List<Prop> _purchasedProps = new List<Prop>();
	/// <summary>
	/// Gets the purchased props.
	/// </summary>
	public List<Prop> PurchasedProps{ get{ return _purchasedProps;} }

	/// <summary>
	/// Each opening starts from an empty table, zero total and no purchases.
	/// </summary>
	void OnEnable () {
		DestroyAllItems();
		_totalPrice = 0;
		_initialize = true;
		_purchasedProps.Clear();
	}
	
	void Update () {
		if(_initialize){
			_initialize = false;
		}

	}
	
	/// <summary>
	/// Destroies all items.
	/// </summary>
	private void DestroyAllItems(){
		foreach(Transform trans in transform){
			// Destroy is deferred to the end of the frame, so children still count in childCount
			// during this frame.
			Destroy(trans.gameObject);
		}
	}
	
	/// <summary>
	/// Sets the items.
	/// </summary>
	/// <param name='roomType'>
	/// Room type.
	/// </param>
	private void SetItems(StationRoom.RoomFunctionalType roomType){
		/// Destroy every item
		DestroyAllItems();
		/// Load all allowed props to selected room and create GameObject for those
		List<Prop> props = AssetController.Instance.AllProps;
		foreach(Prop prop in props){
			/// Get possible room-areas of 
			StationGridObject stationObj = PrefabHolder.Instance.GetStationGridObjectById(prop.Id);
			if(stationObj){
				foreach(StationRoom.Area area in stationObj.areas.GetAllAllowedAreas(true)){
					if(StationRoom.GetRoomFunctionalTypeForArea(area) == roomType){
						GameObject go = Instantiate(propItem) as GameObject;
						SetItemDimentions(go);
						go.GetComponent<PropItem>().SetProp(prop);
						// The break adds one entry per prop even when several allowed areas match
						// the room type.
						break;
					}
				}
			}
		}
		
		foreach(Prop prop in _purchasedProps){
			foreach(Transform trans in transform){
				if(trans.GetComponentInChildren<PropItem>().CurrentProp.Id == prop.Id){
					UILabel label = trans.Find("LabelAmount").GetComponent<UILabel>();
					// The label text is the source of the count, so it must always hold an
					// integer.
					int amount = System.Convert.ToInt32(label.text);
					amount++;
					label.text = amount.ToString();
					trans.GetComponentInChildren<PropItem>().NubmerOfItems = amount;
				}
			}
			
		}
		RepositionTable();
	}

	public void ResetItems(List<Prop> props){
		// Keeps the caller's list instead of copying it, and adds to the existing total rather
		// than resetting it.
		_purchasedProps = props;
		foreach(Prop prop in props){
			_totalPrice += prop.Price;
		}
	}
	
	/// <summary>
	/// Used when we want to see the shopping list
	/// </summary>
	/// <param name='props'>
	/// Props.
	/// </param>
	private void SetShoppingList(List<Prop> props){
		DestroyAllItems();
		_purchasedProps.Clear();
		// Create a new Prop List where there is no duplicates of the same object. 
		// This object has the amount of Props
		List<GameObject> newList = new List<GameObject>();
		foreach(Prop prop in props){
			GameObject foundObject = null;
			foreach(GameObject go in newList){
				// Matching is by Id, so equal props merge into one row with a count.
				if(go.GetComponent<PropItem>().CurrentProp.Id == prop.Id){
					foundObject = go;
				}
			}
			
			if(foundObject != null){
				foundObject.GetComponent<PropItem>().IncreaseNumberOfItems();
			} else {
				GameObject go = Instantiate (propItem) as GameObject;
				SetItemDimentions(go);
				go.name = prop.Name;
				go.GetComponent<PropItem>().SetProp(prop);
				go.GetComponent<PropItem>().IncreaseNumberOfItems();
				
				newList.Add(go);
			}
			
		}
		
		RepositionTable();
	}
	
	private void PropPlaced(Prop placedProp){
		foreach(Transform trans in transform){
			PropItem item = trans.GetComponentInChildren<PropItem>();
			if(item.CurrentProp.Id == placedProp.Id){
				item.DecreaseNumerOfItems();
				
				int numberOfItems = System.Convert.ToInt32(item.transform.
				                                           Find("LabelAmount").GetComponent<UILabel>().text);
				// The count label is read back after decreasing, so the label must be refreshed by
				// DecreaseNumerOfItems.
				if(numberOfItems < 1)
				{
					Transform table = GetComponentInChildren<UITable>().transform;
					// The removed row is still a child until the deferred Destroy, so at most one
					// child means this was the last row.
					if(table.childCount <= 1 && LastPropPlaced != null){
						LastPropPlaced (this);
					}
					Destroy(item.gameObject);
					RepositionTable();
				}
				
				break;
			}
		}
	}
	
	private void SetItemDimentions(GameObject item){
		item.transform.parent = 		transform;
		item.transform.localScale = 	new Vector3(1f,1f,1f);
		item.transform.localPosition =	new Vector3(0f,0f,0f);
	}
	
	private void RepositionTable(){
		GetComponent<UITable>().repositionNow = true;
	}
	
	public void AddProp(Prop prop){
		// A copy is stored so later changes to the caller's prop do not touch the list.
		_purchasedProps.Add(new Prop(prop));
		IncreaseTotalPrice(prop.Price);
	}
	
	public void RemoveProp(Prop prop){
		foreach(Prop item in _purchasedProps){
			if(item.Id == prop.Id)
			{
				// Removing inside foreach is allowed here only because the loop breaks right
				// after.
				_purchasedProps.Remove(item);
				DecreaseTotalPrice(prop.Price);
				break;
			}
		}
	}
	
	public void IncreaseTotalPrice(float price){
		_totalPrice += price;
	}
	
	public bool DecreaseTotalPrice(float price){
		// The price is not subtracted when it would make the total negative; false reports this.
		if(_totalPrice >= price){
			_totalPrice -= price;
			return true;
		}
		return false;
	}
	
	
	private void SetAnotherPropNow(Prop prop){
		int count = 1;
		foreach(Transform trans in transform){
			Prop p = trans.GetComponent<PropItem>().CurrentProp;
			if(p.Id == prop.Id){
				// The prefix "000" sorts the chosen prop first, since UITable orders its rows by
				// name.
				trans.gameObject.name = "000" + p.Name;
			} else {
				// Other rows get 001, 002 and so on in their current order.
				trans.gameObject.name = count++.ToString("D3") + p.Name;
			}
		}
		
		RepositionTable();
		
		GameObject.Find("PropPlacement").GetComponent<PropPlacement>().ChangeCurrentlyPlacedObject(prop);
	}	
}
