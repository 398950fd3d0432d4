/*
 * Sorts the scene's renderers and rooms into five floor slots at start-up, then toggles visibility
 * so a chosen floor and the floors below it show while higher ones hide. Children of objects
 * tagged floorholder are sorted by their numeric names. A child whose name is not a number from 1
 * to 4 goes to the last slot, which is treated as the roof. Units in rooms on hidden floors get
 * their hidden-room flag set. Other code reaches the component through the static Singleton, set
 * in Awake. Start must have filled the lists before ShowFloor or ShowRoof is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorSelection : MonoBehaviour {

    private static FloorSelection m_signleton;
    /// <summary>
    /// Starts at 5, one past the highest floor ShowFloor accepts, and ShowRoof never changes it.
    /// </summary>
    private int currentFloor = 5;       // init floor 5 aka roof


    /// <summary>
    /// Index i holds floor i+1, and the last index holds the roof. Rooms are only added for
    /// numbered floors, so the last room list stays empty.
    /// </summary>
    private List<Renderer>[] floorRenderers = new List<Renderer>[5];
    private List<Room>[] floorRooms = new List<Room>[5];
	
	// Use this for initialization
	void Awake () {
        m_signleton = this;
	}

    public int CurrentFloor
    {
        get
        {
            return currentFloor;
        }
    }

    public static FloorSelection Singleton
    {
        get
        {
            return m_signleton;
        }
    }
	
    // Use this for initialization
	void Start() {

        for (int i = 0; i < floorRenderers.Length; i++)
        {
            floorRenderers[i] = new List<Renderer>();
        }

        for (int i = 0; i < floorRenderers.Length; i++)
        {
            floorRooms[i] = new List<Room>();
        }

        //Find floor holders
        GameObject[] floorholders = GameObject.FindGameObjectsWithTag("floorholder");

        foreach (GameObject floorholder in floorholders)
        {
            for (int i = 0; i < floorholder.transform.childCount; i++)
            {
                var floor = floorholder.transform.GetChild(i);
                var renderers = floor.GetComponentsInChildren<Renderer>(true);
                int floorNum;
               

                // Example: a child named "3" goes to index 2, while "0", "5" or any non-number
                // goes to the roof slot.
                if (int.TryParse(floor.name, out floorNum) && floorNum > 0 && floorNum < floorRenderers.Length)
                {
					floorRenderers[floorNum - 1].AddRange(renderers);
                    floorRooms[floorNum-1].AddRange(floor.GetComponentsInChildren<Room>(true));
                }
                else
                {
                    //Add non-numeric GameObjects to Roof
                    floorRenderers[floorRenderers.Length - 1].AddRange(renderers);
                }
            }
        }
	}

    /// <summary>
    /// Enables every renderer in every slot, but leaves currentFloor and the units' hidden-room
    /// flags as they are.
    /// </summary>
    public void ShowRoof()
    {
        foreach (List<Renderer> renderers in floorRenderers)
        {
            foreach (Renderer r in renderers)
            {
                r.enabled = true;
            }
        }
    }

    public void ShowFloor(int number)
    {
        // Only 1 to 4 are accepted; any other value changes neither visibility nor currentFloor.
        if (number > 0 && number < floorRenderers.Length)
        {
            for(int i = 0; i < floorRenderers.Length; i++)
            {
                foreach (Renderer r in floorRenderers[i])
                {
                    // Example: number 2 enables indices 0 and 1 (floors 1 and 2) and disables
                    // indices 2 to 4, roof included.
                    if (i < number)
                    {
                        r.enabled = true;
                    }
                    else
                    {
                        r.enabled = false;
                    }
                }
                
				// Slots are visited in rising order. If a unit is listed in rooms on several
				// floors, the highest of those floors sets its final flag.
				foreach (Room r in floorRooms [i])
				{
					if (i >= number)
					{
						foreach (Unit unit in r.unitsInside)
						{
							unit.InHiddenRoom = true;
						}
					}
				}
				
				foreach (Room r in floorRooms [i])
				{
					if (i < number)
					{
						foreach (Unit unit in r.unitsInside)
						{
							unit.InHiddenRoom = false;
						}
					}
				}
            }
            
            
            
            currentFloor = number;
        }
    }



}
