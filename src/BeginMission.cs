using UnityEngine;

public class BeginMission : MonoBehaviour
{
    /// <summary>
    /// Name of the scene that will be loaded.
    /// </summary>
	public string scene;
}
