/*
 * Fills the attached GUIText with six lines of control instructions when the scene starts; Update
 * does nothing.
 */
using UnityEngine;

public class TempTutorial : MonoBehaviour 
{
    void Start()
    {
        // Six placeholders joined by newlines match the six strings, one instruction per line;
        // guiText is the legacy accessor for this object's GUIText component.
        guiText.text = string.Format("{0}\n{1}\n{2}\n{3}\n{4}\n{5}", 
                                     "Use WASD keys to pan the camera or bring mouse pointer to the edges of the screen",
                                     "You can also rotate the view by pressing left alt or middle mouse button",
                                     "Click \"Call Firetruck!\" to send the firetruck to the scene",
                                     "Deploy firefighters from the truck by clicking the button above the truck while it is selected",
                                     "You can send firefighters inside by clicking the interiors of the house",
                                     "You can extinguish the flames by sending a firefighter near the burning point");
    }
    
    void Update()
    {
    }
}
