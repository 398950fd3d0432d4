/*
 * Shows a bottom-left button that spawns the PlayerUnit prefab at SpawnLoc and sends its
 * NavMeshAgent to MoveTarget.
 */
using UnityEngine;

public class PlayerUnitySpawner : MonoBehaviour
{
    public GameObject PlayerUnit;
    public Transform SpawnLoc;
    public Transform MoveTarget;

    private bool unityPoolEmpty;

    private void Start()
    {

    }

    void OnGUI()
    {
        if (unityPoolEmpty)
        {
            return;
        }

        if (GUI.Button(new Rect(20, Screen.height - 50, 100, 50), "Call Firetruck!"))
        {
            SpawnUnit();
        }
    }

    private void SpawnUnit()
    {
        var truck = (GameObject)Instantiate(PlayerUnit, SpawnLoc.position, SpawnLoc.rotation);

        var agent = truck.GetComponent<UnityEngine.NavMeshAgent>();
        if (agent != null)
        {
            agent.destination = MoveTarget.position;
            // Set only when the spawned object has an agent; from then on OnGUI returns early and
            // the button disappears.
            unityPoolEmpty = true;
        }
    }
}
