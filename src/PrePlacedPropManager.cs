/*
 * When the player data says pre-placed props are already placed, destroys every scene object whose
 * name contains "PROP_", matched case-sensitively, on scene start.
 */
using UnityEngine;

public class PrePlacedPropManager : MonoBehaviour 
{	
	// Use this for initialization
	void Start ()
	{
		if (AssetController.Instance.CurrentPlayerData.ArePreplacedPropsPlaced)
		{
			foreach (GameObject gameObjectInScene in FindSceneObjectsOfType(typeof(GameObject)))
			{
				if (gameObjectInScene.name.Contains("PROP_"))
				{
					Destroy(gameObjectInScene);
				}			
			}
		}
	}
}
