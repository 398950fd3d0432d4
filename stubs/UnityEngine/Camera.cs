// Stand-in for Unity's Camera (engine stand-in): keeps its settings and maps between world, viewport and
// screen points with a plain perspective (or orthographic) projection from its transform, over its rect of
// the screen (Screen.width x Screen.height, or its target texture). Draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private float _fieldOfView = 60f;
		private bool _orthographic;
		private float _orthographicSize = 5f;
		private float _nearClipPlane = 0.3f;
		private int _cullingMask = -1;
		private Rect _rect = new Rect(0f, 0f, 1f, 1f);
		private RenderTexture _targetTexture;

		public float fieldOfView { get { return _fieldOfView; } set { _fieldOfView = value; } }
		public float fov { get { return _fieldOfView; } set { _fieldOfView = value; } }
		public bool orthographic { get { return _orthographic; } set { _orthographic = value; } }
		public float orthographicSize { get { return _orthographicSize; } set { _orthographicSize = value; } }
		public float nearClipPlane { get { return _nearClipPlane; } set { _nearClipPlane = value; } }
		public int cullingMask { get { return _cullingMask; } set { _cullingMask = value; } }
		public Rect rect { get { return _rect; } set { _rect = value; } }
		public RenderTexture targetTexture { get { return _targetTexture; } set { _targetTexture = value; } }

		public Rect pixelRect
		{
			get
			{
				float w = _targetTexture != null ? _targetTexture.width : Screen.width;
				float h = _targetTexture != null ? _targetTexture.height : Screen.height;
				return new Rect(_rect.xMin * w, _rect.yMin * h, _rect.width * w, _rect.height * h);
			}
		}

		/// <summary>
		/// A float here, where Unity's pixelHeight is an int.
		/// </summary>
		public float pixelHeight { get { return pixelRect.height; } }

		public float aspect
		{
			get
			{
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
		}

		// The first enabled camera tagged MainCamera on an active object.
		public static Camera main
		{
			get
			{
				foreach (Camera c in Live())
				{
					if (c.CompareTag("MainCamera"))
						return c;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public static Camera[] allCameras { get { return Live().ToArray(); } }

		private static List<Camera> Live()
		{
			List<Camera> result = new List<Camera>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
			{
				Camera c = o as Camera;
				if (c != null && c.enabled && c.gameObject.activeInHierarchy)
					result.Add(c);
			}
			return result;
		}

		private float TanHalfFov()
		{
			return (float)Math.Tan(_fieldOfView * 0.5 * Math.PI / 180.0);
		}

		// Half the view's extent at distance 1 (perspective) or at any distance (orthographic).
		private void HalfExtents(float z, out float halfWidth, out float halfHeight)
		{
			halfHeight = _orthographic ? _orthographicSize : z * TanHalfFov();
			halfWidth = halfHeight * aspect;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = t.InverseTransformDirection(position - t.position);
			float hw, hh;
			HalfExtents(local.z, out hw, out hh);
			return new Vector3(0.5f + local.x / (2f * hw), 0.5f + local.y / (2f * hh), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hw, hh;
			HalfExtents(position.z, out hw, out hh);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
			Transform t = transform;
			return t.position + t.TransformDirection(local);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.xMin + position.x * r.width, r.yMin + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.xMin) / r.width, (position.y - r.yMin) / r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		// From the near plane through the point: away from the camera (perspective) or straight ahead
		// (orthographic).
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, _nearClipPlane));
			Vector3 direction = _orthographic
				? transform.forward
				: ViewportToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position;
			return new Ray(origin, direction.normalized);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}
}
