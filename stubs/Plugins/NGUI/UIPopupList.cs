// Replacement for NGUI's UIPopupList: a drop-down list. It keeps its items and selection; a changed
// selection is reported by sending functionName (OnSelectionChange) with the new item to
// eventReceiver. The list itself is not shown.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";

	[SerializeField] string _selection;

	public string selection
	{
		get { return _selection; }
		set
		{
			if (_selection == value) return;
			_selection = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, _selection, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
