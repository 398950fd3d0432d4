/*
 * Sets up the chief's office menu when it first starts: it wires the close button, fills in the
 * headline and tab labels from localized text, and logs an error for each expected object that is
 * not found. Before hiding the window, closing records the currently checked tab on the GUIMenu,
 * so the same tab can be opened next time.
 */
using UnityEngine;

public class ChiefsOffice : ManagementModeMenu
{
	void Start () 
	{
        var buttonClose = this.transform.FindByName("ButtonClose", true, false);
        if (buttonClose != null)
        {
            // Registration happens in Start, which Unity calls once per component, so the handler
            // is attached once.
            UIEventListener.Get(buttonClose.gameObject).onClick += CloseWindow;
        }
        else
        {
            Debug.LogError("Coundn't find close button from Chief's office.");
        }

        var headline = this.transform.FindByName("MainHeadline", true, false);
        if (headline != null)
        { 
            var headlineLabel = headline.GetComponentInChildren<UILabel>();
            if(headlineLabel)
            {
                headlineLabel.text = Language.Get("MM_CHEIFSOFFICE_HEADLINE");
            }
            else
            {
                Debug.LogError("Couldn't find component UILabel from Headline. Add a child to a MainHeadline GameObject and add component UILabel to it.");
            }
        }
        else
        {
            Debug.LogError("GameObject called MainHeadline wasn't found. Chief's office seems to be quite broken.");
        }

        

        SetupTabs();
	}

    private void SetupTabs()
    {
        var tabs = this.transform.FindByName("Tabs", true, false);

        if (tabs != null)
        {
            // Iterating a Transform visits its direct children only, so each child of Tabs is
            // treated as one tab and matched by its GameObject name.
            foreach (Transform tab in tabs)
            {
                var tabLabel = tab.FindComponent<UILabel>("Label", false);
                if (tabLabel)
                {
                    switch (tab.name)
                    {
                        case "tab_0economy":
                            tabLabel.text = Language.Get("MM_CHEIFSOFFICE_TAB_ECONOMY");
                            break;
                        case "tab_1personnel":
                            tabLabel.text = Language.Get("MM_CHEIFSOFFICE_TAB_PERSONNEL");
                            break;
                        case "tab_2vehicles":
                            tabLabel.text = Language.Get("MM_CHEIFSOFFICE_TAB_VEHICLES");
                            break;
                        case "tab_4library":
                            tabLabel.text = Language.Get("MM_CHEIFSOFFICE_TAB_LIBRARY");
                            break;
                        // Any tab name not listed here keeps whatever label text it already had.
                        default:
                            Debug.LogError("There shouldn't be a tab called " + tab.name + "!");
                            break;
                    }
                }
                else
                {
                    Debug.LogError("Tab " + tab.name + " doesn't contain component UILabel. No tab name can be shown!");
                }
            }
        }
        else
        {
            Debug.LogError("Chief's office is missing all the tabs!");
        }
    }

    void CloseWindow(GameObject go)
    {
        GUIMenu guiMenu = this.gameObject.GetComponent<GUIMenu>();
        if (guiMenu != null)
        {
            var currentTabs = guiMenu.GetTabs();
            // Array.Find returns null when no tab is checked, and that null is passed on as the
            // tab to open.
            var checkedTab = System.Array.Find(currentTabs, obj => obj.isChecked);
            guiMenu.SetTabToOpenWhenActivated(checkedTab);
        }

        // NGUITools.SetActive deactivates the window's GameObject and its children rather than
        // destroying it.
        NGUITools.SetActive(this.gameObject, false);
    }
}
