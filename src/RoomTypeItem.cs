/*
 * List entry for one room area: on Start it fills its two child labels with a fixed description
 * and an English name for roomType, and a click stores roomType as the ManagementModeManager's
 * room type.
 */
using UnityEngine;

public class RoomTypeItem : MonoBehaviour
{        
    //declare add of all possible Room types
    public StationRoom.Area roomType;
    
    void Start()
    {
        SetItemLabels();
    }

    void Update()
    {
    
    }

    public void SetItemLabels()
    {
        // Both labels must be direct children with these exact names; Transform.Find returns null
        // otherwise.
        UILabel roomTypeLabel = transform.Find("RoomTypeLabel").GetComponent<UILabel>();
        UILabel roomDescriptionLabel = transform.Find("DescriptionLabel").GetComponent<UILabel>();

        //Set Descriptions
        roomDescriptionLabel.text = "Lorem ipsum dolor sit amet";
                
        //Set Label Text
        switch(roomType)
        {
            case StationRoom.Area.Bathroom:
                roomTypeLabel.text = "Bathroom";
                break;

            case StationRoom.Area.Canteen:
                roomTypeLabel.text = "Canteen";
                break;

            case StationRoom.Area.Dormitory:
                roomTypeLabel.text = "Dormitory";
                break;

            case StationRoom.Area.FireDepartmentMuseum:
                roomTypeLabel.text = "Fire department museum";
                break;

            case StationRoom.Area.Gym:
                roomTypeLabel.text = "Gym";
                break;

            case StationRoom.Area.Lavatory:
                roomTypeLabel.text = "Lavatory";
                break;

            case StationRoom.Area.LectureRoom:
                roomTypeLabel.text = "Lecture room";
                break;

            case StationRoom.Area.MaintenanceRoom:
                roomTypeLabel.text = "Maintainence room";
                break;

            case StationRoom.Area.Office:
                roomTypeLabel.text = "Office";
                break;

            case StationRoom.Area.StaffRoom:
                roomTypeLabel.text = "Staff room";
                break;
        }                       
    }

    void OnClick()
    {
        // Looks up the manager by the AssetManager object's name on every click.
        GameObject manager = GameObject.Find("AssetManager");
        manager.GetComponent<ManagementModeManager>().RoomType = roomType;        
    }
}
