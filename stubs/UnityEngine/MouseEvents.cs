// Stand-in for the engine's mouse messages to colliders (OnMouseEnter, OnMouseOver, OnMouseExit), sent
// each frame before Update: a ray from each live camera through Input.mousePosition over the layers it
// sees; the nearest collider of the first camera that hits is under the mouse.
namespace UnityEngine
{
	internal static class MouseEvents
	{
		private static GameObject _over;

		internal static void ResetState()
		{
			_over = null;
		}

		internal static void Send()
		{
			GameObject hit = null;
			foreach (Camera cam in Camera.allCameras)
			{
				RaycastHit info;
				if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out info, Mathf.Infinity, cam.cullingMask) && info.collider != null)
				{
					hit = info.collider.gameObject;
					break;
				}
			}
			if (hit != _over)
			{
				if (_over != null && _over.activeInHierarchy)
					_over.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
				_over = hit;
				if (hit != null)
					hit.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
			}
			if (_over != null)
				_over.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
		}
	}
}
