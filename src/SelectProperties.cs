using UnityEngine;

/// <summary>
/// Select properties. Deprecated.
/// </summary>
public class SelectProperties : MonoBehaviour {

	/// <summary>
	/// Left empty on purpose; nothing is drawn.
	/// </summary>
	void OnGUI () {
	}

}
