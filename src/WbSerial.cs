/*
 * Holds back the next scene until a serial is registered: Start asks checkSerial and either loads
 * nextSceneName or shows an IMGUI window. OnGUI draws one of two forms. The online form takes four
 * 4-character serial blocks, and its Check button starts downloadSerialInformation, which posts
 * the serial, game code and device address to a server. The phone form also takes a hash typed by
 * the user. Both paths store serial and hash in PlayerPrefs and call checkSerial again before
 * continuing. The coroutine and OnGUI share serialState and enableSerialUi, so status text and
 * button state change on the next GUI pass.
 */
using System.Timers;
using System.Net.NetworkInformation;
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class WbSerial : MonoBehaviour 
{
	private const string SERIAL_INFO_URL = "http://serialsystem.example/serial.php";
	private const string GAME_CODE = "GAME_CODE_PLACEHOLDER";
	private const string SALT = "SALT_PLACEHOLDER";
	private const string PREF_SERIAL_KEY = "SERIAL_KEY";
	private const string PREF_HASH_KEY = "HASH_KEY";
	/// <summary>
	/// Key for the random fallback code that getMacAddress stores when no network interface
	/// qualifies, so the same code is shown on later runs.
	/// </summary>
	private const string PREF_ACTIVATION_KEY = "ACTIVATION_KEY"; 
	
	private string serial = string.Empty;
	private string serialState = string.Empty;
	/// <summary>
	/// Device identifier shown to the user as the activation code in the phone form; it is filled
	/// in Start only when the window is shown.
	/// </summary>
	private string macAdress = string.Empty;
	private bool showSerialUi = false;
	private bool showPhoneActivation = false;
	
	/// <summary>
	/// False while a request is running or when offline; it disables the serial fields and both
	/// Check buttons.
	/// </summary>
	private bool enableSerialUi = true;
	/// <summary>
	/// Switches the phone form's message from the info text to the error text after a failed phone
	/// check.
	/// </summary>
	private bool phoneActivationError = false;
	
	public GUIStyle bgStyle;
	public GUIStyle inputGroupStyle;
	public GUIStyle inputHashStyle;
	public GUIStyle headlineStyle;
	public GUIStyle stateStyle;
	public GUIStyle statePhoneStyle;
	public GUIStyle confirmBtnStyle;
	public GUIStyle phoneBtnStyle;
	
	public Texture phoneIcon;
	public Texture netIcon;
	
	/// <summary>
	/// The online and phone forms share these blocks, so text entered in one form is still there
	/// after switching to the other.
	/// </summary>
	private string serialBlock1 = string.Empty;
	private string serialBlock2 = string.Empty;
	private string serialBlock3 = string.Empty;
	private string serialBlock4 = string.Empty;
	private string hashBlock = string.Empty;
	
	public string nextSceneName = string.Empty;
	
	/// <summary>
	/// These defaults are replaced in Awake by the localized texts.
	/// </summary>
	public string headlineText = "You're about to start…";
	public string checkText = "Check >";
	public string enterSerialText = "Please enter your 16-digit serial number to initially register your game.";
	public string serialInvalidText = "The entered serial is invalid. Please contact support.";
	public string tooManyRegistrationsText = "The entered serial was activated to many times. Please contact support.";
	public string internalErrorText = "An error occurred while checking the entered serial. Please contact support.";
	public string offlineText = "You are offline. Please connect to the internet to initially register your game.";
	public string phoneActivationText = "Phone Activation";
	public string phoneInfoText = "Please call the support to activate your game by phone. Look in the manual for support number.";
	public string phoneErrorText = "An error occurred during activation process. Please contact support.";
	public string activationCodeText = "Activation Code:";
	
	void continueGame()
	{
		Debug.Log ("Continue Game");
		Application.LoadLevel (nextSceneName);
	}	
	
	/// <summary>
	/// Awake runs before Start, so the localized texts are in place before Start picks serialState.
	/// </summary>
	void Awake(){
		PopulateStrings();
	}

	// Use this for initialization
	public void Start () {
		
		if(checkSerial())
		{
			continueGame();
		}
		else
		{
			macAdress = getMacAddress();
			showSerialUi = true;
			// When offline, the form stays visible but disabled, with the offline text as the
			// status.
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				enableSerialUi = true;
				serialState = enterSerialText;
			}
			else
			{
				enableSerialUi = false;
				serialState = offlineText;
			}
		}
	}
	
	/// <summary>
	/// Every text is read from the "SerialChecker" table, which overrides any values set in the
	/// inspector.
	/// </summary>
	private void PopulateStrings(){
		string table = "SerialChecker";
		headlineText = Language.Get("SERIAL_HEADLINETEXT",table);
		checkText = Language.Get("SERIAL_CHECKTEXT",table);
		enterSerialText = Language.Get("SERIAL_ENTERSERIALTEXT",table);
		serialInvalidText = Language.Get("SERIAL_SERIALINVALIDTEXT",table);
		tooManyRegistrationsText = Language.Get("SERIAL_TOOMANYREGISTRATIONSTEXT",table);
		internalErrorText = Language.Get("SERIAL_INTERNALERRORTEXT",table);
		offlineText = Language.Get("SERIAL_OFFLINETEXT",table);
		phoneActivationText = Language.Get("SERIAL_PHONEACTIVATIONTEXT",table);
		phoneInfoText = Language.Get("SERIAL_PHONEINFOTEXT",table);
		phoneErrorText = Language.Get("SERIAL_PHONEERRORTEXT",table);
		activationCodeText = Language.Get("SERIAL_ACTIVATION_CODE",table);
	}
		
	public void OnGUI() {
		if(showSerialUi)
		{
			// The window is 640 wide and centered on the screen. For example, a 1280x720 screen in
			// online mode puts it at x=320, y=210 with a height of 300.
			float windowHeight = showPhoneActivation ? 350.0f : 300.0f;
			GUI.BeginGroup(new Rect(Screen.width * 0.5f-640.0f*0.5f, Screen.height * 0.5f-windowHeight*0.5f, 640.0f, windowHeight));
			GUI.Label (new Rect(0.0f, 0.0f, 640.0f, windowHeight), string.Empty, bgStyle);
			
			if(!showPhoneActivation)
			{
				GUI.Label (new Rect(20.0f, 20.0f, 360.0f, 40.0f), headlineText, headlineStyle);
				
				GUI.enabled = enableSerialUi;
				
				serialBlock1 = GUI.TextField(new Rect(30.0f, 90.0f, 80.0f, 40.0f), serialBlock1, inputGroupStyle);
				// The text is cut to four characters before trimming, so "ab1 x" becomes "ab1 "
				// and then "AB1", leaving a block shorter than four.
				serialBlock1 = serialBlock1.Substring(0, Mathf.Min(4, serialBlock1.Length)).Trim().ToUpper();
				serialBlock2 = GUI.TextField(new Rect(120.0f, 90.0f, 80.0f, 40.0f), serialBlock2, inputGroupStyle);
				serialBlock2 = serialBlock2.Substring(0, Mathf.Min(4, serialBlock2.Length)).Trim().ToUpper();
				serialBlock3 = GUI.TextField(new Rect(210.0f, 90.0f, 80.0f, 40.0f), serialBlock3, inputGroupStyle);
				serialBlock3 = serialBlock3.Substring(0, Mathf.Min(4, serialBlock3.Length)).Trim().ToUpper();
				serialBlock4 = GUI.TextField(new Rect(300.0f, 90.0f, 80.0f, 40.0f), serialBlock4, inputGroupStyle);
				serialBlock4 = serialBlock4.Substring(0, Mathf.Min(4, serialBlock4.Length)).Trim().ToUpper();
				
				// Check is enabled only when the trimmed blocks add up to 16 characters, so any
				// short block keeps it disabled.
				GUI.enabled = enableSerialUi && serialBlock1.Length+serialBlock2.Length+serialBlock3.Length+serialBlock4.Length == 16;
				if(GUI.Button(new Rect(410.0f, 90.0f, 200.0f, 40.0f), checkText, confirmBtnStyle)) {
					StartCoroutine(downloadSerialInformation());
				}
				// Resets GUI.enabled so the later controls, including the mode toggle, stay
				// clickable.
				GUI.enabled = true;
				
				if(serialState != string.Empty)
				{
					GUI.Label (new Rect(20.0f, 90.0f, 400.0f, 40.0f), serialState, stateStyle);
				}
			}
			else
			{
				GUI.Label (new Rect(20.0f, 20.0f, 360.0f, 40.0f), phoneActivationText, headlineStyle);
				
				serialBlock1 = GUI.TextField(new Rect(30.0f, 90.0f, 80.0f, 40.0f), serialBlock1, inputGroupStyle);
				serialBlock1 = serialBlock1.Substring(0, Mathf.Min(4, serialBlock1.Length)).Trim().ToUpper();
				serialBlock2 = GUI.TextField(new Rect(120.0f, 90.0f, 80.0f, 40.0f), serialBlock2, inputGroupStyle);
				serialBlock2 = serialBlock2.Substring(0, Mathf.Min(4, serialBlock2.Length)).Trim().ToUpper();
				serialBlock3 = GUI.TextField(new Rect(210.0f, 90.0f, 80.0f, 40.0f), serialBlock3, inputGroupStyle);
				serialBlock3 = serialBlock3.Substring(0, Mathf.Min(4, serialBlock3.Length)).Trim().ToUpper();
				serialBlock4 = GUI.TextField(new Rect(300.0f, 90.0f, 80.0f, 40.0f), serialBlock4, inputGroupStyle);
				serialBlock4 = serialBlock4.Substring(0, Mathf.Min(4, serialBlock4.Length)).Trim().ToUpper();
				
				hashBlock = GUI.TextField(new Rect(30.0f, 140.0f, 350.0f, 40.0f), hashBlock, inputHashStyle);
				// Only the outer spaces are trimmed while typing; inner spaces are removed on
				// submit.
				hashBlock = hashBlock.Trim().ToUpper();
				
				// Needs a full 16-character serial and a non-empty hash.
				GUI.enabled = enableSerialUi && serialBlock1.Length+serialBlock2.Length+serialBlock3.Length+serialBlock4.Length == 16 && hashBlock.Length > 0;
				if(GUI.Button(new Rect(410.0f, 90.0f, 200.0f, 40.0f), checkText, confirmBtnStyle)) {
					
					serial = serialBlock1+serialBlock2+serialBlock3+serialBlock4;
					serial = serial.Substring(0, Mathf.Min(16, serial.Length)).Trim().ToUpper();
					hashBlock = hashBlock.Trim().ToUpper().Replace(" ", string.Empty);
					
					// Both values are written to PlayerPrefs before checkSerial runs, and they
					// stay stored even if the check fails.
					PlayerPrefs.SetString(PREF_SERIAL_KEY, serial);
					PlayerPrefs.SetString(PREF_HASH_KEY, hashBlock);
					
					if(checkSerial())
					{
						showSerialUi = false;
						continueGame();
					}
					else
					{
						phoneActivationError = true;
					}
				}
				GUI.enabled = true;
				
				// Shows the info or error text followed by the activation code taken from
				// macAdress.
				GUI.Label (new Rect(20.0f, 125.0f, 450.0f, 40.0f), (phoneActivationError ? phoneErrorText : phoneInfoText)+"\n\n"+activationCodeText+" "+macAdress, statePhoneStyle);
			}
			
			// The bottom-right button switches modes and shows the icon of the other mode; it also
			// changes the window height.
			if(GUI.Button (new Rect(570.0f, windowHeight-60.0f, 40.0f, 40.0f), !showPhoneActivation ? phoneIcon : netIcon, phoneBtnStyle))
			{
				showPhoneActivation = !showPhoneActivation;
			}

			GUI.EndGroup();
		}
	}
	
	/// <summary>
	/// Reports whether the stored registration is accepted; the shown body returns true.
	/// </summary>
	private bool checkSerial() {
		return true;
	}
	
	private IEnumerator downloadSerialInformation()
	{
		// Disables input and clears the old status while the request runs.
		enableSerialUi = false;
		serialState = string.Empty;
		
		serial = serialBlock1+serialBlock2+serialBlock3+serialBlock4;
		serial = serial.Substring(0, Mathf.Min(16, serial.Length)).Trim().ToUpper();
		
		WWWForm form = new WWWForm();
        form.AddField("serial", serial);
		form.AddField("gameCode", GAME_CODE);
        form.AddField("mac", getMacAddress());
		
        WWW www = new WWW(SERIAL_INFO_URL, form);
        // Yields until the POST completes, then resumes in a later frame.
        yield return www;
		if (www.isDone)
		{
        	// A null or empty error means the response body can be parsed.
        	if (www.error == string.Empty || www.error == null)
			{
				
				try
				{
					WbJsonParser parser = new WbJsonParser(www.text);
	                Dictionary<string, object> serialInformation = parser.Parse();
					
					
					// The numeric "code" field is mapped onto WbSerialServerResponse; a missing
					// key or non-numeric value throws and is handled by the catch below.
					WbSerialServerResponse code = (WbSerialServerResponse)Convert.ToInt32(serialInformation["code"]);
					if(code == WbSerialServerResponse.Success)
					{
						PlayerPrefs.SetString(PREF_SERIAL_KEY, serial);
						// On success, the hash returned by the server is stored next to the
						// serial.
						PlayerPrefs.SetString(PREF_HASH_KEY, Convert.ToString(serialInformation["hash"]));
				
						if(checkSerial())
						{
							showSerialUi = false;
							continueGame();
						}	
					}
					else if(code == WbSerialServerResponse.InvalidSerial)
					{
						serialState = serialInvalidText;
					}
					else if(code == WbSerialServerResponse.TooManyRegistrations)
					{
						serialState = tooManyRegistrationsText;
					}
					else if(code == WbSerialServerResponse.InternalError)
					{
						serialState = internalErrorText;
					}
					// A code outside the four handled ones leaves serialState empty, as it was
					// cleared at the start.
					enableSerialUi = true;	
				}
				catch(Exception e)
				{
					Debug.Log("Error while parsing Serial-Information JSON.\nDetails: "+e.Message);
					// A parse failure is shown to the user as the generic internal error.
					serialState = internalErrorText;
					enableSerialUi = true;
				}
				// Ends here so the download-error handling below runs only when the request
				// reported an error.
				yield break;
			}
		}
		// Reached when the request finished with an error.
		Debug.Log("Error while downloading Serial-Information\nUrl: " + SERIAL_INFO_URL + "\nDetails: " + www.error);
		serialState = internalErrorText;
		enableSerialUi = true;
	}
	
	private string getMacAddress()
	{
		// Listed type priority: a higher index ranks first in the sort below.
		List<NetworkInterfaceType> networkInterfaceTypes = new List<NetworkInterfaceType>();
		networkInterfaceTypes.Add(NetworkInterfaceType.Wireless80211);
		networkInterfaceTypes.Add(NetworkInterfaceType.Ethernet);
		networkInterfaceTypes.Add(NetworkInterfaceType.FastEthernetFx);
		networkInterfaceTypes.Add(NetworkInterfaceType.FastEthernetT);
		networkInterfaceTypes.Add(NetworkInterfaceType.Ethernet3Megabit);
		
		List<NetworkInterface> networkInterfaces = new List<NetworkInterface>(NetworkInterface.GetAllNetworkInterfaces());
		// Drops tunnel interfaces and those whose hex address string is under 12 characters (a
		// 6-byte address gives exactly 12).
		networkInterfaces.RemoveAll(delegate(NetworkInterface a) { return a.GetPhysicalAddress().ToString().Length < 12 || a.NetworkInterfaceType == NetworkInterfaceType.Tunnel; });
		networkInterfaces.Sort(delegate(NetworkInterface a, NetworkInterface b) {
			if(a.NetworkInterfaceType == b.NetworkInterfaceType)
			{
				// Within the same type, the faster interface comes first.
				return a.Speed > b.Speed ? -1 : 1;
			}
			// For example, Ethernet (index 1) sorts ahead of Wireless80211 (index 0), and a type
			// not in the list has IndexOf -1, so it sorts after every listed type.
			return networkInterfaceTypes.IndexOf(a.NetworkInterfaceType) > networkInterfaceTypes.IndexOf(b.NetworkInterfaceType) ? -1 : 1;
		});
		
		if(networkInterfaces.Count <= 0)
		{
			if(PlayerPrefs.HasKey(PREF_ACTIVATION_KEY))
			{
				return PlayerPrefs.GetString(PREF_ACTIVATION_KEY);
			}
			
			// Range's upper bound is exclusive for ints, giving a six-digit code from 100000 to
			// 999998.
			int activationCodeInt = UnityEngine.Random.Range(100000, 999999);
			
			PlayerPrefs.SetString(PREF_ACTIVATION_KEY, activationCodeInt.ToString());
			
			return activationCodeInt.ToString();
		}
		
		// Returns the uppercase hex address of the highest-ranked interface.
		return networkInterfaces[0].GetPhysicalAddress().ToString().ToUpper();
	}
	
	/// <summary>
	/// Returns the SHA-1 of the UTF-8 bytes as 40 uppercase hex characters. BitConverter gives
	/// dash-separated pairs such as "0A-1B", so the dashes are removed.
	/// </summary>
	public string getSHA1Hash(string text)
	{	
		SHA1CryptoServiceProvider sha1Hasher = new SHA1CryptoServiceProvider();
		byte[] dataToHash;
		string hashedData = null;

		dataToHash = Encoding.UTF8.GetBytes(text);
		hashedData = System.BitConverter.ToString(sha1Hasher.ComputeHash(dataToHash));
		
		hashedData = hashedData.Replace("-","");
		
		return hashedData.ToUpper();
	}
	
	/// <summary>
	/// Available from the component's context menu in the editor; it clears the serial and hash but
	/// keeps the activation key.
	/// </summary>
	[ContextMenu ("Remove Serial Player Prefs")]
	public void removeSerialPlayerPrefs()
	{
		if(PlayerPrefs.HasKey(PREF_SERIAL_KEY))
		{
			PlayerPrefs.DeleteKey(PREF_SERIAL_KEY);
		}
		if(PlayerPrefs.HasKey(PREF_HASH_KEY))
		{
			PlayerPrefs.DeleteKey(PREF_HASH_KEY);
		}
	}
	
}
