/*
 * Drives the alarm-state toggle button: clicking it toggles the ticker's pause, logs the new state
 * and plays a matching sound. The shown state is Off whenever the ticker or the pause menu is
 * paused. ChangeActive is hooked to the ticker's toggle event and to the pause menu's event. It
 * redraws the icon and tooltip only when that derived state changes, then raises
 * TickerToggleChanged. While the pause menu is paused, the button's collider is disabled.
 */
using UnityEngine;

public class OnTickerToggleChangeActive : MonoBehaviour
{
    public enum State
    {
        On,
        Off
    };
    
    State _state;

    BoxCollider _collider;

    UIImageButton _button;
    SetTooltipData _tooltipData;
    ShowTooltip _showTooltip;

    UISprite _icon;

    public static event System.Action TickerToggleChanged;

    // Use this for initialization
    void Start ()
    {
        // Caching the state before subscribing means a later event redraws only if the state
        // really differs from the one at startup.
        _state = GetState();
        SetComponents();
        RegisterEventHandlers();
    }

    private void SetComponents()
    {
        _button = gameObject.GetComponent<UIImageButton>();
        _collider = gameObject.GetComponent<BoxCollider>();
        _tooltipData = gameObject.GetComponent<SetTooltipData>();
        _showTooltip = gameObject.GetComponent<ShowTooltip>();

        CheckComponents();
    }

    void CheckComponents()
    {
        Transform transform = this.transform.Find("Icon");
        if(transform != null)
        {
            _icon = transform.GetComponent<UISprite>();
        }

        if (_button == null || _collider == null || _tooltipData == null || _showTooltip == null || _icon == null)
        {
            Debug.LogError("Script is missing components!");
        }
    }

    void RegisterEventHandlers()
    {
        PauseMenu.gamePaused += ToggleColliders;
        Ticker.Instance.tickerToggled += ChangeActive;
    }

    /// <summary>
    /// Both events are reached through a type or its Instance and outlive this component, so they
    /// must stop calling into it once it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        PauseMenu.gamePaused -= ToggleColliders;
        Ticker.Instance.tickerToggled -= ChangeActive;
    }

    void ChangeActive()
    {
        string tooltipKey = string.Empty;
        string tooltipSpritePart = string.Empty;

        // Notifications that leave the derived state unchanged are ignored here, for example a
        // pause menu event while the ticker is already paused.
        if (_state == GetState())
        {
            return;
        }

        _state = GetState();
        if (_state == State.Off)
        {
            tooltipSpritePart = "off";
            tooltipKey = "MM_ALARMSTATE_TOOLTIP_PLAY";
        }
        else
        {
            tooltipSpritePart = "on";
            tooltipKey = "MM_ALARMSTATE_TOOLTIP_PAUSE";
        }

        ChangeButtonSprites(tooltipSpritePart);
        _showTooltip.HideTooltip();
        _showTooltip.SetTooltip(gameObject, Language.Get(tooltipKey,
                                                         _tooltipData.gDocsSheet),
                                                         _tooltipData.offset,
                                                         _tooltipData.extraMargin,
                                                         _tooltipData.maxWidth,
                                                         _tooltipData.followMouse);

        if (TickerToggleChanged != null)
        {
            TickerToggleChanged();
        }
    }

    /// <summary>
    /// Off if either pause flag is set; On only when both the ticker and the pause menu are
    /// running.
    /// </summary>
    State GetState()
    {
        return Ticker.Instance.Paused ||
               PauseMenu.Instance.GetPauseState() ? State.Off : State.On;
    }

    void ChangeButtonSprites(string partOfName)
    {
        _icon.spriteName = "togglebutton_alert_" + partOfName;
    }

    /// <summary>
    /// Disables the collider while the pause menu is paused, then rechecks the button's look,
    /// because the menu's state feeds GetState.
    /// </summary>
    void ToggleColliders(PauseMenu paused)
    {
        _collider.enabled = !(paused.GetPauseState());
        ChangeActive();
    }

    string GetStateString()
    {
        return !Ticker.Instance.Paused ? Language.Get("ACTIONMESSAGE_MM_ALARMSTATE_PLAY_01", "ActionLog") :
                                         Language.Get("ACTIONMESSAGE_MM_ALARMSTATE_PAUSE_01", "ActionLog");
    }

    string GetStateAudioString()
    {
        return !Ticker.Instance.Paused ? "alertState" :
                                         "strategicState";
    }

    /// <summary>
    /// TogglePause runs before the log text and the sound are chosen, so both describe the state
    /// just switched to.
    /// </summary>
    void OnClick()
    {
        PauseMenu.CreateHelp("IsAlarmStatePromptShown", "MODE_ENTRY_PHASETOGGLE", new[] { HelpTopic.Alerts });

        Ticker.Instance.TogglePause();
        ActionLog.Instance.ShowAction(GetStateString(), ActionLog.Type.Default);
        SoundManager.Instance.PlayEffect(GetStateAudioString());
    }
}
