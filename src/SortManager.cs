/*
 * Turns clicks on child sort buttons into sort requests for gameObjectToSort. Each button's
 * SortTypes lists up to two sort kinds. Clicking a button whose first kind is the current one
 * switches to its second kind; otherwise it switches to its first.
 */
using UnityEngine;

public class SortManager : MonoBehaviour
{
    public GameObject gameObjectToSort;

    ChiefsOfficeGrid.SortBy _currentSortByType;

    // Use this for initialization
    void Start()
    {
        // Only direct children are scanned, and only those with a SortTypes component get the
        // click handler.
        foreach (Transform child in transform)
        {
            if (child.GetComponent<SortTypes>())
            {
                UIEventListener.Get(child.gameObject).onClick += OnClickSort;
            }
        }
    }

    void OnClickSort(GameObject go)
    {
        SortTypes sortType = go.GetComponent<SortTypes>();

        if (sortType == null)
        {
            return;
        }

        //Determine the type of sort
        bool haveSortByType = false;
        foreach (ChiefsOfficeGrid.SortBy s in sortType.sortByTypes)
        {
            if (s == _currentSortByType)
            {
                haveSortByType = true;
                break;
            }
        }

        // With types [A, B]: current A gives B, current B gives A, and anything else gives A. A
        // one-entry list always gives A.
        if (haveSortByType)
        {
            if (sortType.sortByTypes[0] == _currentSortByType && sortType.sortByTypes.Length > 1)
            {
                Sort(sortType.sortByTypes[1]);
            }
            else
            {
                Sort(sortType.sortByTypes[0]);
            }
        }
        else
        {
            Sort(sortType.sortByTypes[0]);
        }
    }

    void Sort(ChiefsOfficeGrid.SortBy sortByType)
    {
        _currentSortByType = sortByType;

        if (gameObjectToSort != null)
        {
            // The new kind is sent as the argument of a "Sort" message, and it is stored as
            // current even when there is no target.
            gameObjectToSort.SendMessage("Sort", _currentSortByType);
        }
    }
}
