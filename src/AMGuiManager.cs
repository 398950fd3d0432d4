/*
 * Hooks the back button's click so the game is unpaused without showing the pause menu and the
 * management mode scene is loaded.
 */
using UnityEngine;

public class AMGuiManager : MonoBehaviour {
    public PauseMenu pauseMenu;
    public GameObject backToManagementMode;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(backToManagementMode).onClick += BackToManagementMode;
	}

    void BackToManagementMode(GameObject go)
    {
        pauseMenu.SetPauseWithoutMenu(false);
        Application.LoadLevel("3_ManagementMode");
    }
}
