using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// This class is reposnsible for showing missions in the free play mode using an emergency pager.
/// </summary>
public class Pager : MonoBehaviour
{
	/// <summary>
	/// Type of the mission.
	/// </summary>
	public enum MissionType
	{
		Fire,
		Rescue,
		Medical
	};
	//Variables that can be set in inspector
	public int accidentMessageAmount;
	/// <summary>
	/// The mission-ended and banter lines both repeat this many times.
	/// </summary>
	public int missionEndedRepeatAmount;
	public int generalMessageRepeatAmount;
	/// <summary>
	/// All banter timings are in seconds.
	/// </summary>
	public int firstGeneralBanterTime;
	public int minGeneralBanterRepeatTime;
	/// <summary>
	/// Random.Range with ints excludes the maximum, so delays fall between min and max minus one.
	/// </summary>
	public int maxGeneralBanterRepeatTime;

	/// <summary>
	/// Placed between repeated accident messages and removed from the last copy.
	/// </summary>
	public string separator;
	public float speed;
	public float fontSize;

	//GameObjects need to be set in inspector
	public GameObject labelContainer;
	public GameObject pagerLabel;
	public GameObject panel;

	//Light object
	private GameObject _light;

	// Reference to the tween scripts in panel object
	private iTweenEvent _appearTween;
	private iTweenEvent _disappearTween;

	/// <summary>
	/// Only one Pager may exist. Any later one destroys itself in Awake.
	/// </summary>
	private static Pager _instance; // Singleton instance.

	[HideInInspector]
	public List<GameObject> messageContainers; // Stores the references to generated messages.

	private List<string> _generalBanterLines; // Store the short antic lines to here.
	
	public static Pager Instance {
		get {
			return _instance;
		}
	}
	
