/*
 * Looks up a localised thought by number among the keys starting with "RTHOUGHT", loading the
 * whole set from the sheet on first use.
 */
using UnityEngine;
using System.Collections.Generic;

public static class RecentThoughts
{
    static string thoughtKey = "RTHOUGHT";
    static string sheetName = "RecentThoughts";

    static Dictionary<string, string> _allThoughts;
    static Dictionary<string, string> AllThoughts
    {
        get
        {
            if (_allThoughts == null)
            {
                _allThoughts = Language.GetAllBeginningWith(thoughtKey, sheetName);
            }

            return _allThoughts;
        }
    }

    /// <summary>
    /// Index 7 is looked up as "007" and returned wrapped in double quotes; a missing key makes the
    /// dictionary throw KeyNotFoundException.
    /// </summary>
    public static string GetRecentThought(int index)
    {
        return '"' + AllThoughts[index.ToString("D3")] + '"';
    }
}
