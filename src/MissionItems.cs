using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds and stacks mission rows in response to Accident events, and hands out a distinct colour
/// to each live accident.
/// </summary>
public class MissionItems : MonoBehaviour{
	/*--------- Attributes -----------*/
	public delegate void RemoveItem(MissionItem go);

	/*--------- Variables -----------*/
	const string MissionItemPrefabPath = "GUI/MissionItem";
	/// <summary>
	/// The pool holds seven colours. A null value means the colour is free. Keys are compared with
	/// exact float equality.
	/// </summary>
	static Dictionary<Color, Accident> _missionColors = new Dictionary<Color, Accident>{
			{new Color(0.8f, 0.5f, 0.1f),(Accident)null},
			{Color.green,(Accident)null},
			{Color.red,(Accident)null},
			{Color.magenta,(Accident)null},
			{Color.cyan,(Accident)null},
			{Color.yellow,(Accident)null},
			{new Color(204f/255f, 153f/255f, 102f/255f),(Accident)null}
		};

	/*--------- Properties -----------*/
	public float itemHeight = 75f;
	public float itemWidth = 255f;
	
	/*-------------------------------*/
	//Components
	Transform _itemsT;
	UIGrid _grid;

	/*-------------------------------*/
	List<MissionItem> _objectives;
	List<Vector3> _positions;


	#region Initialization
	/// <summary>
	/// Registering in Awake and unregistering in OnDestroy keeps the static Accident events from
	/// holding on to a destroyed list.
	/// </summary>
	void Awake() {

		/** Init and declarations **/
		Init();

		/** Register to events **/
		RegisterEventHandlers();
	}

	void OnDestroy() {
		/** Unregister from events **/
		UnregisterEventHandlers();
	}

	void Init() {
		_itemsT = transform.Find("Panel/Items");
		_objectives = new List<MissionItem>();
		_positions = new List<Vector3>();
	}

	void RegisterEventHandlers() {
		Accident.MissionStarted       += CreateNewObjective;
		Accident.MissionEnded         += CompleteObjective;
		Accident.MissionTimeChanged   += UpdateMissions;
	}

	void UnregisterEventHandlers() {
		Accident.MissionStarted       -= CreateNewObjective;
		Accident.MissionEnded         -= CompleteObjective;
		Accident.MissionTimeChanged   -= UpdateMissions;
	}

	#endregion
	#region General
	void CreateNewObjective(Accident accident){
		// Rows spawn one item width to the right, then slide into place through UpdatePositions.
		Vector3 newPosition = new Vector3(itemWidth, 0f, 0f);
		GameObject obj = (GameObject) Instantiate(Resources.Load(MissionItemPrefabPath));

		obj.transform.parent = _itemsT;
		obj.transform.localPosition = newPosition;
		obj.transform.localScale = Vector3.one;
		MissionItem item = obj.GetComponent<MissionItem>();
		item.SetAccident(accident);
		_objectives.Add(item);

		UpdatePositions();
	}

	void UpdatePositions(){
		PopulatePositions();
		for(int i=0;i<_objectives.Count;i++){
			// Rows are stacked in reverse order, so the newest sits at the top (y = 0) and older
			// rows move down by itemHeight each.
			int positionIndex = _objectives.Count - i - 1;
			iTween.MoveTo(_objectives[i].gameObject, iTween.Hash("time", .7f, "position", _positions[positionIndex], "ignoretimescale", true, "islocal", true));

		}

	}

	void PopulatePositions(){
		// The slots are only rebuilt when the count changes. Slot i sits at y = -i*itemHeight, so
		// with 3 items and a height of 75 the slots are 0, -75 and -150.
		if(_objectives.Count == _positions.Count){
			return;
		}
		_positions.Clear();

		for(int i=0;i<_objectives.Count;i++){
			Vector3 position = new Vector3(0f, -(i*itemHeight), 0f);
			_positions.Add(position);
		}		
	}

	void CompleteObjective(Accident accident){
		// Matches by MissionData reference. If no row matches, the colour is kept.
		MissionItem targetItem = _objectives.Find(obj => obj.Data == accident.MissionData);
		if(targetItem == null ){ return; }

		ReleaseColor(accident);
		
		StartCoroutine(targetItem.DoMissionCompleted(Remove));
	}

	void Remove(MissionItem item){
		// Slides the row one item width to the right before it is dropped from the list and the
		// others close the gap.
		Vector3 hidePosition = new Vector3(item.transform.localPosition.x + itemWidth, item.transform.localPosition.y, item.transform.localPosition.z);
		iTween.MoveTo(item.gameObject, iTween.Hash("time", .7f, "position", hidePosition, "ignoretimescale", true, "islocal", true));
		_objectives.Remove(item);
		UpdatePositions();
	}

	void UpdateMissions(int timePassed) {
		_objectives.ForEach(obj => { obj.UpdateMission(); });
	}
	#endregion


	#region Color

	/// <summary>
	/// Picks a random unassigned colour. If all seven are taken, the array is empty and indexing it
	/// throws.
	/// </summary>
	public static Color GetDistinctColor(Accident accident){
		//Get the keys where the value is null, which gives us the array of available color which we use to get a random color.
		Color[] availableColors = _missionColors.Where(kvp => kvp.Value == null).Select(kvp => kvp.Key).ToArray();
		int index = UnityEngine.Random.Range(0, availableColors.Length);
		Color result = availableColors[index];
		//Assign the color to the accident since that's the one we're returning.
		_missionColors[result] = accident;

		return result;
	}

	static void ReleaseColor(Accident accident){
		//Get the KVP(s) which stores the accident we're trying to release, then get the first of the values(in normal circumstances should only have 1 element) and get its Key value
		//which is the color we want to free up. After that, set the Value of the key to null making it available.
		Color currentColor = _missionColors.Where(kvp => kvp.Value == accident).Select(kvp => kvp.Key).FirstOrDefault();
		_missionColors[currentColor] = (Accident)null;
	}
	#endregion
}
