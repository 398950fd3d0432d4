/*
 * Writes the given text into the UILabel on this same object.
 */
using UnityEngine;

public class ItemSetName : MonoBehaviour {

	void SetName(string name) {
		gameObject.GetComponent<UILabel>().text = name;
	}
}
