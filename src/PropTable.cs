/*
 * Fills one shop tab with a PropTableItem for each buyable prop that fits one of its areas, and
 * refreshes the bought counts and order each time the tab is shown. OnEnable does nothing until
 * Init has stored the shop and added the items.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropTable : MonoBehaviour {
	
	private List<GameObject> _itemList = new List<GameObject>();
	public List<GameObject> ItemList {
		get { return _itemList; }
	}
	
	public StationRoom.Area[] types;
	
	public GameObject propItemPrefab;

	private PropShop _propShop;
	
	public UITable table;
	
	private void OnEnable()
	{
		if(_propShop != null && _itemList != null) {
			_propShop.UpdateSelectedProp(true);
			foreach(GameObject go in _itemList) {
				PropTableItem pti = go.GetComponent<PropTableItem>();
				if(pti == null) {
					continue;
				}
				
				int amount = 0;
				Prop prp = pti.CurrentProp;
				// Props that are not in the cart show 0.
				if(_propShop.PropsBought.ContainsKey(prp.Id)) {
					amount = _propShop.PropsBought[prp.Id];
				}
				pti.SetAmountOfBoughtProps(amount);
				// Objects are renamed to the prop name so the sort below orders the list
				// alphabetically.
				go.name = prp.Name;
			}
			
			if(_itemList.Count > 0) {
				_itemList.Sort(
					(GameObject x, GameObject y) => {
						return string.Compare(x.name, y.name); 
					}
				);
				_propShop.SelectedProp = null;
			}
		}
	}
		
	public void Init (PropShop shop) {
		_propShop = shop;
		AddPropItems();		
	}

	void AddPropItems () {
		foreach(Prop p in AssetController.Instance.AllProps) {
			StationGridObject stationGridObject = PrefabHolder.Instance.GetStationGridObjectById(p.Id);
			if(stationGridObject) {
				// A prop is listed only if its grid object fits at least one of this table's areas
				// and its RankRequirement does not exceed the player's ExperienceLevel;
				// AddPropItem then also requires Config.IsPropBuyable.
				if(CanBePlacedToSomeArea(types, stationGridObject)) {
					if (p.RankRequirement>AssetController.Instance.CurrentPlayerData.ExperienceLevel) {
						continue;
					}
                AddPropItem(p);
                }
            }
        }
        RepositionTable();
    }
	
	private bool CanBePlacedToSomeArea(StationRoom.Area[] areas, StationGridObject sgo) {
		foreach(StationRoom.Area a in areas) {
			if(sgo.areas.CanBePlacedTo(a)) {
				return true;
			}
		}
		return false;
    }

	private void AddPropItem(Prop prop) {
		if (!Config.IsPropBuyable(prop)){
			return;
		}
		
		GameObject obj = Instantiate(propItemPrefab) as GameObject;
		obj.transform.parent = transform;

		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		obj.GetComponent<PropTableItem>().Init(prop, _propShop);
		
		_itemList.Add(obj);
	}
	
    public void DestroyPropItems() {
		foreach(GameObject go in _itemList) {
			Destroy(go);
        }
        _itemList.Clear();
    }

	void RepositionTable(){
		if(table != null){
			// Besides asking the UITable to lay out again, each item's local z is set to -5.
			table.repositionNow = true;
			foreach(GameObject go in _itemList){
				Vector3 pos = go.transform.localPosition;
				pos.z = -5;
				go.transform.localPosition = pos;
			}
		}else{
			Debug.LogWarning("No UITable found from this GameObject.");
		}
	}
	
}
