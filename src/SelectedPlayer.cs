/*
 * Holds the most recently set player name as a plain string, for other components to read or
 * change.
 */
using UnityEngine;

public class SelectedPlayer : MonoBehaviour
{
    private string _playerSelected;

    public string PlayerSelected
    {
        get
        {
            return _playerSelected;
        }
        set
        {
            _playerSelected = value;
        }
    }
}
