/*
 * A component whose Awake is empty; it has no other behaviour.
 */
using UnityEngine;


public class StateMachineUnityHook : MonoBehaviour 
{
    private void Awake()
    {
    }
    

}
