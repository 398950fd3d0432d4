/*
 * Drives one row of the mission list UI for a single Accident. Awake looks up the row's child
 * sprites and labels by path. SetAccident must be called next: it reserves a distinct color from
 * MissionItems, fills in the name and reward, creates minimap indicators for the accident's alert
 * circles and does a first refresh. Each later UpdateMission call refreshes the countdown, colors
 * and objective icons. DoMissionCompleted runs the end animation as a coroutine, then hands the
 * row back through the remove callback and destroys it.
 */
using UnityEngine;
using System.Collections;
using System;

public class MissionItem : MonoBehaviour {
	
	/*--------- Attributes -----------*/
	const string SheetName = "Freeplay";
	/// <summary>
	/// Set only by SetAccident. Data, UpdateMission and MoveCameraToMission all read it, so they
	/// need SetAccident to have run first.
	/// </summary>
	Accident _accident;
	Color _color;

	/// <summary>
	/// Colors assigned in the Inspector. defaultText, noticeText and failedText color the
	/// countdown, and failedText also colors the score label and value; failedBackground and
	/// completedBackground tint the row background.
	/// </summary>
	public Color defaultText;
	public Color noticeText;
	public Color failedText;
	public Color completedText;
	public Color failedBackground;
	public Color completedBackground;

	/*--------- Variables -----------*/
	// Gameobjects
	GameObject _progressGo;
	GameObject _endedGo;

	/// <summary>
	/// Minimap indicator objects created in SetAccident and destroyed by DestroyIndicators.
	/// </summary>
	GameObject[] _alertCircles;
	/*-------------------------------*/

	//Components
	UIGrid _grid;

	UISprite _background;
	UISprite _missionIcon;

	UILabel _missionName;
	UILabel _missionTime;

	UILabel _missionScoreLabel;

	UILabel _missionScoreValue;


	UISprite _objectiveFire;
	UISprite _objectiveRescue;
	UISprite _objectiveEms;

	UIGrid _objectiveGrid;

	UILabel _endMessage;

	/*--------- Properties -----------*/
	public AccidentData Data {
		get {
			return _accident.MissionData;
		}
	}

	/*-------------------------------*/
	#region Initialization
	void Awake() {

		/** Init and declarations **/
		Init();

	}

	/// <summary>
	/// Components must be found before the click handler is attached and the views are toggled. A
	/// row always starts in the in-progress view, with the ended view hidden.
	/// </summary>
	void Init() {
		FindAndGetComponents();
		UIEventListener.Get(gameObject).onClick += MoveCameraToMission;

		_progressGo.SetActive(true);
		_endedGo.SetActive(false);
	}

	void FindAndGetComponents() {
		// GameObjects
		Transform iconT, missionNameT, backgroundT, progressT, endedT, endedLabelT, missionTimeT, objectiveIconFireT, objectiveIconRescueT, objectiveIconEmsT, missionScoreLabelT, missionScoreValueT;
		Transform objectiveGridT, unitLabelT;

		iconT = transform.Find("Elements/Icon/Sprite");
		missionNameT = transform.Find("Elements/Name/Label");
		backgroundT = transform.Find("Elements/Background/Sprite");
		missionScoreLabelT = transform.Find("Elements/Score/Label");
		missionScoreValueT = transform.Find("Elements/Score/Value");
		

		endedT = transform.Find("Ended");
		endedLabelT = transform.Find("Ended/Label");

		progressT = transform.Find("Progress");

		missionTimeT = transform.Find("Progress/Time/Label");

		objectiveGridT = transform.Find("Progress/Objectives");
		objectiveIconFireT = transform.Find("Progress/Objectives/Fire");
		objectiveIconRescueT = transform.Find("Progress/Objectives/Rescue");
		objectiveIconEmsT = transform.Find("Progress/Objectives/Ems");

		unitLabelT = transform.Find("Progress/Units/Label");

		// If any transform is missing, the method logs and returns before any field is assigned.
		// _progressGo and _endedGo then stay null, and the SetActive calls in Init throw.
		if(!Toolkit.AreAllAttributesNotNull(progressT, endedT, iconT, missionNameT, missionTimeT, objectiveIconFireT, objectiveIconRescueT, objectiveIconEmsT, backgroundT, endedLabelT, unitLabelT, missionScoreLabelT, missionScoreValueT)) {
			Debug.LogError("Unable to find transforms!");
			return;
		}

		_progressGo = progressT.gameObject;
		_endedGo = endedT.gameObject;

		// Components
		_missionIcon = iconT.GetComponent<UISprite>();
		_missionName = missionNameT.GetComponent<UILabel>();
		_missionTime = missionTimeT.GetComponent<UILabel>();

		_objectiveGrid = objectiveGridT.GetComponent<UIGrid>();
		_objectiveFire = objectiveIconFireT.GetComponent<UISprite>();
		_objectiveRescue = objectiveIconRescueT.GetComponent<UISprite>();
		_objectiveEms = objectiveIconEmsT.GetComponent<UISprite>();

		_background = backgroundT.GetComponent<UISprite>();

		_endMessage = endedLabelT.GetComponent<UILabel>();

		_missionScoreLabel = missionScoreLabelT.GetComponent<UILabel>();
		_missionScoreValue = missionScoreValueT.GetComponent<UILabel>();

		// Missing components are only logged, and execution carries on.
		if(!Toolkit.AreAllAttributesNotNull(_missionIcon, _missionName, _missionTime, _objectiveGrid, _objectiveFire, _objectiveRescue, _objectiveEms, _background, _endMessage, _missionScoreLabel, _missionScoreValue)) {
			Debug.LogError("Unable to get Componenents");
		}


	}
	#endregion

