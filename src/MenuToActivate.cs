/*
 * Holds inspector links to a submenu, one tab and every tab checkbox.
 */
using UnityEngine;

public class MenuToActivate : MonoBehaviour {
	public GameObject submenu;
	public GameObject tabToActivate;
	public UICheckbox[] allTabs;
	
}
