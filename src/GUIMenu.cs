using UnityEngine;

/// <summary>
/// A menu window with tabs (the UICheckbox children). The tab set to open is checked each time
/// the menu is activated.
/// </summary>
public class GUIMenu : MonoBehaviour
{
    private UICheckbox _tabToOpen;

    void OnEnable()
    {
        if (_tabToOpen != null) _tabToOpen.isChecked = true;
    }

    public UICheckbox[] GetTabs()
    {
        return GetComponentsInChildren<UICheckbox>(true);
    }

    public void SetTabToOpenWhenActivated(UICheckbox tab)
    {
        _tabToOpen = tab;
    }
}
