using UnityEngine;

public class FPSCounter : MonoBehaviour {
	
	double lastInterval;
	int frames = 0; //Frames drawn over the interval
	float fps; //The current FPS
	public float updateInterval = 0.5f;
	public float width = 100;
	
	private bool _isOn;

	// Use this for initialization
	void Start () {
		
		_isOn = false;
		lastInterval = Time.realtimeSinceStartup; //Set the first interval to now
		frames = 0; //Reset the amount of frames we've done
		DontDestroyOnLoad(gameObject);
		
	}
	
	void OnGUI() {
		
		if(_isOn) {
			
			GUI.Label(new Rect(Screen.width - width, 0, width, 25), "FPS: " + fps.ToString("f2"));
		}
		
	}
	
	void Update () {
		frames++; //Increase the amount of frames we've done in this interval
		float now = Time.realtimeSinceStartup; //Get the amount of times passed since the program started
		// Recomputed only once per interval, so the shown value lags by up to updateInterval
		// seconds.
		if(now > lastInterval + updateInterval) { //If an interval has passed..
			// Example: 31 frames over 0.52 s gives about 59.6 FPS.
			fps = frames / (now - (float)lastInterval); //..Then calculate the amount of frames per second (formula: frames divided by time (in seconds)
			frames = 0; //Reset the amount of frames we've done
			lastInterval = now; //Set the last interval to now
		}
		
		// Ctrl+Alt+C toggles the hidden display; GetKeyDown fires once per press, not every held
		// frame.
		if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.C))
		{
			_isOn = !_isOn;
		}
		
	}
	
}
