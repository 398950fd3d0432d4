/*
 * Data-only component that tags a GameObject with a room functional type.
 */
using UnityEngine;

public class RoomType : MonoBehaviour {

    public StationRoom.RoomFunctionalType roomFunctionalType;
}
