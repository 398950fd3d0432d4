/*
 * On click, asks the FreePlayController singleton to start or pause a mission, passing true.
 */
using UnityEngine;

public class OnClickStartFreePlay : MonoBehaviour {

	void OnClick() {
		FreePlayController.Instance.StartOrPauseMission(true);
	}
}
