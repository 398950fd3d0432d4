/*
 * On click, copies the player string given through SetPlayer into the SelectedPlayer component on
 * the scene object named Grid.
 */
using UnityEngine;

public class SetSelectedPlayer : MonoBehaviour
{
    private GameObject _grid;

    private string _player;

    void Start()
    {
        _grid = GameObject.Find("Grid");
    }

    void Update()
    {
    }

    void OnClick()
    {
        _grid.GetComponent<SelectedPlayer>().PlayerSelected = _player;
    }

    public void SetPlayer(string player)
    {
        _player = player;
    }
}
