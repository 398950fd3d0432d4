/*
 * Component exposing four assignable GameObjects for tool use audio.
 */
using UnityEngine;

public class ToolsSoundBank : MonoBehaviour {
    public GameObject audioUseHose;
    public GameObject audioUseExtinguisher;
    public GameObject audioUseAxe;
    public GameObject audioUseJaws;
}
