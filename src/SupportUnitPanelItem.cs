/*
 * Counts down to a support unit's arrival on a card label. InstantiateItem sets a wall-clock
 * arrival time and starts a repeating timer, and pause changes push that time back. Once the time
 * passes, the TimeElapsed event is raised so the owner can remove the card.
 */
using System;
using UnityEngine;

public class SupportUnitPanelItem : MonoBehaviour {


    private UILabel _timeLabel;
    private GameObject _pictureParent;

    private DateTime _arrivalTime;

    private bool _isPauseOn;
    private DateTime _timeWhenPaused;

    public Vector3 pictureSize;

    public event Action<SupportUnitPanelItem> TimeElapsed;

    private void Awake()
    {
        _timeLabel = transform.FindComponent<UILabel>("Label");
        if (_timeLabel == null)
        {
            Debug.LogError("Couldn't find component UILabel from SupportUnitPanelItem prefab. Add it.");
        }

        var picture = transform.FindByName("Picture");
        if (picture)
        {
            _pictureParent = picture.gameObject;
        }
        else
        {
            Debug.LogError("Couldn't find child called Picture from SupportUnitPanelItem prefab. Add it.");
        }
    }

    void OnDestroy()
    {
        PauseMenu.gamePaused -= PauseChanged;
    }

    public void InstantiateItem(string supportVehicleId, int eta)
    {
        PauseMenu.gamePaused += PauseChanged;
        GUIHelper.Instance.CreateSupportVehiclePicture(supportVehicleId, pictureSize, _pictureParent, false);
       
        // The eta is in seconds and is measured on DateTime.Now, not on game time.
        _arrivalTime = DateTime.Now.Add(new TimeSpan(0, 0, eta));
         
        InvokeRepeating("UpdateTimer", 0f, 0.2f);
    }

    void PauseChanged(PauseMenu obj)
    {
        _isPauseOn = obj.GetPauseState();

        if (_isPauseOn)
        {
            _timeWhenPaused = DateTime.Now;
        }
        else
        {
            // Adds the paused span to the arrival: a 30 second pause moves the arrival 30 seconds
            // later.
            var pauseTime = DateTime.Now - _timeWhenPaused;
            _arrivalTime = _arrivalTime.Add(pauseTime);
        }
    }

    void UpdateTimer()
    {
        var timeLeft = _arrivalTime - DateTime.Now;

        // The event keeps firing every 0.2 seconds while time is up, until a listener destroys
        // this item.
        if (timeLeft <= TimeSpan.Zero)
        {
            if (TimeElapsed != null) TimeElapsed(this);
            return;
        }

        // Only the minute and second parts are shown: 75 seconds left reads "1:15".
        string minutes = timeLeft.Minutes.ToString();
        string seconds = timeLeft.Seconds.ToString("D2");
        string timerText = minutes + ":" + seconds;

        _timeLabel.text = timerText;
    }
}
