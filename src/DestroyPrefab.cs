/*
 * Destroys its own GameObject whenever this component is disabled, including when its object is
 * deactivated.
 */
#region

using UnityEngine;

#endregion

public class DestroyPrefab : MonoBehaviour
{
    private void OnDisable()
    {
        Destroy(gameObject);
    }
}
