/*
 * Keeps a handle sprite on top of a target object while the scroll bar foreground is active in the
 * hierarchy, and hides it otherwise.
 */
using UnityEngine;

public class ScrollBarHandle : MonoBehaviour {
    
    public GameObject scrollBarForeground;
    public GameObject handleTarget;
    public GameObject handleSprite;

    private bool _handlePrefabsFound = true;

    void Start()
    {
        if (scrollBarForeground == null || handleSprite == null || handleTarget == null)
        {            
            Debug.Log("ERROR! One or more public prefab preferences in " + gameObject.name + " have not been setup!");
            // Marks the setup as invalid so Update logs instead of touching the missing objects.
            _handlePrefabsFound = false;
            return;
        }
    }
		
	void OnEnable()
	{
		if(scrollBarForeground.activeInHierarchy)
		{
			ToggleHandleVisibility(true);
		}
	}

	// Update is called once per frame
	void Update () {

        if (_handlePrefabsFound)
        {
           
            // Checked every frame so the handle follows the target and appears or disappears with
            // the foreground.
            if (scrollBarForeground.activeInHierarchy)
            {            
                ToggleHandleVisibility(true);
                UpdateHandlePosition();
            }
            else
            {            
                ToggleHandleVisibility(false);
            }
        }
        else
        {            
            Debug.LogError("ERROR! One or more public prefab preferences in " + gameObject.name + " have not been setup!");
        }
	}

    private void UpdateHandlePosition()
    {  
        // Copies the world position only; the sprite's rotation and scale are untouched.
        handleSprite.transform.position = handleTarget.transform.position;

    }

    private void ToggleHandleVisibility(bool state)
    {     
        handleSprite.SetActive(state);
    }    
}
