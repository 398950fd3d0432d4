using System;
using UnityEngine;

/// <summary>
/// Selected unit card.
/// Script for setting and showing selected units
/// </summary>
public class SelectedUnitCard : MonoBehaviour, SelectedUnitCharInterface 
{
	/// <summary>
	/// Prefab of the vehicle texture
	/// This must be set in editor!
	/// </summary>
	public GameObject portrait;
		
	/// <summary>
	/// Size of the portrait
	/// Texture size of the portrait must also be set same size, or
	/// portrait visual size does not match its texture size!
	/// </summary>
	public Vector2 PortraitSize;
		
	/// <summary>
	/// This is the actual Vehicle texture.
	/// If not instantiated, it will be created automatically 
	/// at the level of this script.
	/// See CurrentVehicle
	/// </summary>
	protected UITexture portraitTexture;

	/// <summary>
	/// The name label.
	/// </summary>
	protected UILabel nameLabel;
	
	/// <summary>
	/// The card background sprite
	/// Not mandatory. If not set, card can't be turned on and off.
	/// </summary>
	protected UISprite background;

	private Vector3 _initialPosition;
	/// <summary>
	/// Initial position of the card.
	/// </summary>
	public Vector3 InitialPosition
	{
		get{ return _initialPosition;}
		set{ _initialPosition = value;}
	}
	
	private Vector3 _targetAnimationPosition;
	private float _animationTime;
	
	/// <summary>
	/// Position of this card. 
	/// Use this for checking if there's another card on top of this one while dragging/creating the squad.
	/// </summary>
	public Vector3 position = Vector3.zero;
	
	/// <summary>
	/// Tooltip which give us more information on the item on top of which the mouse is hovering at
	/// </summary>
	protected ShowTooltip _tooltip;
	
	private int _cardClickAmount;
	
	/// <summary>
	/// Sets the cards click amount.
	/// </summary>
	public int CardClickAmount
	{
		get{ return _cardClickAmount;}
		set
		{ 
			_cardClickAmount =value; 
			// Only the first set within a second schedules the reset, so the count is cleared one
			// second after the first click, not after the last one.
			if(!IsInvoking("SetCardToZero"))
			{
				Invoke("SetCardToZero",1f);
			}
		}
	}
	
	private Unit _cardOwner;

	public Unit CardOwner {
		get {
			return _cardOwner;
		}
		set {
			_cardOwner = value;
		}
	}


	private bool _showDetails = true;
	public bool ShowDetails
	{
		get{ return _showDetails;}
		set{ _showDetails = value; }
	}
	
	private Vector2 _cardSize = Vector2.zero;
	/// <summary>
	/// Gets the card size. If not already calculated, calculate it now and set it. Otherwise return _cardSize.
	/// Card size not defined in setting, because it could defined incorrectly something.
	/// </summary>
	/// <value>
	/// Size of the card
	/// </value>
	public Vector2 CardSize 
	{
		get
		{
			// Measured once from the widget bounds and cached; zero counts as unmeasured, so a
			// card that really measures zero is recomputed on every read.
			if(_cardSize == Vector2.zero)
			{
				Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
				_cardSize = new Vector2(b.size.x,b.size.y);
			}
			return _cardSize;
		}			
	}
	
	private Vector2 _cardActualSize = Vector2.zero;
	/// <summary>
	/// Actual size of the card, which tells us how big the selection card is in current resolution
	/// </summary>
	/// <value>
	/// The size of the card actual.
	/// </value>
	public Vector2 CardActualSize
	{
		get{ return _cardActualSize;}
		set{ _cardActualSize = value;}
	}
	
	void Start () 
	{				

	}
	
