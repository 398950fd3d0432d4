/*
 * This shows a recruitable character's details and hires them. Awake localizes the fixed labels
 * and hooks up the hire button. Setting CurrentCharacter fills the rank, age, salary, name,
 * biography, portrait and trait icons, and passes the choice on to the menu. Menu and
 * CurrentCharacter can be set in either order, because each setter pushes the character to the
 * menu when the other is already set.
 */
using UnityEngine;

public class RecruitmentDetails : MonoBehaviour {
	
	public UILabel rankLabel;
	public UILabel ageLabel;
	public UILabel traitsLabel;
	public UILabel biographyLabel;
	public UILabel salaryLabel;
	public UILabel hireButtonLabel;
	public UILabel rankValueLabel;
	public UILabel ageValueLabel;
	public UILabel salaryValueLabel;
	public UILabel nameLabel;
	public UILabel biographyValueLabel;
	public GameObject portrait;
	public GameObject hireButton;
	
	private RecruitmentMenu _menu;
	
	public RecruitmentMenu Menu{
		set{ 
			_menu = value;
			if( _character != null ){
				_menu.SelectedCharacter = _character;
			}
		}
	}
	
	private Character _character;
	public Character CurrentCharacter{
		set{
			_character = value;
			SetCharacter();
			if( _menu != null ){
				_menu.SelectedCharacter = _character;
			}
		}
		get{
			return _character;
		}
	}
	
	void Awake(){
		// A failed check only logs an error, and Awake continues either way.
		CheckPublicLinks();
		
		rankLabel.text = Language.Get( "MM_REKRY_RANK" ) + ":";
		ageLabel.text = Language.Get( "MM_REKRY_LABELAGE" ) + ":";
		traitsLabel.text = Language.Get( "MM_REKRY_LABELTRAITS" ) + ":";
		biographyLabel.text = Language.Get( "MM_REKRY_BIOGRAPHY" ) + ":";
		salaryLabel.text = Language.Get( "MM_REKRY_LABELSALARY" ) + ":";
		hireButtonLabel.text = Language.Get( "MM_REKRY_HIREBUTTON" );
		UIEventListener.Get( hireButton ).onClick += OnClickHireCharacter;
	}
	
	private void CheckPublicLinks(){
		if( rankLabel == null ||
			ageLabel == null ||
			traitsLabel == null ||
			biographyLabel == null ||
			salaryLabel == null ){
			Debug.LogError( "Some of the labels are null. Drag labels to this script." );
			return;
		}
	}
	
	private void SetCharacter(){
		
		if( _character == null ) return;
		
		rankValueLabel.text = _character.GetRank();
		ageValueLabel.text = _character.GetAge().ToString();
		salaryValueLabel.text = CultureFormat.GetNumberFormat( _character.Salary ) + " " + Language.Get( "CURRENCY_SYMBOL" );
		nameLabel.text = _character.FirstName + " " + _character.LastName;
		biographyValueLabel.text = _character.Biography;
		// portrait is passed by ref, so the helper can replace the object this field refers to.
		GUIHelper.Instance.CreateCharacterPortrait( _character, Vector3.one, ref portrait );
		
		TraitIconTable traits = GetComponentInChildren<TraitIconTable>( );
		if( traits != null ){
			traits.CurrentCharacter = _character;
		}
	}
	
	/// <summary>
	/// On a successful hire, this panel is destroyed and the menu rebuilds its tables. Destroy
	/// takes effect at the end of the frame, so the menu calls after it still run. A failed hire
	/// leaves everything unchanged.
	/// </summary>
	private void OnClickHireCharacter( GameObject go ){
		
		if( _character == null )
			return;
		
		if( !ManagementModeManager.Instance.HireCharacter( _character  ) )
			return;
		
		Destroy( this.gameObject );
		_menu.RepopulateTables( );
		_menu.ContentChanged( RecruitmentMenu.RecruitmentType.Character );
	}
}
