// Replacement for NGUI's UIRoot: the top of a UI hierarchy. Broadcast sends a message to every
// active object under every UIRoot. It does not rescale to the screen (nothing is rendered).
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	static readonly List<UIRoot> _list = new List<UIRoot>();

	public static void Broadcast(string funcName, object param)
	{
		_list.RemoveAll(r => r == null);
		foreach (UIRoot root in _list.ToArray())
		{
			if (root != null && root.gameObject.activeInHierarchy)
			{
				NGUITools.SendToHierarchy(root.transform, funcName, param);
			}
		}
	}

	void Awake()
	{
		if (!_list.Contains(this)) _list.Add(this);
	}

	void OnDestroy()
	{
		_list.Remove(this);
	}
}
