using System;
using UnityEngine;

/// <summary>
/// Picks parts of the model in the vehicle workshop: a left click on a collider raises ObjectClicked.
/// While ShowObject is set, the hover object follows the point under the mouse, marking where an
/// attach point would go.
/// </summary>
public class ModEditor : MonoBehaviour
{
	public struct ObjHitInfo
	{
		public GameObject hitGo;
		public GameObject hoverGo;
	}

	public static event Action<ObjHitInfo> ObjectClicked;

	public static bool ShowObject;

	public GameObject hoverObject;

	private void Awake()
	{
		if (hoverObject == null)
		{
			hoverObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			hoverObject.name = "HoverObject";
			hoverObject.transform.localScale = Vector3.one * 0.2f;
			// The marker must not catch the rays that look for model parts.
			hoverObject.collider.enabled = false;
		}
		hoverObject.SetActive(false);
	}

	private void Update()
	{
		RaycastHit hit = new RaycastHit();
		bool isHit = Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit);
		hoverObject.SetActive(ShowObject && isHit);
		if (!isHit)
		{
			return;
		}
		hoverObject.transform.position = hit.point;
		if (Input.GetMouseButtonDown(0) && ObjectClicked != null)
		{
			ObjectClicked(new ObjHitInfo {hitGo = hit.collider.gameObject, hoverGo = hoverObject});
		}
	}
}
