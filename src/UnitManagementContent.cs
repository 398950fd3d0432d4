/*
 * On activation, shows or hides bottomRight to match the state, and destroys every child of
 * topRight whose name differs from topRight's own, whatever the state.
 */
using UnityEngine;

public class UnitManagementContent : MonoBehaviour {
	public GameObject bottomRight;
	public GameObject topRight;
	public GameObject table;
	public ItemType itemType;
	
	private void OnActivate(bool state) {
		if(bottomRight) {
			NGUITools.SetActive(bottomRight, state);
		}

		if(topRight) {
			foreach(Transform transform in topRight.transform)
			{
				if(transform.name != topRight.name)
				{
					Destroy(transform.gameObject);
				}
			}
		}
	}
	
	public enum ItemType {
		Personnel, 
		Vehicle
	};
}
