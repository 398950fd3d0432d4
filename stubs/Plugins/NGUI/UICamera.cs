// Replacement for NGUI's UICamera: the event system of the UI. Each frame the first enabled UICamera
// casts a ray from each UICamera's camera through Input.mousePosition (Physics.RaycastAll) over the
// colliders on the layers the camera sees (cullingMask); the nearest hit of the first camera that hits
// is hoveredObject. It sends NGUI's messages to
// the object under the mouse: OnHover(bool), OnPress(bool), OnDrag(Vector2), OnClick(),
// OnDoubleClick(), OnDrop(GameObject) and OnScroll(float), for the left mouse button.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	const float ClickThreshold = 10f;
	const float DoubleClickTime = 0.25f;

	static readonly List<UICamera> _list = new List<UICamera>();
	static Camera _currentCamera;
	static GameObject _hovered;
	static GameObject _pressed;
	static GameObject _lastClicked;
	static float _lastClickTime;
	static Vector3 _lastMousePos;
	static float _dragDistance;

	public static GameObject hoveredObject
	{
		get { return _hovered; }
	}

	// The camera of the latest event, else the first UICamera's camera.
	public static Camera currentCamera
	{
		get { return _currentCamera != null ? _currentCamera : mainCamera; }
		set { _currentCamera = value; }
	}

	public static Camera mainCamera
	{
		get
		{
			UICamera handler = EventHandler();
			return handler != null ? handler.camera : null;
		}
	}

	// The UICamera whose camera sees the layer, preferring one whose own object is on that layer.
	public static UICamera FindCameraForLayer(int layer)
	{
		UICamera found = null;
		foreach (UICamera cam in _list)
		{
			if (cam == null || cam.camera == null || (cam.camera.cullingMask & (1 << layer)) == 0) continue;
			if (cam.gameObject.layer == layer) return cam;
			if (found == null) found = cam;
		}
		return found;
	}

	static UICamera EventHandler()
	{
		_list.RemoveAll(c => c == null);
		foreach (UICamera cam in _list)
		{
			if (cam.enabled && cam.gameObject.activeInHierarchy) return cam;
		}
		return null;
	}

	void Awake()
	{
		if (!_list.Contains(this)) _list.Add(this);
	}

	void OnDestroy()
	{
		_list.Remove(this);
	}

	void Update()
	{
		if (EventHandler() != this) return;

		Vector3 mouse = Input.mousePosition;
		bool down = Input.GetMouseButtonDown(0);
		bool up = Input.GetMouseButtonUp(0);
		Camera hitCamera;
		GameObject hit = Raycast(mouse, out hitCamera);

		if (_pressed == null)
		{
			SetHovered(hit, hitCamera);
		}

		if (down && _hovered != null)
		{
			_pressed = _hovered;
			_dragDistance = 0f;
			Notify(_pressed, "OnPress", true);
		}
		else if (_pressed != null && mouse != _lastMousePos)
		{
			Vector2 delta = new Vector2(mouse.x - _lastMousePos.x, mouse.y - _lastMousePos.y);
			_dragDistance += delta.magnitude;
			Notify(_pressed, "OnDrag", delta);
		}

		if (up && _pressed != null)
		{
			GameObject pressed = _pressed;
			_pressed = null;
			Notify(pressed, "OnPress", false);
			if (hit == pressed && _dragDistance < ClickThreshold)
			{
				float now = Time.realtimeSinceStartup;
				Notify(pressed, "OnClick", null);
				if (_lastClicked == pressed && now - _lastClickTime < DoubleClickTime)
				{
					Notify(pressed, "OnDoubleClick", null);
				}
				_lastClicked = pressed;
				_lastClickTime = now;
			}
			else if (hit != null && hit != pressed)
			{
				Notify(hit, "OnDrop", pressed);
			}
			SetHovered(hit, hitCamera);
		}

		float scroll = Input.GetAxis("Mouse ScrollWheel");
		if (scroll != 0f && _hovered != null)
		{
			Notify(_hovered, "OnScroll", scroll);
		}
		_lastMousePos = mouse;
	}

	static void SetHovered(GameObject go, Camera cam)
	{
		if (go == _hovered) return;
		GameObject old = _hovered;
		_hovered = go;
		if (old != null) Notify(old, "OnHover", false);
		if (go != null)
		{
			_currentCamera = cam;
			Notify(go, "OnHover", true);
		}
	}

	static void Notify(GameObject go, string message, object arg)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (arg == null)
		{
			go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	static GameObject Raycast(Vector3 mouse, out Camera hitCamera)
	{
		hitCamera = null;
		foreach (UICamera ui in _list)
		{
			if (ui == null || !ui.enabled || !ui.gameObject.activeInHierarchy) continue;
			Camera cam = ui.camera;
			if (cam == null) continue;
			Ray ray = cam.ScreenPointToRay(mouse);
			GameObject best = null;
			float bestDistance = float.MaxValue;
			foreach (RaycastHit h in Physics.RaycastAll(ray, Mathf.Infinity, cam.cullingMask))
			{
				if (h.collider != null && h.distance < bestDistance)
				{
					bestDistance = h.distance;
					best = h.collider.gameObject;
				}
			}
			if (best != null)
			{
				hitCamera = cam;
				return best;
			}
		}
		return null;
	}
}
