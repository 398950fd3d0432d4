/*
 * Component holding one public testingFreePlay flag and no behaviour of its own.
 */
using UnityEngine;

public class ACFix : MonoBehaviour {

    public bool testingFreePlay;

}
