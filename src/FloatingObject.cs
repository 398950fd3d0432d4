using UnityEngine;

/// <summary>
/// Base of the UI objects that float over a target: each frame it is placed on the target, offset
/// by Offset, at depth Z. A target on another layer than this UI object is seen through the main
/// camera and placed at the same screen point of the UI camera.
/// </summary>
public abstract class FloatingObject : MonoBehaviour
{
    private GameObject _target;
    private Vector3 _offset;
    private float _z;
    private Camera _uiCamera;

    public GameObject Target
    {
        get { return _target; }
        set { _target = value; }
    }

    public Vector3 Offset
    {
        get { return _offset; }
        set { _offset = value; }
    }

    public float Z
    {
        get { return _z; }
        set { _z = value; }
    }

    public virtual bool Active
    {
        get { return gameObject.activeSelf; }
        set { NGUITools.SetActive(gameObject, value); }
    }

    protected virtual void LateUpdate()
    {
        if (_target == null) return;
        if (_uiCamera == null) _uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

        Vector3 position = _target.transform.position;
        if (_target.layer != gameObject.layer && Camera.main != null && _uiCamera != null)
        {
            position = _uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(position));
        }
        transform.position = position;
        Vector3 local = transform.localPosition + _offset;
        local.z = _z;
        transform.localPosition = local;
    }
}
