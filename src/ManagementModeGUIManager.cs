using UnityEngine;
using System;

/// <summary>
/// Holds the management mode's windows (help, unit management, the 3D view, the alarm window and
/// the event dialog) for the scripts that open them, and raises RoomIconKeyPressed on the I key.
/// </summary>
public class ManagementModeGUIManager : MonoBehaviour
{
    /// <summary>
    /// Texts and characters of a two-button event dialog. buttonPressed gets the pressed button,
    /// named "Button1" or "Button2".
    /// </summary>
    public class EventDialogData
    {
        public string headline;
        public string description;
        public string button1name;
        public string button1tooltip;
        public string button2name;
        public string button2tooltip;
        public Character character1;
        public Character character2;
        public UIEventListener.VoidDelegate buttonPressed;
    }

    private static ManagementModeGUIManager _instance;

    public static event Action RoomIconKeyPressed;

    public GameObject uiCameraObject;
    public GameObject helpMenu;
    public GameObject unitManagement;
    public GameObject view3D;
    public GameObject alarmWindow;
    public GameObject eventDialog;

    public static ManagementModeGUIManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        // The floating names, icons, buttons and room icons live under the UI camera, so UIRoot
        // broadcasts such as PropPlaced reach them.
        Transform floatingParent = uiCameraObject.transform;
        GUIHelper.Instance.FloatingTextParent = GUIHelper.Instance.FloatingIconParent = floatingParent;
        GUIHelper.Instance.FloatingButtonParent = GUIHelper.Instance.FloatingRoomIconParent = floatingParent;
    }

    void OnDestroy()
    {
        if (_instance == this) _instance = null;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.I) && RoomIconKeyPressed != null)
        {
            RoomIconKeyPressed();
        }
    }

    public void ShowAlarmWindow()
    {
        NGUITools.SetActive(alarmWindow, true);
    }

    /// <summary>
    /// Fills the dialog's children Headline, Description, Button1 and Button2 (each with a label)
    /// and the portraits Character1 and Character2; Character2 is hidden when there is no second
    /// character.
    /// </summary>
    public void ShowEventDialog(EventDialogData data)
    {
        NGUITools.SetActive(eventDialog, true);
        Transform dialog = eventDialog.transform;
        dialog.FindComponent<UILabel>("Headline").text = data.headline;
        dialog.FindComponent<UILabel>("Description").text = data.description;
        SetButton(dialog.FindByName("Button1"), data.button1name, data.button1tooltip, data.buttonPressed);
        SetButton(dialog.FindByName("Button2"), data.button2name, data.button2tooltip, data.buttonPressed);

        GameObject portrait1 = dialog.FindByName("Character1").gameObject;
        GUIHelper.Instance.CreateCharacterPortrait(data.character1, Vector3.one, ref portrait1);
        GameObject portrait2 = dialog.FindByName("Character2").gameObject;
        NGUITools.SetActive(portrait2, data.character2 != null);
        if (data.character2 != null) GUIHelper.Instance.CreateCharacterPortrait(data.character2, Vector3.one, ref portrait2);
    }

    private void SetButton(Transform button, string text, string tooltip, UIEventListener.VoidDelegate pressed)
    {
        button.GetComponentInChildren<UILabel>().text = text;
        GUIHelper.Instance.CreateTooltip(button.gameObject, tooltip);
        // Replaces the handler of an earlier dialog.
        UIEventListener.Get(button.gameObject).onClick = pressed;
    }

    public void HideEventDialog()
    {
        NGUITools.SetActive(eventDialog, false);
    }
}
