/*
 * Lists the sort kinds one sort button switches between, with two slots by default.
 */
using UnityEngine;

public class SortTypes : MonoBehaviour
{
    public ChiefsOfficeGrid.SortBy[] sortByTypes = new ChiefsOfficeGrid.SortBy[2];
}
