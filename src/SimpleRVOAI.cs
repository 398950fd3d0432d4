/*
 * Each frame, moves the sibling RVOController along the object's forward vector scaled by 10.
 */
using UnityEngine;

public class SimpleRVOAI : MonoBehaviour {

	private RVOController controller;

	void Start () 
	{
		controller = GetComponent<RVOController>();
	}

	void Update () 
	{
		controller.Move(transform.forward * 10);
	}
}
