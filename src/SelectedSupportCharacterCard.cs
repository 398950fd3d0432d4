/*
 * Card for a selected support character: assigning the character refreshes the name label and
 * detail visibility, and builds the portrait texture once.
 */
using UnityEngine;

public class SelectedSupportCharacterCard : SelectedUnitCard
{
	private SupportCharacter _character;

	public SupportCharacter CurrentCharacter
	{
		get
		{ 
			return _character;
		}
		set
		{
			_character = value;
			string name = _character.Name;//for now
			
			SetTextToNameLabel(name);
			ShowHideDetails(ShowDetails);
			
			// Skipped when a texture already exists, so assigning another character keeps the
			// first portrait.
			if(portrait != null && portraitTexture == null)
				portraitTexture = GUIHelper.Instance.CreateSupportCharacterTexture(_character, new Vector3(PortraitSize.x,PortraitSize.y), portrait);
		}
		
	}

	// Use this for initialization
	void Start () 
	{
		InitialPosition = transform.position;
	}
	
}
