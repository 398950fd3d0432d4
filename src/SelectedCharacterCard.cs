/*
 * Character version of the unit card: assigning CurrentCharacter fills the name label and tooltip,
 * builds the portrait once and shows or hides the rank icon depending on ShowDetails.
 */
using UnityEngine;

public class SelectedCharacterCard : SelectedUnitCard 
{
    public bool showFullName;
    
    private CharacterCardRankIcon _characterRankIcon = null;
    private Character _character;
    public Character CurrentCharacter
    {
        get
        {
            return _character;
        }

        set
        {
            _character = value;

            string name = string.Empty;

            // The full name uses two lines; otherwise only the first initial is kept, so a first
            // name starting with J becomes J. followed by the last name.
            if (showFullName)
            {
                name = _character.FirstName + "\n" + _character.LastName;
            }
            else
            {
                name = _character.FirstName[0] + ". " + _character.LastName;
            }

            SetTextToNameLabel(name);
            ShowHideDetails(ShowDetails);

            // The portrait texture is created only while none exists, so later assignments keep
            // the first one.
            if (portrait != null && portraitTexture == null)
            {
                portraitTexture = GUIHelper.Instance.CreateCharacterTexture(
                    _character,
                    new Vector3(PortraitSize.x, PortraitSize.y), portrait
                );
            }
            if (_tooltip != null)
            {
                _tooltip.SetTooltip(gameObject, name, new Vector2(25f, 25f));
            }

            // Get components.
            if (_characterRankIcon == null)
            {
                _characterRankIcon = transform.GetComponentInChildren<CharacterCardRankIcon>();
            }

            if (ShowDetails)
            {
                SetRankIcon();
            }
            else
            {
                if (_characterRankIcon != null)
                {
                    _characterRankIcon.gameObject.SetActive(false);
                }
            }
        }
    }

    void Start()
    {
        // Stores the card's world position from Start in the inherited InitialPosition.
        InitialPosition = transform.position;
    }

    private void SetRankIcon()
    {
        if (_characterRankIcon == null)
        {
            Debug.LogWarning("Cannot find component 'CharacterCardRankIcon' form CharacterCard's children. Cannot set rank icon! This may be intentional. a CharacterCard does not contain rank icon in every case.");
            return;
        }

        _characterRankIcon.gameObject.SetActive(true);
        
        // Sets the rank from the character's rank level when details are shown.
        if (ShowDetails)
        {
            _characterRankIcon.SetRank(_character.GetRankLevel());
        }
        else
        {
            _characterRankIcon.gameObject.SetActive(false);
        }
    }
}
