/*
 * Holds the room area an icon stands for and the icon's width; RoomIconGrid sets both and uses
 * them for layout.
 */
using UnityEngine;

public class RoomIconArea : MonoBehaviour
{
    private StationRoom.Area _room;
    private float _width;

    public StationRoom.Area Room
    {
        get { return _room; }
        set { _room = value; }
    }

    public float Width
    {
        get { return _width; }
        set { _width = value; }
    }
}
