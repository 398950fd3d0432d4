/*
 * Connects the dispatch screen's buttons to actions. One sets the shared State object's
 * ManagementModeState back to management mode, one toggles the controller's StationActive flag,
 * and one or two begin-mission buttons go to BeginMission.
 */
using UnityEngine;

public class DispatchModeGUIManager : MonoBehaviour 
{	
	public GameObject backToManagementModeButton;
	public GameObject HQOnMapButton;
	public GameObject beginMissionButton1;
	public GameObject beginMissionButton2;
	public GameObject dispatchModeController;
	public GameObject unitsToBeDispatchedTable;
	public GameObject messagePanelPrefab;

	
	private void Start () 
	{
		UIEventListener.Get( backToManagementModeButton ).onClick += ChangeStateInManagementMode;
		UIEventListener.Get( HQOnMapButton ).onClick += ActivateStation;
		
		UIEventListener.Get(beginMissionButton1).onClick += BeginMission;
		
		// The second begin-mission button is optional, while the first is subscribed without a
		// null check.
		if(beginMissionButton2 != null){
			UIEventListener.Get(beginMissionButton2).onClick += BeginMission;
		}
	}
	
	private void ChangeStateInManagementMode (GameObject go)
	{
		// Looks up the scene object named State on every click rather than caching it.
		GameObject.Find("State").GetComponent<ManagementModeState>().CurrentState = ManagementModeState.State.ManagementMode;
	}
	
	
	private void ActivateStation (GameObject go)
	{
		DispatchModeController controller = dispatchModeController.GetComponent<DispatchModeController>();
		controller.StationActive = !controller.StationActive;
	}
	
	private void BeginMission (GameObject go)
	{
	}
}
