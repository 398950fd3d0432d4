/*
 * Loads the "3_ManagementMode" scene when this object receives OnClick.
 */
using UnityEngine;

public class BackToManagementMode : MonoBehaviour {

    private void OnClick()
    {
        Application.LoadLevel("3_ManagementMode");
    }
}
