/*
 * Shows one character as a clickable list entry: SetCharacter fills the name, assignment, rank and
 * salary labels and can build a portrait, and a click highlights the entry and can open a details
 * view. Selection is shared across all objects tagged personnelItem, so ShowDetails compares
 * characters to decide which entry shows the selected background. ShowPicture, and SetParent for
 * the details card, must be set before the calls that read them.
 */
using UnityEngine;

public class PersonnelItem : MonoBehaviour {

	public float spriteWidth;
	public float spriteHeight;
	public bool openDetails;
	public GameObject details;
	public bool ShowPicture {
		get { return _showPicture; }
		set { _showPicture = value; }
	}
	
	private bool _showPicture;
	
	public GameObject nameLabel;
	public GameObject portraitSprite;
	public GameObject assignmentLabel;
	public bool SelectCharacterOnClick;
	
	private Character _character;
	public Character Character {
		get {return _character;}
	}
	
	public UISprite background;
	public UISprite selectedBackground;
	public bool _selected;
	
	/// <summary>
	/// Setting the flag swaps which of the two background sprites is active, so exactly one of them
	/// is shown.
	/// </summary>
	public bool Selected {
		get { return _selected; }
		set {
			_selected = value;
			background.gameObject.SetActive(!_selected);
			selectedBackground.gameObject.SetActive(_selected);
		}
	}
	
	private void Start () {
		_selected = false;
		
		Transform highLight = transform.FindChild("Highlight");
		if(highLight != null) {
			highLight.gameObject.SetActive(false);
		}
	}
	
	private GameObject _parent;
	
	public void SetParent(GameObject parent)
	{
		_parent = parent;
	}
	
	public void SetCharacter(Character ch) {
		_character = ch;
		
		if(nameLabel) {
			nameLabel.GetComponent<UILabel>().text = ch.FirstName + " " + ch.LastName;
		}
		if(assignmentLabel) {
			assignmentLabel.GetComponent<UILabel>().text = AssetController.Instance.GetAssignmentName(ch.CurrentAssignment);
		}
		// The rank and cost labels are optional children found by name; entries without them leave
		// those texts out.
		UILabel rankLabel = this.transform.FindComponent<UILabel>("LabelRank");
		if(rankLabel != null) {
			rankLabel.text = _character.GetRank();
		}
		
		Transform salaryLabel = this.transform.FindChild("CostLabel");
		if(salaryLabel != null) {
			salaryLabel.gameObject.GetComponent<UILabel>().text = CultureFormat.GetNumberFormat(_character.Salary) + " " + Language.Get("CURRENCY_SYMBOL"); 
		}
		
		// The portrait is built only when ShowPicture was set true before this call.
		if(_showPicture && portraitSprite) {
			GUIHelper.Instance.CreateCharacterPortrait(ch, new Vector3(spriteWidth, spriteHeight, 0), ref portraitSprite);
		}
	}
	
	private void OnClick() {
		// Clicks are ignored for entries whose parent is named table_roster.
		if(transform.parent.name != "table_roster") {
			// destry old message boxes 
			GameObject[] old = GameObject.FindGameObjectsWithTag("messageBox");
			foreach(GameObject item in old) {
				Destroy(item);
			}
			
			ShowDetails();
			if(SelectCharacterOnClick) {
				MMCommandSystem.Instance.SelectedCharacter = _character;
			}
		}
	}
	
	public void ShowDetails()
	{
		GameObject[] list = GameObject.FindGameObjectsWithTag("personnelItem");
		foreach(GameObject itemToCheck in list) {
			PersonnelItem itemScript = itemToCheck.GetComponent<PersonnelItem>();
			if(itemScript != null){
			// Each tagged item becomes selected only when it holds the same Character as this one,
			// which also deselects all the others.
			itemToCheck.GetComponent<PersonnelItem>().Selected = itemScript.Character == Character;
			}
		}
		_selected = true;
		transform.parent.gameObject.GetComponent<SetSelectedItem>().SetItem();

		if(openDetails && details != null) {
			// The card variant replaces whatever is under the object given to SetParent and is
			// placed at that object's local position, so SetParent must have been called first.
			if(details.name == "CharacterDetailsCard"){
				if(_parent != null){
					foreach(Transform child in _parent.transform){
						Destroy(child.gameObject);
					}
				}
				
				var temp = Instantiate(details) as GameObject;
				temp.transform.parent = _parent.transform;
				temp.transform.localScale = new Vector3(1,1,1);
				temp.transform.localPosition = _parent.transform.localPosition;
				temp.GetComponent<CharacterInformation>().CurrentCharacter = _character;
			}else{
				var temp = Instantiate(details) as GameObject;
				temp.transform.parent = transform;
				temp.transform.localScale = new Vector3(1,1,1);
				Vector3 dest = transform.position;
				
				dest.z -= 5;
				// The offset uses integer division, so a 1024-pixel-wide screen moves the view 128
				// units on x, and z is lowered by 5.
				dest.x += Screen.width/8;
			
				temp.transform.localPosition = dest;
				temp.GetComponent<CharacterDetails>().Character = _character;
			}
		}
	}
	
	public void UpdateCharacterAssignment() {
		assignmentLabel.GetComponent<UILabel>().text = AssetController.Instance.GetAssignmentName(_character.CurrentAssignment);
	}
}
