/*
 * Fills a personnel list entry from a character: the name label, a salary label when a "CostLabel"
 * child exists, and a portrait when ShowPicture is set.
 */
using UnityEngine;

public class PersonnelItemScript : MonoBehaviour 
{
	public float spriteWidth;
	public float spriteHeight;
	public bool openDetails;
	public GameObject details;
	
	bool _showPicture;

	public GameObject nameLabel;		
	public GameObject portraitSprite;	
	
	private Character _character;
	
	public bool _selected;
	
	public bool ShowPicture 
	{
		get 
		{
			return _showPicture;
		}
		set 
		{
			_showPicture = value;
		}
	}
	
	public Character Character 
	{
		get 
		{
			return _character;
		}
	}
	
	public bool Selected 
	{
		get 
		{
			return _selected;
		}
		set 
		{
			_selected = value;
		}
	}
	
	// Use this for initialization
	void Start () {
		
		// Start clears any Selected value set before the first frame, and the "Highlight" child
		// starts hidden.
		_selected = false;
		
		Transform highlightTransform = this.transform.FindChild("Highlight");
		if(highlightTransform != null)
		{
			highlightTransform.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}
	
	public void SetCharacter(Character ch)
	{
		_character = ch;
		
		nameLabel.GetComponent<UILabel>().text = ch.FirstName + " " + ch.LastName;
		
		Transform transformCostLabel = this.transform.FindChild("CostLabel");
		if(transformCostLabel != null)
		{
			transformCostLabel.gameObject.GetComponent<UILabel>().text = _character.Salary.ToString();
		}
		
		// ShowPicture must be set before this call, because the portrait is created only here. It
		// is sized spriteWidth by spriteHeight, and portraitSprite is passed by ref, so the helper
		// may replace that reference.
		if(_showPicture)
		{
			GUIHelper.Instance.CreateCharacterPortrait(ch, new Vector3(spriteWidth, spriteHeight, 0), ref portraitSprite);	
		}
    }	
}
