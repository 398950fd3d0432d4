/*
 * Shows a short on-screen log of messages in a fixed number of stacked label slots, playing a
 * sound for some message types. ShowAction creates a label from the prefab and colours it. It puts
 * the label in the next free slot, or, when every slot is taken, destroys the oldest label and
 * shifts the rest up. Update removes the oldest line each time scrollInterval passes with no new
 * message. Awake must run before ShowAction, because it allocates the slot arrays and computes
 * their positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionLog : MonoBehaviour {

    public enum Type {
        Error,
        Message,
        Default
    }

    /// <summary>
    /// Type.Default has no entry, so PlaySound stays silent for it.
    /// </summary>
    private readonly Dictionary<Type, string> _typeAudioNameDictionary = new Dictionary<Type, string>
                                                                             {
                                                                                 {Type.Error, "actionlogError"},
                                                                                 {Type.Message, "actionlogNotice"},
                                                                             };
    public UIPanel logPanel;
    public UILabel labelPrefab;
    public Vector3 labelOffset = new Vector3(15, -10, 0);
    public float lineHeight = 20;
    public int lines = 3;

    private int _lineCount;
    private UILabel[] _labels;
    private Vector3[] _positions;
    private float _timeSinceLastUpdate;
    public float scrollInterval = 5.0f;

    private static ActionLog _instance;
    public static ActionLog Instance
    {
        get { return _instance; }
    }


    public void ShowAction(string message, Type type = Type.Default)
    {
        var nextLabel = (UILabel)Instantiate(labelPrefab);

        nextLabel.text = message;
        nextLabel.transform.parent = logPanel.transform;
        nextLabel.transform.localScale = labelPrefab.transform.localScale;

        SetTextColor(nextLabel, type);

        // Restarting the timer means a fresh message delays the next automatic scroll.
        _timeSinceLastUpdate = 0;

        if (_lineCount < lines)
        {
            nextLabel.transform.localPosition = _positions[_lineCount];

            _labels[_lineCount] = nextLabel;
            _lineCount++;
        }
        else
        {
            // Only reached when _lineCount equals lines, so the new label takes the bottom slot.
            MoveLabelsUp(nextLabel);
        }

        PlaySound(type);
    }

    void SetTextColor(UILabel label, Type type)
    {
        switch (type)
        {
            case Type.Error:
                label.color = Color.red;
                break;
            case Type.Default:
            case Type.Message:
            default:
                label.color = Color.white;
                break;
        }
    }

    void MoveLabelsUp(UILabel label)
    {
        // An empty first slot means nothing is shown, so the method returns without shifting or
        // placing anything.
        if (_labels[0] == null)
        {
            return;
        }

        Destroy(_labels[0].gameObject);

        // Each label moves one slot toward slot 0 and takes that slot's stored position.
        for (int i = 1; i < _lineCount; i++)
        {
            _labels[i - 1] = _labels[i];
            if (_labels[i-1] != null)
            {
                _labels[i - 1].transform.localPosition = _positions[i - 1];
            }
        }

        // A null label comes from the timed scroll in Update, so the count of shown lines shrinks
        // by one instead of a new label being placed.
        if (label == null)
        {
            _lineCount--;
        }
        else
        {
            label.transform.localPosition = _positions[lines - 1];
            _labels[lines - 1] = label;
        }
    }

    void Awake()
    {
        SetActionLog();
    }

    void SetActionLog()
    {
        _instance = this;
        _labels = new UILabel[lines];
        _positions = new Vector3[lines];

        for (int i = 0; i < lines; i++)
        {
            // With offset (15,-10,0), lineHeight 20 and 3 lines, the slots sit at y -10, -30 and
            // -50.
            _positions[i] = labelOffset - new Vector3(0, i*lineHeight, 0);
        }
    }

    void Update()
    {
        _timeSinceLastUpdate += Time.deltaTime;

        // With scrollInterval 5, the oldest line is dropped after 5 seconds without a new message.
        if (_timeSinceLastUpdate > scrollInterval)
        {
            MoveLabelsUp(null);
            _timeSinceLastUpdate = 0;
        }
    }


    private void PlaySound(Type type)
    {
        if (_typeAudioNameDictionary.ContainsKey(type))
        {
            SoundManager.Instance.PlayUISound(_typeAudioNameDictionary[type]);
        }
    }
}
