/*
 * Empty abstract MonoBehaviour base that holds no state and defines no behaviour.
 */
using UnityEngine;

public abstract class ManagementModeMenu : MonoBehaviour {
    protected ManagementModeMenu()
    {
    }
}
