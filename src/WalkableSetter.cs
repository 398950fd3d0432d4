/*
 * Marks an object as walkable or not and can destroy its own GameObject.
 */
using UnityEngine;

public class WalkableSetter : MonoBehaviour
{
	public bool isWalkable = true;
	
	public void DestroyWalkableSetter()
	{
		Destroy(gameObject);
	}
}
