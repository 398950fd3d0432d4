using UnityEngine;

public class VehicleSlot : MonoBehaviour
{
	/// <summary>
	/// Starts empty; something else marks it filled.
	/// </summary>
	public bool IsEmpty { get; set; }
	
	void Awake( )
	{
		IsEmpty = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
