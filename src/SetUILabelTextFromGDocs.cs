/*
 * At startup, fills a label with text looked up by key, optionally in a named sheet, then lets a
 * repositioning component on the same object run.
 */
using UnityEngine;

public class SetUILabelTextFromGDocs : MonoBehaviour
{
    public UILabel label;

    public string key;

    public string sheetName;

    private SetLabelPositionAfterAnotherLabel reposition;

    void Start() 
    {
        if(label == null) 
        {
            label = GetComponentInChildren<UILabel>();
            if (label == null)
            {
                Debug.LogError("No label is set and couldn't find one from " + gameObject.name + "'s children.");
                return;
            }
        }


        // Only null stops here; an empty key is still looked up.
        if (key == null) 
        {
            Debug.Log("Key is null! You need to set correct key to that field.");
            return;
        }

        // A null or empty sheetName uses the one-argument lookup.
        if (string.IsNullOrEmpty(sheetName))
        {
            label.text = Language.Get(key);
        }
        else
        {
            label.text = Language.Get(key, sheetName);
        }
        
        reposition = gameObject.GetComponent<SetLabelPositionAfterAnotherLabel>();

        if(reposition != null)
            reposition.SetPosition();
    }
}
