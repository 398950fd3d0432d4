/*
 * Holds a Unit.Command and a category string for other components.
 */
using UnityEngine;

public class CommandData : MonoBehaviour {

    public Unit.Command command;
    public string category;

}
