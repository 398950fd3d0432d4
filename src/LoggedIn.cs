using UnityEngine;

public class LoggedIn : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        var name = string.Empty;
        // With no PlayerProfile object the label shows the prefix and an empty name.
        var gObj = GameObject.Find("PlayerProfile");
        if (gObj != null)
        {
            name = gObj.GetComponent<ActivePlayer>().Player;
        }
        gameObject.GetComponent<UILabel>().text = "You are logged in as " + name;
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
