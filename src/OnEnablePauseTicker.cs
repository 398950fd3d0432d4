/*
 * Pauses the ticker each time this object becomes enabled.
 */
using UnityEngine;

public class OnEnablePauseTicker : MonoBehaviour {

    void OnEnable()
    {
        Ticker.Instance.SetPaused(true);
    }
}
