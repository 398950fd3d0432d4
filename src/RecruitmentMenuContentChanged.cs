/*
 * Each time this object is enabled, it reports its recruitment type to the menu if one is
 * assigned.
 */
using UnityEngine;

public class RecruitmentMenuContentChanged : MonoBehaviour {

    public RecruitmentMenu menu;
    public RecruitmentMenu.RecruitmentType type;

    void OnEnable()
    {
        if (menu != null)
        {
            menu.ContentChanged(type);
        }
    }
}
