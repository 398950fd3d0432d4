using UnityEngine;
using System;

/// <summary>
/// The station's dispatch button: a click tells the listeners (the assembly menu) to toggle.
/// </summary>
public class StationDispatch : MonoBehaviour
{
    public static event Action MenuPressed;

    void OnClick()
    {
        if (MenuPressed != null) MenuPressed();
    }
}
