using UnityEngine;

public class ScrollPanel : MonoBehaviour
{
    private float _originalYPosition;
    void Start()
    {
        _originalYPosition = transform.position.y;
    }
	/// <summary>
	/// Called with the scroll amount. This assumes at least one UIDragObject child exists,
	/// otherwise dragObjects[0] throws.
	/// </summary>
	void OnScroll(float scrollValue)
    {
		// Get an array of the drag objects
		UIDragObject[] dragObjects = gameObject.GetComponentsInChildren<UIDragObject>();
		
		// Get the local scale
		float localScaleY = dragObjects[0].transform.localScale.y;
		
		// The count of drag objects
		int dragObjectCount = dragObjects.Length;
		
		Vector3 temp = transform.position;
		// The new Y is offset from the starting Y. For example, 3
		// items with scale 1, scroll 0.5 and an original Y of 2 give Y = (3+1)*0.5+2 = 4.
		temp.y = (dragObjectCount + localScaleY) * scrollValue + _originalYPosition;
		transform.position = temp;
     }


}
