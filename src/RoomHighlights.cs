/*
 * Shows a room's highlight while a prop is being placed, but only if the prop is allowed in that
 * room's area or in all rooms.
 */
using UnityEngine;

public class RoomHighlights : MonoBehaviour {
	private StationRoom _room;
	
	void Awake()
	{
		// Subscribed in Awake, before Start deactivates the object, so the static events can still
		// reactivate it.
		PropPlacement.StartPlacingProp += ShowHighlight;
		PropPlacement.StopPlacingProp += HideHighlight;
	}
	
	void OnDestroy()
	{
		PropPlacement.StartPlacingProp -= ShowHighlight;
		PropPlacement.StopPlacingProp -= HideHighlight;
	}
	
	void Start () {
		_room = NGUITools.FindInParents<StationRoom>(gameObject);
		if(_room == null){
			Debug.LogError("Couldn't found script StationRoom from roomhighlight's parent-object!");
		}
		// The renderer is turned on but the object starts hidden, so only placement events make it
		// visible.
		renderer.enabled = true;
		gameObject.SetActive(false);
	}
	
	void HideHighlight (PropPlacement obj)
	{
		gameObject.SetActive(false);
	}
	
	void ShowHighlight (PropPlacement obj)
	{
		StationGridObject sObj = obj.CurrentlyPlacedObject;
		// No prop being placed leaves the highlight as it is.
		if(sObj == null){
			return;
		}
		
		System.Collections.Generic.List<StationRoom.Area> areasOfProp = sObj.areas.GetAllAllowedAreas(true);
		if(areasOfProp.Contains(StationRoom.Area.AllRooms)){
			gameObject.SetActive(true);
		} else {
			gameObject.SetActive(areasOfProp.Contains(_room.CurrentArea));
		}
	}
}
