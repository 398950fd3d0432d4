using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Added to instanced dispatch slot boxes
/// </summary>
public class ToBeDispatched : MonoBehaviour {

    private Vehicle _vehicle;
    private List<Character> _characters;

    public Vehicle Vehicle
    {
        get { return _vehicle; }
        set { _vehicle = value; }
    }

    public List<Character> Characters
    {
        get { return _characters; }
    }

	// Use this for initialization
	void Start () 
    {
        _characters = new List<Character>();
	}

}
