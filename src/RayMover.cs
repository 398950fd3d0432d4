/*
 * Mouse dragging: a press picks the first non-terrain collider on the cursor ray, and while the
 * button is held that object follows the first terrain hit on x and z, keeping its height.
 */
using UnityEngine;
public class RayMover : MonoBehaviour {
	
	public Transform dragged;

	private void Update()
	{
		Ray ray = Camera.mainCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
		// RaycastAll returns hits in no guaranteed order, so "first" means first in the array, not
		// nearest.
		RaycastHit[] hits = Physics.RaycastAll(ray);
		if(Input.GetMouseButtonDown(0))
		{
			foreach (RaycastHit hit in hits) {
				if(!hit.collider.GetComponent<Terrain>())
				{
					dragged = hit.collider.transform;
					hit.collider.transform.position = new Vector3(hit.point.x, hit.collider.transform.position.y, hit.point.z);
					break;
				}
			}
		}
		if(dragged)
		{
			foreach (RaycastHit hit in hits) {
				if(hit.collider.GetComponent<Terrain>())
				{
					dragged.position = new Vector3(hit.point.x, dragged.position.y, hit.point.z);
					break;
				}
			}
		}
		if(Input.GetMouseButtonUp(0))
		{
			dragged = null;
		}
	}
}	
