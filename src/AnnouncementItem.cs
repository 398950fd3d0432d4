/*
 * Backs one clickable announcement entry. Other code fills its payload properties and click
 * handler, calls ReduceDeleteTime once per tick, and listens on TimeDepleted to learn when the
 * countdown has run out. Releasing the left mouse button over the entry runs the assigned handler
 * with this item. Releasing the right or middle button asks Announcements to remove it unless its
 * priority is High.
 */
#region

using System;
using UnityEngine;

#endregion

public class AnnouncementItem : MonoBehaviour
{
    public enum Priority
    {
        High,
        Medium,
        Low
    }

    public delegate void delegateMethod(AnnouncementItem item);
    public Action<AnnouncementItem> TimeDepleted;

    private UnityEngine.GameObject _topicToActivate = null;

    private Article _articleToOpen = null;
    private ManagementModeGUIManager.EventDialogData _eventData = null;
    private FiremanOnStation _fireman = null;
    /// <summary>
    /// Starts at -1, so unless a caller sets a lifetime, the very first ReduceDeleteTime call
    /// already raises TimeDepleted.
    /// </summary>
    private int _timeToDelete = -1;
    private Priority? _priority = Priority.Low;
    private delegateMethod _delegateMethod = null;

    public ManagementModeGUIManager.EventDialogData EventData
    {
        get { return _eventData; }
        set { _eventData = value; }
    }

    public Article ArticleToOpen
    {
        get { return _articleToOpen; }
        set { _articleToOpen = value; }
    }
    public int TimeToDelete
    {
        get { return _timeToDelete; }
        set { _timeToDelete = value; }
    }

    public FiremanOnStation StationFireman
    {
        get { return _fireman; }
        set { _fireman = value; }
    }

    public Priority? ItemPriority
    {
        get
        {
            // A null priority reads back as Low and is stored as Low from then on.
            if (!_priority.HasValue)
                _priority = Priority.Low;
            return _priority;
        }
        set { _priority = value; }
    }
    public delegateMethod DelegateMethod
    {
        get { return _delegateMethod; }
        set { _delegateMethod = value; }
    }

    /// <summary>
    /// Counts down by one per call while the value is zero or more, and raises TimeDepleted on
    /// every call once it is below zero. With TimeToDelete 2, three calls take it 2→1→0→-1 and the
    /// fourth call raises the event.
    /// </summary>
    public void ReduceDeleteTime(Ticker tick)
    {
        var second = 1;

        if (TimeToDelete >= 0)
        {
            TimeToDelete -= second;
        }
        else
        {
            if (TimeDepleted != null) TimeDepleted(this);
        }
    }

    public void OnMouseOver()
    {
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            if (_delegateMethod != null)
            {
                _delegateMethod(this);
            }
        }
        else if (Input.GetKeyUp(KeyCode.Mouse2) || Input.GetKeyUp(KeyCode.Mouse1))
        {
            // Compares the raw field, so a null priority also counts as not High and the item can
            // be removed.
            if (_priority != Priority.High)
                Announcements.Instance.RemoveAnnouncement(this);
        }
    }
}
