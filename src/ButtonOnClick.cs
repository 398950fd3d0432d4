public class ButtonOnClick : UnityEngine.MonoBehaviour
{

    //This script invokes a method of another script onClick event. 
    //Both script and parameters are set from Unity's Inspector.
    public UnityEngine.GameObject OnClickReceiver;
    public string MethodToCall;
    public string ParameterToPass;

    private void Awake()
    {
        // On failure the component removes itself, so OnClick never runs against a missing
        // receiver.
        if (!CheckPublicFields())
        {
            UnityEngine.Debug.LogError("Some of the public fields are empty. This script can not work correctly!");
            UnityEngine.Object.Destroy(this);
            return;
        }
    }

    private void OnClick()
    {
        // SendMessage passes ParameterToPass as a string, so the receiving method must take one
        // string argument or none; a missing receiver is ignored silently.
        OnClickReceiver.SendMessage(MethodToCall, ParameterToPass, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }

    private bool CheckPublicFields()
    {
        // Only OnClickReceiver is checked here; an empty MethodToCall is not caught at Awake.
        return Toolkit.AreAllAttributesNotNull(OnClickReceiver);
    }
}
