/*
 * Keeps a player string on a GameObject that survives scene changes, so a value set in one scene
 * can be read from the same component in later scenes.
 */
using UnityEngine;

public class ActivePlayer : MonoBehaviour
{

    //==================================================================
    //                       VARIABLES
    //==================================================================

    private string _player;

    //==================================================================
    //                       Mutator/Accessor
    //==================================================================
    public string Player
    {
        get { return _player; }
        set{ _player = value; }
    }

    //==================================================================
    //                       Unity functions
    //==================================================================

    void Awake()
    {
        // Marks the whole GameObject, not just this component, to be kept when a new scene loads.
        DontDestroyOnLoad(gameObject);
    }



}
