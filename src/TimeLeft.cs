/*
 * Shows the mission countdown in an NGUI label and lets one button slide the panel out of view.
 * Mission start stores the time limit, and each time change redraws the remaining time in the
 * low-time colour at 30 or less. The hide button swaps its own click handler between Hide and
 * Show, so the same button toggles.
 */
using UnityEngine;

public class TimeLeft : MonoBehaviour
{
	private const int _lowTimeThreshold = 30;
	private UILabel 	_timeLeftLabel;	
	private UIImageButton _buttonUpDown;
	private GameObject _hideButton;
	private Transform _panel;
	
	private int _missionTime;
	private float hidePanelPosition_y = 35f;
	string _lowTimeColor = "[FF0000]";
	string _normalTimeColor = "[CCCCCC]";

	private void Awake ()
	{
		// If the label, button object or panel is missing, the component destroys itself. The
		// return skips subscribing, and OnDestroy still unsubscribes.
		if (!FindRecquiredComponents())
		{
			Debug.LogError ("Could not found UILabel from GameObject's child. Time cammot be shown.");

			Destroy (gameObject);

			return;
		}

		RegisterEventHandlers();
	}

	private void OnDestroy ()
	{
		UnregisterEventHandlers();
	}

	bool FindRecquiredComponents()
	{
		_timeLeftLabel = transform.FindComponent<UILabel>("Time", false);
		_buttonUpDown = transform.FindComponent<UIImageButton>("HideButton", false);
		_hideButton = GameObject.Find("HideButton");
		_panel = transform.Find("Panel");
		
		return Toolkit.AreAllAttributesNotNull(_timeLeftLabel, _hideButton, _panel);
	}

	void RegisterEventHandlers ()
	{
		UIEventListener.Get(_hideButton).onClick += Hide;
		Accident.MissionStarted += HandleMissionStarted;
		Accident.MissionTimeChanged += UpdateMissionTime;
	}
	
	void HandleMissionStarted (Accident obj)
	{
		_missionTime = obj.MissionData.timeLimit;
		UpdateTimeLabel(_missionTime);
	}

	void UpdateMissionTime (int timePassed)
	{
		int timeLeft = _missionTime - timePassed;
		// Once time runs out, the label keeps its last value.
		if (timeLeft < 0)
			return;
		UpdateTimeLabel(timeLeft);
	}
	
	private void UpdateTimeLabel(int timeLeft)
	{
		int minutes = timeLeft / 60;
		int seconds = timeLeft % 60;
		
		string time = string.Empty;
		time += "{0}" + minutes.ToString ("D2") + ":" + seconds.ToString ("D2") + "[-]" ;
		// Example: 95 builds "{0}01:35[-]" and the {0} becomes the normal colour tag. At 30 or
		// less the low-time tag is used instead, and [-] ends the colour.
		time = string.Format(time, timeLeft <= _lowTimeThreshold ? _lowTimeColor : _normalTimeColor);
		_timeLeftLabel.text = time;
	}

	
	private void UnregisterEventHandlers ()
	{
		Accident.MissionStarted -= HandleMissionStarted;
		Accident.MissionTimeChanged -= UpdateMissionTime;	
	}

	private void Hide(GameObject go)
	{
		Vector3 position = new Vector3(0, hidePanelPosition_y, 0);
		_panel.localPosition = position;
		
		// Swapping the handler makes the next click call Show.
		UIEventListener.Get(_hideButton).onClick -= Hide;
		UIEventListener.Get(_hideButton).onClick += Show;
		
		SetImageButtons(true);		
	}	
	
	private void Show(GameObject go)
	{
		_panel.localPosition = Vector3.zero;
		SetImageButtons(false);
		
		UIEventListener.Get(_hideButton).onClick -= Show;
		UIEventListener.Get(_hideButton).onClick += Hide;
	}
	
	private void SetImageButtons(bool direction)
	{
		string normalSprite = _buttonUpDown.normalSprite;
		string hoverSprite = _buttonUpDown.hoverSprite;
		string pressedSprite = _buttonUpDown.pressedSprite;
		
		string where, to;
		if (direction)
		{
			where = "buttonup";
			to = "buttondown";
		}
		else
		{
			where = "buttondown";
			to = "buttonup";
		}
		
		// Sprites are switched by substring: with direction true, any name containing "buttonup"
		// gets "buttondown" in its place. Names without the substring stay unchanged.
		normalSprite =  normalSprite.Replace(where, to);
		hoverSprite = hoverSprite.Replace(where, to);
		pressedSprite = pressedSprite.Replace(where, to);
		
		_buttonUpDown.normalSprite = normalSprite;
		_buttonUpDown.hoverSprite = hoverSprite;
		_buttonUpDown.pressedSprite = pressedSprite;
	}
}
