/**
 * GUI-Item for the contents page.
 * Calculates the correct size for the component and sets the text of this object to the gui.
 */
using UnityEngine;

public class ArticleGuiItem : MonoBehaviour
{
	private UISprite _bullet;
	private UILabel _label;

	public Color textColor = Color.cyan; //color of the text

	/******************
     * Defines getters and setters for variables
    *******************/	
	public string ArticleId { get; set;}

	/**************
    *  Awake    * 
    **************/
	private void Awake()
	{
		BoxCollider col = GetComponent<BoxCollider>();
		_label = GetComponentInChildren<UILabel>();
		_bullet = GetComponentInChildren<UISprite>();
		// The collider spans the bullet and label sizes added on both axes. For example, a 20x20
		// bullet and a 200x30 label give 220x50.
		Vector2 size = GUIHelper.Instance.CalculateSpriteSize(_bullet) +GUIHelper.Instance.CalculateLabelSize(_label);

		col.size = new Vector3(size.x, size.y, 1);
        
	}
    /****************************************************
     * Sets the text of the component and modifies color
     * @param text - Title of the article.
     ***************************************************/
	public void SetText(string text)
	{
		// The colour is prefixed as NGUI markup, so the whole title renders in textColor.
		_label.text = Colors.ColorToHexInNGUIFormat(textColor) + text;
	}
}
