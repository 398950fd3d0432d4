/*
 * Swings the object's local rotation from the closed to the open angle and back once, one
 * coroutine per leg, each taking 1/speed seconds.
 */
using UnityEngine;
using System.Collections;

public class RotateTest2 : MonoBehaviour
{
    private Quaternion closed;
    private Quaternion open;
    public float closedAngle;
    public float openAngle = 120;
    public Vector3 axisToRotateAround = Vector3.up;
    public float speed = 1;

    void Start()
    {
        // The axis is scaled by the angle and used as Euler angles, so up with 120 gives a 120
        // degree turn about Y.
        closed = Quaternion.Euler(axisToRotateAround*closedAngle);
        open = Quaternion.Euler(axisToRotateAround * openAngle);

        StartCoroutine(Toggle(Time.time));

    }

   

    void Update()
    {

    }

    IEnumerator Toggle(float time, bool openDoor = true)
    {
        bool stop = false;

        do
        {
            var lerp = (Time.time - time) * speed;

            Quaternion rot;
            if (openDoor)
            {
                rot = Quaternion.Lerp(closed, open,  lerp);
            }
            else
            {
                rot = Quaternion.Lerp(open, closed, lerp);
            }

            this.transform.localRotation = rot;

            yield return null;

            // Checked after the frame with lerp at 1 or more, which Lerp clamps, has been applied;
            // with speed 0 the loop never ends.
            if (lerp >= 1)
            {
                stop = true;
            }

        } while (!stop);

        if (openDoor)
        {
            StartCoroutine(Toggle(Time.time, !openDoor));
        }
    }
}