	void Awake() {
		if(_instance != null) {
			Debug.LogError("There is already an instance of this class in scene!");
			Destroy(gameObject);
			return;
		}
		_instance = this;
	}
	/// <summary>
	/// Raises the start event.
	/// </summary>
	void Start()
	{
		// Check that all necessary objects are dragged.
		CheckGameObjects();

		// Get tween event scripts.
		iTweenEvent[] tweens = panel.GetComponents<iTweenEvent>();
		foreach(iTweenEvent tween in tweens) {
			// The tweens are matched by the names "appear" and "disappear"; if one is missing,
			// Show or Hide throws.
			if (tween.tweenName.Equals ("appear")) {
				_appearTween = tween;
			} else if(tween.tweenName.Equals ("disappear")) {
				_disappearTween = tween;
			}
		}

		// Must exist before the banter coroutine picks a line from it.
		_generalBanterLines = new List<string> ();
		
		// Save other necessary strings to list.
		SaveGeneralBanterLinesToList ();

		// Start chatter coroutine.
		StartCoroutine (CreateGeneralBanterMessageLine (firstGeneralBanterTime, 
		                                                minGeneralBanterRepeatTime, 
		                                                maxGeneralBanterRepeatTime));
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy() {
		//Stop coroutines to avoid leaks.
		StopAllCoroutines ();

		// Clear the singleton instance.
		if(_instance == this) {
			_instance = null;
		}
	}

	/// <summary>
	/// Checks the game objects.
	/// </summary>
	public void CheckGameObjects()
	{
		// The light is found by path, not assigned in the inspector, so the prefab must keep the
		// Panel/Light child.
		Transform light = transform.Find("Panel/Light");

		if (labelContainer == null || pagerLabel == null || panel == null || light == null) {
			Debug.LogError("Couldn't find necessary objects dragged to Pager!" +
			               "Please make sure all gameobjects are dragged in inspector.");
		}

		if (light != null) {
			_light = light.gameObject;
		}
	}

	/// <summary>
	/// Saves the general banter lines to list.
	/// </summary>
	private void SaveGeneralBanterLinesToList() {

		_generalBanterLines.Add(Language.Get("BEEPER_GENERAL_BANTER_01", "Freeplay"));
		_generalBanterLines.Add(Language.Get("BEEPER_GENERAL_BANTER_02", "Freeplay"));
		_generalBanterLines.Add(Language.Get("BEEPER_GENERAL_BANTER_03", "Freeplay"));
	}
	
	/// <summary>
	/// Pulses the object by toggling it on and off.
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="go">Go.</param>
	/// <param name="repeatAmount">Repeat amount.</param>
	/// <param name="timeOn">Time on.</param>
	/// <param name="timeOff">Time off.</param>
	private IEnumerator PulseObject(GameObject go, int repeatAmount = 1, float timeOn = 1f, float timeOff = 0.5f) {
		// Each pulse takes timeOn + timeOff seconds, e.g. 3 repeats with the defaults last 4.5 s.
		for(int i = 0; i < repeatAmount; i++) {
			go.SetActive(true);
			yield return new WaitForSeconds(timeOn);
		
			go.SetActive(false);
			yield return new WaitForSeconds(timeOff);
		}
	}
	/// <summary>
	/// Coroutine that generates short random antic messages to the pager.
	/// </summary>
	/// <returns>The general banter message line.</returns>
	/// <param name="firstShowTimeInSeconds">First show time in seconds.</param>
	/// <param name="minTime">Minimum repeat time.</param>
	/// <param name="maxTime">Max repeat time.</param>
	private IEnumerator CreateGeneralBanterMessageLine(int firstShowTimeInSeconds, int minTime, int maxTime) {
		// Banter repeats for as long as the Pager exists; OnDestroy stops the coroutine.
		yield return new WaitForSeconds(firstShowTimeInSeconds);
		
		CreateGeneralBanterLine();
		
		while(true) {
			int randomNumber = Random.Range(minTime, maxTime);
			yield return new WaitForSeconds(randomNumber);
			
			CreateGeneralBanterLine();
		}
	}

	/// <summary>
	/// Method for appearing the pager.
	/// </summary>
	public void Show() {
		_appearTween.Play ();
	}

	/// <summary>
	/// Method to disappear pager.
	/// </summary>
	public void Hide() {
		_disappearTween.Play ();
	}

	/// <summary>
	/// Creates a message line for accidents.
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="typeOfMission">Type of mission.</param>
	public void CreateMessageLine(string message, MissionType typeOfMission) {

		// Every message gets its own container, which scrolls left and is destroyed by its end
		// point.
		GameObject container = new GameObject("MessageContainer");
		container.transform.parent = labelContainer.transform;
		container.transform.localScale = Vector3.one;
		container.transform.localPosition = Vector3.zero; 
		
		// Only the first container in the list is active. The rest wait, inactive, until
		// HandleQueue activates the next one.
		messageContainers.Add(container);
		
		// Disable this container if theres other messages waiting.
		if(messageContainers.Count > 1) 
		{
			container.SetActive(false);
		}
		
		MessageContainer messageContainer = container.AddComponent<MessageContainer>();
		messageContainer.direction = Vector3.left;
		messageContainer.speed = speed;
		
		float distance = 0;

		// Play the sound.
		SoundManager.Instance.PlayUISound ("missionAlarm");
		
		// NGUI colour markup: red for alarms. The separator goes inside the colour so the gap
		// between copies is red too.
		string lastMessage = "[FF0000]" + message + "[-]";
		message = "[FF0000]" + message + separator + "[-]"; // Use this to make the message red.
		
		for(int i = 0; i < accidentMessageAmount; i++) {
			
			// Only the last copy has the separator removed, so the line ends without one.
			if(i == accidentMessageAmount-1) {
				message = lastMessage;
			}
			
			// Instantiate label that will contain the message.
			GameObject instantiatedLabel = Instantiate(pagerLabel) as GameObject;
			
			// Add text to label.
			UILabel label = instantiatedLabel.GetComponent<UILabel>();
			label.text = message;
			
			//Parent the instantiated label under the message container
			instantiatedLabel.transform.parent = container.transform;
		
			// Set local position.
			instantiatedLabel.transform.localPosition = new Vector3(distance, 0, 0);
			
			// Set the desired label font scale.
			instantiatedLabel.transform.localScale = new Vector3(fontSize, fontSize, fontSize);
		
			//Get the width of the label so that next ones can be instantiated to right positions.
			Vector2 size = GUIHelper.Instance.CalculateLabelSize(label);
			// Copies are laid end to end, so distance ends up as the total line width, e.g. 3
			// copies of width 200 give 600.
			distance += size.x;
		}
		
		// Add an end point to the container. 
		// When this point reaches end of its object path, the container is deleted by PagerLabelEndPoint.
		GameObject endPoint = new GameObject("EndPointer");
		endPoint.transform.parent = container.transform;
		endPoint.transform.localScale = Vector3.one;
		// The end point sits right after the last copy, so the container is removed only once the
		// whole line has scrolled past.
		endPoint.transform.localPosition = endPoint.transform.localPosition = new Vector3(distance, 0, 0); 
		
		// Add collider to notify when object reaches end point.
		endPoint.AddComponent<BoxCollider>().isTrigger = true;
		endPoint.AddComponent<PagerLabelEndPoint>();
		// Unity raises trigger events only when a Rigidbody is involved. Making it kinematic keeps
		// physics from moving it.
		endPoint.AddComponent<Rigidbody>().isKinematic = true;
		
		// Show the pager after message has been added.
		Show();
		
		//Pulse the light of the pager.
		StartCoroutine(PulseObject(_light, accidentMessageAmount, 1f, 0.5f));
	}
	
	/// <summary>
	/// Creates the mission ended line.
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="isSuccess">If set to <c>true</c> is success.</param>
	public void CreateMissionEndedLine(string message, bool isSuccess) {
		
		GameObject container = new GameObject("MessageContainer");
		container.transform.parent = labelContainer.transform;
		container.transform.localScale = Vector3.one;
		container.transform.localPosition = Vector3.zero; 
		
		messageContainers.Add(container);
		
		// Disable this container if theres other messages waiting.
		if(messageContainers.Count > 1) 
		{
			container.SetActive(false);
		}
		
		MessageContainer messageContainer = container.AddComponent<MessageContainer>();
		messageContainer.direction = Vector3.left;
		messageContainer.speed = speed;
		
		if(isSuccess) {
			// Play the sound.
			SoundManager.Instance.PlayUISound ("missionSuccess");
			// Success is green, failure grey.
			message = "[33CC00]" + message + "[-]"; // Use this to make the message green.
		} else {
			// Play the sound.
			SoundManager.Instance.PlayUISound ("missionFailed");
			message = "[909090]" + message + "[-]"; // Use this to make the message grey.
		}
		
		float distance = 0;
		
		for(int i = 0; i < missionEndedRepeatAmount; i++) {
			
			// Instantiate label that will contain the message.
			GameObject instantiatedLabel = Instantiate(pagerLabel) as GameObject;
			
			// Add text to label.
			UILabel label = instantiatedLabel.GetComponent<UILabel>();
			label.text = message;
			
			//Parent the instantiated label under the message container
			instantiatedLabel.transform.parent = container.transform;
			
			// Set local position.
			instantiatedLabel.transform.localPosition = new Vector3(distance, 0, 0);
			
			// Set the desired label font scale.
			instantiatedLabel.transform.localScale = new Vector3(fontSize, fontSize, fontSize);
	
			//Get the width of the label so that next ones can be instantiated to right positions.
			Vector2 size = GUIHelper.Instance.CalculateLabelSize(label);
			distance += size.x;
		}
		
		// Add an end point to the container. 
		// When this point reaches end of its object path, the container is deleted by PagerLabelEndPoint.
		GameObject endPoint = new GameObject("EndPointer");
		endPoint.transform.parent = container.transform;
		endPoint.transform.localScale = Vector3.one;
		endPoint.transform.localPosition = endPoint.transform.localPosition = new Vector3(distance, 0, 0); 
		
		//Add collider to notify when object reaches end point.
		endPoint.AddComponent<BoxCollider>().isTrigger = true;
		endPoint.AddComponent<PagerLabelEndPoint>();
		endPoint.AddComponent<Rigidbody>().isKinematic = true;
		
		//Show the pager after message has been added.
		Show();
		
		//Pulse the light of the pager.
		StartCoroutine(PulseObject(_light, accidentMessageAmount, 1f, 0.5f));
	}
	
	/// <summary>
	/// Creates a general banter line.
	/// </summary>
	public void CreateGeneralBanterLine() {
		//Pick a random message from list of messages
		string message = _generalBanterLines[Random.Range(0, _generalBanterLines.Count)];
		// Apply color to message.
		message = "[CCCCFF]" + message + "[-]";
		
		// Create a pager sized object in scene that can hold messages.
		GameObject container = new GameObject("MessageContainer");
		container.transform.parent = labelContainer.transform;
		container.transform.localScale = Vector3.one;
		container.transform.localPosition = Vector3.zero; 
		
		messageContainers.Add(container);	
		
		// Disable this container if theres other messages waiting.
		if(messageContainers.Count > 1) 
		{
			container.SetActive(false);
		}

		MessageContainer messageContainer = container.AddComponent<MessageContainer>();
		messageContainer.direction = Vector3.left;
		messageContainer.speed = speed;

		// Play the sound.
		SoundManager.Instance.PlayUISound ("generalBanter");

		// Banter repeats as many times as mission-ended messages.
		float distance = 0;
		
		// Repeate the message in slideshow.
		for(int i = 0; i < missionEndedRepeatAmount; i++) {
			
			// Instantiate label that will contain the message.
			GameObject instantiatedLabel = Instantiate(pagerLabel) as GameObject;
			
			// Add text to label.
			UILabel label = instantiatedLabel.GetComponent<UILabel>();
			label.text = message;
			
			//Parent the instantiated label under the message container
			instantiatedLabel.transform.parent = container.transform;
			
			// Set local position.
			instantiatedLabel.transform.localPosition = new Vector3(distance, 0, 0);
			
			//Set the wanted label font scaling.
			instantiatedLabel.transform.localScale = new Vector3(fontSize, fontSize, fontSize);
			
			//Get the width of the label so that next ones can be instantiated to right positions.
			Vector2 size = GUIHelper.Instance.CalculateLabelSize(label);
			distance += size.x;
		}
		
		// Add an end point to the container. 
		// When this point reaches end of its object path, the container is deleted by PagerLabelEndPoint.
		GameObject endPoint = new GameObject("EndPointer");
		endPoint.transform.parent = container.transform;
		endPoint.transform.localScale = Vector3.one;
		endPoint.transform.localPosition = endPoint.transform.localPosition = new Vector3(distance, 0, 0); 
		
		// Add collider to notify when object reaches end point.
		endPoint.AddComponent<BoxCollider>().isTrigger = true;
		endPoint.AddComponent<PagerLabelEndPoint>();
		endPoint.AddComponent<Rigidbody>().isKinematic = true;
		
		// Show the pager after message has been added.
		Show();
		
		//Pulse the light of the pager.
		StartCoroutine(PulseObject(_light, accidentMessageAmount, 1f, 0.5f));
	}
	
	/// <summary>
	/// Handless the queue of messages so that old message will be pushed away when new is set to be shown.
	/// </summary>
	public void HandleQueue() {
		// Called after the finished container has been removed, so index 0 is the next message
		// waiting.
		if(messageContainers.Count > 0) 
		{
			/* NOTE!
			 * 
			 * THIS IS A SPECIAL CASE where the the order of method calls have HUGE IMPACT as when you RemoveFromList the amount of items in list is reduced by one. 
			 * That is why we access the object at index 0 (first) after RemoveFromList. You must always access and handle the remaining object in message container NOT removed one. */
			messageContainers[0].SetActive(true);

		}
		else if(messageContainers.Count == 0) {
			// The pager hides only after the last message is gone.
			Hide();
		}
	}
	
	/// <summary>
	/// Removes from list.
	/// </summary>
	/// <param name="go">Go.</param>
	public void RemoveFromList(GameObject go) {
		// Must be called before HandleQueue, or the finished container would be activated again.
		messageContainers.Remove(go);
	}
}
