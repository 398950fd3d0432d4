using UnityEngine;

public class InitiateMessagePanel : MonoBehaviour {
	public GameObject OKButton;

	// Use this for initialization
	void Start () {
		// The handler is added once in Start and is not removed, because the panel destroys itself
		// on close.
		UIEventListener.Get(OKButton).onClick += CloseMessagePanel;
	}

	// Method to set the window message from outside
	public void SetMessage(string message) {
		// Both lookups expect direct children named "Message" and "Header" with a UILabel, or they
		// throw.
		transform.FindChild("Message").GetComponent<UILabel>().text = message;
	}
	
	// Method to set the window header from outside
	public void SetHeader(string header) {
		transform.Find("Header").GetComponent<UILabel>().text = header;
	}

	// Closes the message window
	void CloseMessagePanel(GameObject go) {
		Destroy(this.gameObject);
	}


}
