using UnityEngine;

/// <summary>
/// This classes is responsible for removing the message line that has reached its end point.
/// </summary>
public class PagerLabelEndPoint : MonoBehaviour
{
	/// <summary>
	/// Raises the trigger enter event. Removes the message line that has hit this collider.
	/// </summary>
	void OnTriggerEnter() {
		// The parent is the message container. It is taken off the queue first, then the next one
		// is shown, and then it is destroyed.
		Pager.Instance.RemoveFromList(gameObject.transform.parent.gameObject);
		Pager.Instance.HandleQueue();
		
		Destroy(gameObject.transform.parent.gameObject);
	}
}
