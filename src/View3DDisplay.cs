/*
 * Passes NGUI drag, press and hover events from this object to the View3D on the object named
 * "_3DView". In Viewport mode it also registers itself as the area the 3D camera's viewport
 * follows.
 */
using UnityEngine;

public class View3DDisplay : MonoBehaviour {
	
	private GameObject _view3dGo;
	private View3D _view3d;
	
	private bool _keepRotatingAfterDrag = true;
	private bool _coolDownInUse = true;
	
	private void Awake() {
		UIEventListener.Get(gameObject).onDrag += OnDragMoveTarget;
		UIEventListener.Get(gameObject).onPress += OnMousePress;
		UIEventListener.Get(gameObject).onHover += OnMouseHover;
	}
	
	private void Start() {
		// A trigger BoxCollider is added when none exists, so the object can receive NGUI pointer
		// events.
		if(gameObject.GetComponent<BoxCollider>() == null) {
			gameObject.AddComponent<BoxCollider>().isTrigger = true;
		}
		
		_view3dGo = GameObject.Find("_3DView");
		if(_view3dGo != null) {
			_view3d = _view3dGo.GetComponent<View3D>();
		} else {
			Debug.LogError("Couldn't find GameObject named '3DView'! Please add prefab named 3DView to the scene.");
			return;
		}
		
		if(_view3d.displayType == View3D.DisplayType.Viewport) {
			_view3d.SetViewPortTarget(gameObject);
		}
	}
	
	/// <summary>
	/// Provides drag functionality using NGUI.
	/// </summary>
	private void OnDragMoveTarget(GameObject go, Vector2 dragPos) {
		// Only the horizontal drag delta turns the model, and the two flags keep automatic
		// rotation on and start the pause before it resumes.
		_view3d.RotateUsingParameters(dragPos, _keepRotatingAfterDrag, _coolDownInUse);
	}
	
	// Those are needed to detect mouse press and mouse hover.
	private void OnMousePress(GameObject go, bool isPressed) {
		_view3d.SetMousePressed(isPressed);
	}
	
	private void OnMouseHover(GameObject go, bool isHover) {
		_view3d.SetMouseHover(isHover);
	}
}
