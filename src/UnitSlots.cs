using UnityEngine;

/// <summary>
/// This a simple script at the moment. Mainly used to find a free slot
/// for the new vehicles 
/// Takes the lists of slots you have added in editor 
/// and checks what the slot they have isn't filled.
/// </summary>

public class UnitSlots : MonoBehaviour 
{
	public GameObject[] slotGameObjects;
	
	public GameObject GetNextFreeSlot()
	{
		for(int i = 0; i < slotGameObjects.Length; i++)
		{
			// A slot counts as free when it has no children; the first free slot in array order
			// wins, and null means all slots are full.
			if(slotGameObjects[i].transform.childCount==0)
			{
				return slotGameObjects[i];
			}
		}
		return null;
	}
}
