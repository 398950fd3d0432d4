/*
 * MessagePayload carries the texts and callback of a two-button confirmation dialog. ShowDialog
 * finds the dialog's children by fixed paths, fills their labels from the payload and hooks up OK
 * and Cancel. Either button calls the payload's delegate, with true for OK and false for Cancel,
 * then destroys the whole dialog object.
 */
using UnityEngine;

public struct MessagePayload
{
    public ConfirmDialog.ConfirmDialogActionDelegate actionDelegate;
    public string headline;
    public string message;
    public string buttonOkText;
    public string buttonCancelText;

    public MessagePayload(ConfirmDialog.ConfirmDialogActionDelegate actionDelegate, string headline, string message, string buttonOkText, string buttonCancelText)
    {
        this.headline = headline;
        this.message = message;
        this.buttonOkText = buttonOkText;
        this.buttonCancelText = buttonCancelText;
        this.actionDelegate = actionDelegate;
    }
}

public class ConfirmDialog : MonoBehaviour
{
    /// <summary>
    /// Receives the user's choice: true when OK was clicked, false when Cancel was.
    /// </summary>
    public delegate void ConfirmDialogActionDelegate(bool isOk);

    private UILabel _headline;
    private UILabel _message;
    private GameObject _okButton;
    private GameObject _cancelButton;
    private MessagePayload _payload;

    public void ShowDialog(MessagePayload messagePayload)
    {
        // Lookups happen here, not in Awake, so ShowDialog must run before any click; the dialog
        // needs children Buttons/ButtonOK, Buttons/ButtonCancel, Headline/Label and LabelMessage.
        _okButton = transform.Find("Buttons/ButtonOK").gameObject;
        _cancelButton = transform.Find("Buttons/ButtonCancel").gameObject;
        _headline = transform.Find("Headline/Label").GetComponent<UILabel>();
        _message = transform.Find("LabelMessage").GetComponent<UILabel>();

        _payload = messagePayload;
        UILabel okText = _okButton.GetComponentInChildren<UILabel>();
        UILabel cancelText = _cancelButton.GetComponentInChildren<UILabel>();

        okText.text = _payload.buttonOkText;
        cancelText.text = _payload.buttonCancelText;

        _headline.text = _payload.headline;
        _message.text = _payload.message;

        // Handlers are added with +=, so each further call of ShowDialog on the same dialog adds
        // another subscription.
        UIEventListener.Get(_okButton).onClick += OnClickButtonOK;
        UIEventListener.Get(_cancelButton).onClick += OnClickButtonCancel;
    }

    /// <summary>
    /// Handles the callback of the ok button.
    /// </summary>
    /// <param name="go">gameobject of ok button</param>
    private void OnClickButtonOK(GameObject go)
    {
        // The delegate runs before the dialog is destroyed, so it can still read the dialog's
        // state.
        _payload.actionDelegate(true);
        Destroy(gameObject);
    }

    /// <summary>
    /// Handles the callback of the cancel button.
    /// </summary>
    /// <param name="go">gameobject of cancel button</param>
    private void OnClickButtonCancel(GameObject go)
    {
        _payload.actionDelegate(false);
        Destroy(gameObject);
    }


}
