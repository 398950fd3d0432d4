using UnityEngine;

/**
 * This prefab will be used through messageEvents and can be used for showing any custom data while playing the game.
 * It allocates 3 different labels located in headline, text and button to place messages to. Drag labels to the correct places.
 * It also allows to edit the amount of hattuvakio, which includes distance to text from both top and bottom also distance from right and left.
 * This hattuvakio will then be added to the end and will position the whole background sprite. SetMessage will set values to labels and calls SetSize.
 * SetSize will position button correctly and set scale for the background. Button-variable lets you assign which GameObject is used for closing window.
 */
public class MessageWindow : MonoBehaviour
{
	/// <summary>
	/// Gets the message text. SetSize measures this label to size the window.
	/// </summary>
	public UILabel messageLabel; //!< Label to show the message
	public UILabel buttonNameLabel; //!< Label for button names
	public UILabel headlineLabel; //!< Label for message headers

	private bool _pauseGame; //!< Indicates if pause should happen
	private bool _pauseState; //!< Indicates the previous pause state

	public int marginBetweenTextAndButton = 75; //!< Place holder for sizes, do not touch

	public int hattuvakio = 100; //!< The border. Do not touch.
	public float backgroundAlpha = 0.7f;

	public UISlicedSprite blackBackground; //!< Black background graphics
	public UISlicedSprite background; //!< Hilighted background graphics
	public GameObject button; //!< The close button shown on the window

	private void Awake()
	{
		if (button == null)
		{ //if no button attached, try to find button from children level

			UIImageButton temp = GetComponentInChildren<UIImageButton>();
			if(temp==null)
			{  
				Debug.LogError("Couldn't find button from this prefab. MessageWindow needs a button to close the window.");
				return; 
			}
			button = temp.gameObject;

		}

		if (!CheckLabels())//if some labels aren't set, throw error to remind
		{               
			Debug.LogError("Some labels are null. Drag correct labels to this script!");
		}

		if(blackBackground != null)
		{
			blackBackground.alpha = backgroundAlpha;
		}


		// Any click on the close button destroys the whole window, so each MessageWindow instance
		// is shown only once.
		UIEventListener.Get(button).onClick += OnClickCloseWindow;//add listener to the button
		// The window starts hidden. ShowMessage(true) makes it visible.
		NGUITools.SetActive(this.gameObject, false);//hide the window

		// The pause state is read once, when the window is created. Closing the window restores
		// this state, not whatever state held when the window was shown.
		_pauseState = PauseMenu.Instance.GetPauseState();
	}

	/**
    * Sets the messages to gui items.
    * @param headline - Message header
    * @param message - The message itself
    * @param buttonName - Name of the close button
    * @param pauseGame - If true, the game will pause when the window is opened.
    * */
	public void SetMessage(string headline, string message, string buttonName, bool pauseGame)
	{								
		messageLabel.text = message;
		headlineLabel.text = headline;
		buttonNameLabel.text = buttonName;

		_pauseGame = pauseGame;

		// SetSize must run after the texts are assigned, because it measures the message label's
		// new text.
		SetSize();
	}

	/**
    * Shows or hides the window
    * @param show - If true, shows the message window.
    * */
	public void ShowMessage(bool show)
	{	
		// Pausing happens only if SetMessage was last called with pauseGame true.
		if (_pauseGame)
		{			
			PauseMenu.Instance.SetPauseWithoutMenu(show);
		}      

		NGUITools.SetActive(this.gameObject, show);
	}

	/**
    * Checks if some labels are null
    * @returns - true if all labels are set, false if some labels are null.
    */
	private bool CheckLabels()
	{
		if (messageLabel == null || buttonNameLabel == null || headlineLabel == null)
		{
			return false;
		}
		return true;
	}

	/**
    * Used by the onClick event listener to close the window.
    * @param go - Reference to the gameobject that was clicked.
    */
	private void OnClickCloseWindow(GameObject go)
	{										
		if (_pauseGame)
		{			
			// This restores the state read in Awake rather than always unpausing, so a game that
			// was already paused stays paused after the window closes.
			PauseMenu.Instance.SetPauseWithoutMenu(_pauseState);
		}

		DestroyObject(this.gameObject);
	}

	/**
    * Positionates button, sets size for messageLabel and background. Takes hattuvakio in to use when making the sizes.
    * */
	private void SetSize()
	{
		Vector3 labelSize = GUIHelper.Instance.CalculateLabelSize(messageLabel); //message text size

		//Set button position
		float temp = messageLabel.transform.localPosition.y - labelSize.y; //bottom edge of the text
		Vector3 tempV3 = Vector3.zero;
		// The button's x and z stay zero, so it sits on the window's local vertical axis. For
		// example, a label at y 100 with text 200 high and a margin of 75 puts the button at y
		// -175.
		tempV3.y = temp - marginBetweenTextAndButton;

		//set position to button
		button.transform.localPosition = tempV3;

		//set correct scale for background
		Vector3 scale = background.transform.localScale;
		// For example, text 200 high with a margin of 75 and hattuvakio 100 gives a height of 375.
		// A button sprite 50 high then adds 50, for 425.
		scale.y = labelSize.y + marginBetweenTextAndButton + hattuvakio;
		
		//check if size should be raised because button is bigger than targeted
		UISprite buttonSprite = button.GetComponentInChildren<UISprite>();
		if (buttonSprite != null)
		{
			scale.y += GUIHelper.Instance.CalculateSpriteSize(buttonSprite).y;
		}

		background.transform.localScale = scale;
	}
}
