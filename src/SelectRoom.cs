/*
 * Each click flips the global StationRoom highlight flag on or off.
 */
using UnityEngine;

public class SelectRoom : MonoBehaviour {
        
        void OnClick()
        {
                        
            StationRoom.HilightsEnabled = !StationRoom.HilightsEnabled;
            
        }
	
}
