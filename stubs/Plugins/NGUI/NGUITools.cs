// Replacement for NGUI's NGUITools: helpers to add children and sprites, switch whole hierarchies on
// and off, find components in parents and the camera of a layer, and broadcast messages.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		string name = typeof(T).Name;
		go.name = name.StartsWith("UI") ? name.Substring(2) : name;
		return go.AddComponent<T>();
	}

	// A new child of go holding a sprite of the atlas, drawn above the widgets already under go.
	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		int depth = -1;
		if (go != null)
		{
			foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
			{
				if (w.depth > depth) depth = w.depth;
			}
		}
		UISprite sprite = AddChild<UISprite>(go);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		sprite.depth = depth + 1;
		return sprite;
	}

	// Switching on activates go, and, where none of an object's children is active, all of them
	// (NGUI's way of switching a whole hierarchy); switching off deactivates go.
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state)
		{
			Activate(go.transform);
		}
		else
		{
			go.SetActive(false);
		}
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; i++)
		{
			if (t.GetChild(i).gameObject.activeSelf) return;
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Activate(t.GetChild(i));
		}
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// The camera of the UICamera for that layer, else any camera that sees the layer.
	public static Camera FindCameraForLayer(int layer)
	{
		UICamera ui = UICamera.FindCameraForLayer(layer);
		if (ui != null) return ui.camera;
		foreach (Camera cam in Camera.allCameras)
		{
			if ((cam.cullingMask & (1 << layer)) != 0) return cam;
		}
		return null;
	}

	public static void SetAudioListener(AudioListener listener)
	{
		foreach (Object o in Object.FindObjectsOfType(typeof(AudioListener)))
		{
			AudioListener l = o as AudioListener;
			if (l != null) l.enabled = l == listener;
		}
		if (listener != null) listener.enabled = true;
	}

	// Sends the message to every active object of the scene.
	public static void Broadcast(string funcName)
	{
		Broadcast(funcName, null);
	}

	public static void Broadcast(string funcName, object param)
	{
		List<GameObject> targets = new List<GameObject>();
		foreach (Object o in Object.FindObjectsOfType(typeof(Transform)))
		{
			Transform t = o as Transform;
			if (t != null && t.parent == null) Collect(t, targets);
		}
		Send(targets, funcName, param);
	}

	// Sends the message to t's object and every active object under it.
	internal static void SendToHierarchy(Transform t, string funcName, object param)
	{
		List<GameObject> targets = new List<GameObject>();
		Collect(t, targets);
		Send(targets, funcName, param);
	}

	static void Collect(Transform t, List<GameObject> targets)
	{
		if (t == null || !t.gameObject.activeInHierarchy) return;
		targets.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++)
		{
			Collect(t.GetChild(i), targets);
		}
	}

	static void Send(List<GameObject> targets, string funcName, object param)
	{
		foreach (GameObject go in targets)
		{
			if (go == null || !go.activeInHierarchy) continue;
			if (param == null)
			{
				go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				go.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