	#region General
	public void SetAccident(Accident accident){
		// The color is reserved for this accident in the static table of MissionItems, and
		// CompleteObjective there frees it again when the mission ends.
		_color = MissionItems.GetDistinctColor(accident);
		_accident = accident;
		_missionIcon.color = _color;
		_missionName.text = MissionNameByType(_accident.missionTypes);
		_missionScoreValue.text = _accident.MissionData.reward.ToString();


		System.Collections.Generic.List<GameObject> indicators = new System.Collections.Generic.List<GameObject>();
		
		GameObject minimapGo = GameObject.Find("Minimap");
		Minimap minimap = minimapGo.GetComponent<Minimap>();

		// Only direct children tagged alertcircle are collected. The minimap turns them into
		// indicator objects in this row's color, which are kept for DestroyIndicators.
		for(int i=0;i<_accident.transform.GetChildCount();i++){

			if(_accident.transform.GetChild(i).tag.Equals("alertcircle")){
				indicators.Add(_accident.transform.GetChild(i).gameObject);
			}
		}
		_alertCircles = minimap.CreateMissionIndicators(indicators.ToArray(), _color);

		UpdateMission();
	}

	public void UpdateMission() {
		// Negative remaining time is clamped to 0, so the label shows 00:00.
		int timeLeft = _accident.MissionTimeLeft() > 0 ? _accident.MissionTimeLeft() : 0;
		string date = TotalTimeToMMSS(timeLeft);
		_missionTime.text = date;
		HandleTimeText(timeLeft);
		HandleBackgroundColor();

		// Each objective icon is only ever hidden, never shown again, once its goal reports done.
		if(_accident.AreFiresExtinguished()){
			_objectiveFire.gameObject.SetActive(false);
		}
		if(_accident.ArePatientsRescued()){
			_objectiveEms.gameObject.SetActive(false);
		}
		if(_accident.AreVehiclesExtracted()){
			_objectiveRescue.gameObject.SetActive(false);
		}

	}

	/**
	 * Conventional totalTime is in seconds.
	**/
	string TotalTimeToMMSS(int totalTime) {
        // Only Minutes and Seconds are printed, each padded to two digits. For example, 185 s
        // shows 03:05, and 3725 s (1 h 2 min 5 s) shows 02:05.
        TimeSpan t = TimeSpan.FromSeconds(totalTime);
        return t.Minutes.ToString("D2") + ":" + t.Seconds.ToString("D2");
		
	}

	public void DestroyIndicators(){
		for(int i=0;i<_alertCircles.Length;i++){
			Destroy(_alertCircles[i]);
		}
	}
	#endregion

