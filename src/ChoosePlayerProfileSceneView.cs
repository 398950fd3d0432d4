using UnityEngine;

public class ChoosePlayerProfileSceneView : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
			
		// If a Logout object exists, a profile is assumed to be logged in, so the new-profile
		// panel is hidden; otherwise the existing-profiles panel is hidden.
		GameObject logoutController = GameObject.Find("Logout");

		GameObject disablePanel;
		if(logoutController == null)
			disablePanel = GameObject.Find("Existing Profiles");
		else
			disablePanel = GameObject.Find("New Profile");
		
		NGUITools.SetActive(disablePanel,false);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