	/// <summary>
	/// Sets text to the name label.
	/// </summary>
	/// <param name='name'>
	/// Label text to be set.
	/// </param>
	public void SetTextToNameLabel(string name)
	{
		if(nameLabel != null)
		{
			nameLabel.text = name;
		}
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		Transform BGobjet = transform.Find("Background");
		if(BGobjet != null)
			background = BGobjet.GetComponent<UISprite>();

		nameLabel = transform.FindComponent<UILabel>("LabelName",false);
		/// Check is there howering effect instance instantiated
		if(_tooltip == null)
		{/// If there is none, create one.
			_tooltip = gameObject.AddComponent<ShowTooltip>();
		}

	}

	
	/// <summary>
	/// Setups the selection card.
	/// Sets the size, position, parent and other related things
	/// When buuilding squad, only parent and index must be set.
	/// Index is used for setting the card at right position and depth
	/// </summary>
	/// <param name='parent'>
	/// Card Parent
	/// </param>
	/// <param name='index'>
	/// Number of the card to be set. 
	/// </param>
	public void SetupUnitCard(Transform parent, ref int index)
	{
		transform.parent = parent;
		Vector3 targetPosition = Vector3.zero;
		
		// The first child sprite sets the spacing; with no sprite every card stays at x = 0 and
		// index is not advanced.
		UISprite sprite = (UISprite)GetComponentInChildren(typeof(UISprite));
		if(sprite!=null)
			targetPosition.x = (((Transform)sprite.transform)).localScale.x/(_showDetails ? 1 : 2) * index ++; // Set to wanted position according the card size
		position = Vector3.zero;
		transform.localPosition = targetPosition;
		// The scale must use the same halving as the spacing, or hidden-detail cards would overlap
		// or leave gaps.
		transform.localScale = Vector3.one/(_showDetails ? 1 : 2);
		
		if(background!=null)
		{
			CardActualSize = background.transform.localScale/(_showDetails ? 1 : 2);
		}
		else
		{
			CardActualSize = transform.localScale;		
		}
	}
	
	/// <summary>
	/// Setups the animation values.
	/// </summary>
	/// <param name='targetPosition'>
	/// Target position.
	/// </param>
	/// <param name='time'>
	/// Animation time.
	/// </param>
	public void SetupAnimationValues(Vector3 targetPosition, float time)
	{
		_targetAnimationPosition = targetPosition;
		_animationTime = time;
	}
		
	/// <summary>
	/// Sets the card to zero. Used with invoke when double clicking card.
	/// </summary>
	public void SetCardToZero()
	{
		_cardClickAmount = 0;
	}
	
	/// <summary>
	/// Shows the card.
	/// </summary>
	public void ShowCard()
	{
		// A pending DisableCard from an earlier HideCard would switch the card off in the middle
		// of this show animation.
		if(IsInvoking("DisableCard"))
		{
			CancelInvoke("DisableCard");
		}
		// MoveBy is relative, so the card moves by _targetAnimationPosition from wherever it is
		// now; SetupAnimationValues must be called first.
		iTween.MoveBy(gameObject,_targetAnimationPosition,_animationTime);
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Shows/Hides the details on the card eg. background and name label.
	/// </summary>
	/// <param name='value'>
	/// Show=True/False
	/// </param>
	public void ShowHideDetails(bool value)
	{
		if(background!= null)
		{
			background.enabled = value;
		}

		if(nameLabel != null)
		{
			nameLabel.enabled = value;
		}
	}
	
	/// <summary>
	/// Hides the details now.
	/// Used when building whole squad and sets ShowDetails to false and calls ShowHideDetails
	/// </summary>
	public void HideDetailsNow()
	{
		_showDetails = false;
		ShowHideDetails(ShowDetails);
	}
		
		
	/// <summary>
	/// Shows the details now.
	/// Used when we want to show what's on top of the sphere
	/// </summary>
	public void ShowDetailsNow()
	{
		_showDetails = true;
		ShowHideDetails(ShowDetails);
	}
	
	/// <summary>
	/// Hides the card.
	/// </summary>
	public void HideCard()
	{
		// Cancels the pending click reset, so a hidden card keeps its click count until the next
		// set schedules a new reset.
		if(IsInvoking("SetCardToZero"))
		{
			CancelInvoke("SetCardToZero");
		}
		iTween.MoveTo(gameObject,InitialPosition,_animationTime);
		// The object is deactivated only once the move back to InitialPosition has had
		// _animationTime to finish.
		Invoke("DisableCard",_animationTime);
	}
	
	/// <summary>
	/// Disables the card.
	/// </summary>
	void DisableCard()
	{
		// Leftover iTween components are removed so they do not resume when the object is
		// activated again.
		transform.DestroyComponents<iTween>();
		gameObject.SetActive(false);
	}
	

	#region card click

	public virtual void CardClicked() {}

	#endregion

	#region CameraMove

	/// <summary>
	/// Move Camera to Selected Unit
	/// </summary>
	public virtual void MoveCameraToSelectedUnit(Unit selectedUnit)
	{
		Transform cameraAnchorTransform = selectedUnit.transform.FindByName("CameraAnchor",true, false);
		// Units without a CameraAnchor child leave the camera target unchanged.
		if(cameraAnchorTransform != null)
			maxCamera.Instance .SetNewTarget(cameraAnchorTransform);
	}
	
	#endregion

}