	#region CompleteMission
	/// <summary>
	/// Disabling the BoxCollider stops further clicks. The fade starts after 1 s and repeats every
	/// 0.1 s, lowering alpha by 0.05 each time, so from full alpha it reaches 0 after 20 ticks,
	/// about 3 s from the start. That is when the delegate is called.
	/// </summary>
	public IEnumerator DoMissionCompleted(MissionItems.RemoveItem removeDelegate) {

		if(gameObject.GetComponent<BoxCollider>()){ 
			gameObject.GetComponent<BoxCollider>().enabled = false;
		}

		_progressGo.SetActive(false);
		_endedGo.SetActive(true);

		SetTextAndBackground();

		InvokeRepeating("FadeBackground", 1, 0.1f);

		// WaitForSeconds and InvokeRepeating both follow Time.timeScale.
		yield return new WaitForSeconds(3);

		removeDelegate(this);

		// The 1 s delay leaves time for the 0.7 s slide-out tween that MissionItems.Remove starts.
		Destroy(gameObject, 1f);

		DestroyIndicators();
	}


	void SetTextAndBackground() {
		_endMessage.text = Language.Get("ALL_FIRES_SUCCESS_HEADLINE", "Sheet1");

		_background.color = completedBackground;
		
	}

	void FadeBackground() {
		_background.alpha -= 0.05f;
	}

	void DisableThenDestroy() {
		CancelInvoke("FadeBackground");
		Destroy(gameObject);
	}

	#endregion
	#region Coloring
	/// <summary>
	/// At each whole minute above zero (Seconds 0, Minutes non-zero), the label is punched in scale
	/// and colored noticeText; at exactly 0 it turns failedText. Otherwise it stays defaultText
	/// while more than 30% of timeLimit remains, then switches to noticeText. For example, with
	/// timeLimit 200 the threshold is 60, so 61 s left shows default and 59 s shows notice.
	/// </summary>
	void HandleTimeText(int timeleft){
		TimeSpan t = TimeSpan.FromSeconds(timeleft);
		Color timeColor = timeleft > _accident.timeLimit * 0.3f ? defaultText : noticeText;
		if(t.Seconds == 0 && t.Minutes != 0){
			iTween.PunchScale(_missionTime.gameObject, new Vector3(2,2,2), 1);
			_missionTime.color = noticeText;
		}
		else if (t.Seconds == 0 && t.Minutes == 0){
			_missionTime.color = failedText;
		}
		else{
			_missionTime.color = timeColor;
		}
	}

	void HandleBackgroundColor(){
		// The background changes only after the time limit is exceeded. Unless the mission data
		// records success, the row shows the failed styling and its score value is overwritten
		// with 0.
		if(_accident.IsTimeLimitExceeded()){
			if(!_accident.MissionData.didSucceed){
				_missionScoreValue.text = "0";
				_missionScoreLabel.color = failedText;
				_missionScoreValue.color = failedText;
				_background.color = failedBackground;
			}
			else {
				_background.color = completedBackground;
			}
		}
	}

	#endregion

	#region TextUpdate

	/// <summary>
	/// Rescue takes priority over medical, and medical over either fire flag. A mission flagged
	/// both rescue and fire gets the rescue headline.
	/// </summary>
	string MissionNameByType(MissionTypes types){
		string result = string.Empty;

		if(types.rescueMission){
			result = "FREEPLAY_RESCUE_HEADLINE";
		}
		else if(types.medicalMission)
		 {
			result = "FREEPLAY_MEDICAL_HEADLINE";
		}
		else if(types.interiorFireMission || types.fireMission){
			result =  "FREEPLAY_FIRE_HEADLINE";
		}
		else {
			result =  "FREEPLAY_NOTYPE_HEADLINE";
		}
		return Language.Get(result, SheetName);
	}
	#endregion

	#region Input
	/// <summary>
	/// Looks up the accident by name in the scene and keeps the last direct child whose name, not
	/// tag, is alertcircle. If no such child exists, the camera stays where it is.
	/// </summary>
	void MoveCameraToMission(GameObject go) {
		GameObject accident = GameObject.Find(_accident.name);
		Transform alertCircle = null;
        if (accident != null && accident.transform.childCount > 0)
        {
            foreach (Transform t in accident.transform)
            {
                if (t.gameObject.name == "alertcircle")
                {
					alertCircle = t;
                }
            }

          
        }
		
		if (alertCircle != null)
		{
			maxCamera.Instance.SetPosition(alertCircle.position);
		}
		
	}
	#endregion

}
