/*
 * Moves this object along its local z axis as the main camera zooms, from maxHeight at the parent
 * camera's minimum field of view to minHeight at its maximum.
 */
using UnityEngine;

public class Microphone : MonoBehaviour
{
    private float posChange;
    private float newValue;
    private float minFov;
    private float maxFov;

    public float minHeight = 10f;
    public float maxHeight = 30f;

    void Start()
    {
        maxCamera cam = transform.parent.GetComponent<maxCamera>();
        minFov = cam.minFov;
        maxFov = cam.maxFov;
    }

    void Update()
    {
        // With an fov range of 20–60, an fov of 40 gives 0.5 and a z of 20; Lerp clamps values
        // outside the range.
        newValue = (Camera.main.fov - minFov) / (maxFov - minFov);
        posChange = Mathf.Lerp(maxHeight, minHeight, newValue);
        

        transform.localPosition = new Vector3(0, 0, posChange);
    }
}
