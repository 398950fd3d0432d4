using UnityEngine;

/*
 * Add this script to a gameObject in order to make it animated letting it appear and disappear.
 */

public class PanelToggleTweener : MonoBehaviour 
{
	//we need to know from which widget we can get the demensions as we use someting from that component in this
	public UIWidget widgetToUse;
	
	//set this to true if you want to hide the panel when it is awakened
	public bool hideAtAwake = true;
	
	public float animationTime = 0.2f;
	
	//hide and vissible is the positions between which we will tween
	private Vector3 _hidden;
	private Vector3 _visible;
	public ShowDirection direction;
	
	public enum ShowDirection
	{
		Up,
		Down,
		Left,
		Right
	};
	
	/// <summary>
	/// Awake records the current local position as the visible one, so the panel must be placed at
	/// its shown position in the editor.
	/// </summary>
	void Awake ()
	{
		if(widgetToUse == null)
		{
			Debug.LogError("Script needs an UIWidget from which it takes the amount needed to move in the tween, drag a widget to the script which size will be used to move the element. ");
		}
		
		// If widgetToUse is null the error is logged but execution continues into the size
		// calculation.
		Vector2 dimension = GUIHelper.Instance.CalculateWidgetSize(widgetToUse);
		
		Vector2 dest;
		// Up yields a positive y offset and Right a negative x offset; a 200x100 widget shown Up
		// hides (0, 100) away from its shown position.
		switch(direction)
		{
			case ShowDirection.Up:
				dest = new Vector2(0, dimension.y);
				break;
			case ShowDirection.Down:
				dest = new Vector2(0, -dimension.y);
				break;
			case ShowDirection.Left:
				dest = new Vector2(dimension.x, 0);
				break;
			case ShowDirection.Right:
				dest = new Vector2(-dimension.x, 0);
				break;
			default:
				dest = Vector2.zero;
				break;
		}
		
		// The hidden position is an offset from the visible position,
		// keeping the panel's own z.
		_hidden = new Vector3(this.transform.localPosition.x + dest.x, this.transform.localPosition.y + dest.y, this.transform.localPosition.z);	//we cannot use where it is at the moment as the hidden position because then we dont know the postion from which we're moving
		_visible = this.transform.localPosition;
		
		if(hideAtAwake)
		{
			HidePanel();
		}
	}
	
	/// <summary>
	/// ignoretimescale keeps the slide running while the game is paused through timescale.
	/// </summary>
	public void HidePanel()
	{
		//we're using islocal so we're sure that if the target has a parent it's position is factored in as well (in this game we work with hierarcies)
		iTween.MoveTo(gameObject, iTween.Hash("time", animationTime, "position", _hidden, "ignoretimescale", true, "islocal", true));	
	}
	
	public void ShowPanel()
	{
		//we're using islocal so we're sure that if the target has a parent it's position is factored in as well (in this game we work with hierarcies)
		iTween.MoveTo(gameObject, iTween.Hash("time", animationTime, "position", _visible, "ignoretimescale", true, "islocal", true));	
	}
}
