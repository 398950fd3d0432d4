// Replacement for NGUI's UIDragScrollView: forwards drags on an item to the scroll view around it;
// nothing scrolls here, so it only marks the object.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
