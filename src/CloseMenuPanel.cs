/*
 * Closing the clicked button's parent: destroys or hides it, or when fading is on, starts the fade
 * on a window-tagged object instead.
 */
using UnityEngine;

public class CloseMenuPanel : MonoBehaviour
{
	
	
	public bool destroyOnClose = false;
    public bool usefadeIn = true;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnClick()
	{
		if(destroyOnClose)
			Object.Destroy(transform.parent.gameObject);
        else
        {
            if (usefadeIn)
            {
                // Only one window-tagged object fades; the early return skips hiding the parent.
                GameObject go = GameObject.FindGameObjectWithTag("window");
                go.GetComponent<FadeOut>().IsFading = true;
                return;
            }
            NGUITools.SetActive(transform.parent.gameObject, false);
        }
	}
}
