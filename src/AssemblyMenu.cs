/*
 * Starts hidden and flips its own active state each time StationDispatch.MenuPressed fires; the
 * subscription lasts from Awake to OnDestroy.
 */
using UnityEngine;

public class AssemblyMenu : MonoBehaviour
{
    #region Upper Menu
    void Awake()
    {
        StationDispatch.MenuPressed += ToggleMenu;
        NGUITools.SetActive(gameObject, false);
    }

    void OnDestroy()
    {
        StationDispatch.MenuPressed -= ToggleMenu;
    }

    public void ToggleMenu()
    {
        NGUITools.SetActive(gameObject, !gameObject.activeInHierarchy);
    }
    #endregion

}
