/*
 * Shows one magazine or tutorial issue at a time: its headline, its preface and a clickable list
 * of article titles, with buttons to step between issues. Awake collects the issues of the chosen
 * type whose experience level the player has reached, and wires the issue buttons. OnEnable builds
 * the article items and OnDisable destroys them; every change of issue destroys and rebuilds them
 * through SetGUI. Clicking an article opens it either in a newly instantiated view under the UI
 * camera or in an existing ArticleDisplay, depending on viewType.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagazineManager : MonoBehaviour 
{
	public enum MagazineType
	{
		Magazine,
		Tutorial,
	}
	
	public enum ViewType
	{
		View,
		Display,
	}
	
	private List<Magazine> _availableMagazines = new List<Magazine>();
	
	/// <summary>
	/// This is the zero-based index into _availableMagazines of the issue on screen, and it
	/// persists across disable and enable.
	/// </summary>
	private int _currentIssue = 0;
	private int _numberOfIssues = 0;
	
	public MagazineType type;
	
	public GameObject articleItemPrefab;
	public GameObject readArticleViewPrefab;
	public ViewType viewType;
	
	private List<GameObject> _articleItems = new List<GameObject>();
	private Transform _articleItemsParent;
	
	public int spaceBetweenArticleNames = 20;
	
	private UILabel _headline;
	private UILabel _preface;
	
	public string atlasName = "ArticleAtlas";
	
	private GameObject _nextIssue;
	private GameObject _previousIssue;
	
	private void Awake()
	{		
		_articleItemsParent = transform.FindByName("ReadArticles");
		
		if(_articleItemsParent == null)
		{
			Debug.LogError("Couldn't find transform called 'ReadArticles'. Add a GameObject with that name as a child to the GameObject this script is attached to.");
		}
		
		// The list is filtered once here, against the experience level at wake time; issues
		// unlocked later arrive through AddAvailableMagazine rather than by filtering again.
		AddCorrectMagazinesToList();
		
		Transform nextIssue = transform.FindByName("ButtonNextIssue");
		Transform previousIssue = transform.FindByName("ButtonPreviousIssue");
		
		if(nextIssue != null)
		{
			_nextIssue = nextIssue.gameObject;
			UIEventListener.Get(_nextIssue).onClick += NextIssue;
		}
		
		if(previousIssue != null)
		{
			_previousIssue = previousIssue.gameObject;
			UIEventListener.Get(_previousIssue).onClick += PreviousIssue;
		}
		
		_headline = transform.FindComponent<UILabel>("Headline");
		_preface = transform.FindComponent<UILabel>("Preface");
		
		if(_headline == null)
		{
			Debug.LogError("Couldn't find UILabel called 'Headline'.");
		}
		
		if(_preface == null)
		{
			Debug.LogError("Couldn't find UILabel called 'Preface'.");
		}
	}
	
	private void OnEnable()
	{
		SetGUI();
	}
	
	private void OnDisable()
	{
		DestroyItems();
	}
	
	private void AddCorrectMagazinesToList()
	{
		_availableMagazines.Clear();
		List<Magazine> magazines;
		
		if(type == MagazineType.Magazine)
		{
			magazines = AssetController.Instance.AllMagazines;
		}
		else
		{
			magazines = AssetController.Instance.AllTutorials;
		}
		
		foreach(Magazine magazine in magazines)
		{			
			// An issue is kept when the player's level is at least the issue's level; for example,
			// a level 3 player sees issues requiring levels 1 to 3.
			if(AssetController.Instance.CurrentPlayerData.ExperienceLevel >= magazine.ExperienceLevel)
			{
				_availableMagazines.Add(magazine);
			}
		}
	}
	
	private void DestroyItems()
	{
		// Clearing the list after queuing the destroys leaves it holding only the items the next
		// SetGUI creates.
		foreach(GameObject item in _articleItems)
		{
			Destroy(item);
		}
		
		_articleItems.Clear();
	}
	
	public void AddAvailableMagazine(Magazine newIssue)
	{
		// Contains compares references, because Magazine has no equality override, so a separately
		// constructed issue with the same id is added again.
		if(_availableMagazines.Contains(newIssue))
		{
			return;
		}
		
		_availableMagazines.Add(newIssue);
		_numberOfIssues++;
		DestroyItems();
		SetGUI();
	}
	
	private void NextIssue(GameObject go)
	{
		// Stepping stops at the ends instead of wrapping; for example, with 3 issues, index 2
		// ignores Next.
		if(_availableMagazines.Count > _currentIssue + 1)
		{
			_currentIssue++;
			DestroyItems();
			SetGUI();
		}
	}
	
	private void PreviousIssue(GameObject go)
	{
		if((_currentIssue - 1) >= 0)
		{
			_currentIssue--;
			DestroyItems();
			SetGUI();
		}
	}
	
	private void SetGUI()
	{
		// If there is no issue at the current index, nothing is drawn and the labels and tooltips
		// stay as they were.
		if(_availableMagazines.Count > _currentIssue)
		{
			Magazine currentMagazine = _availableMagazines[_currentIssue];
			
			int numberOfArticles = currentMagazine.ArticleCount;
			
			_headline.text = currentMagazine.Headline;
			_preface.text = currentMagazine.Preface;
			
			for(int i = 0; i < numberOfArticles; i++)
			{
				GameObject item = Instantiate(articleItemPrefab) as GameObject;
				item.transform.parent = _articleItemsParent;
				item.transform.localScale = Vector3.one;
				
				Vector3 pos = Vector3.zero;
				// Items stack downward from the parent's origin; for example, with a spacing of 20
				// the third article (i = 2) sits at y = -40.
				pos.y -= i * spaceBetweenArticleNames;
				
				item.transform.localPosition = pos;
				item.gameObject.layer = transform.parent.gameObject.layer;
				
				ArticleGuiItem guiItem = item.GetComponent<ArticleGuiItem>();			
				
				if(guiItem == null)
				{
					Debug.LogError("Couldn't found script 'ArticleGuiItem' from articleItemPrefab. Add this script to the prefab.");
					// An item without ArticleGuiItem is destroyed before it reaches _articleItems,
					// so its article is left out of the list.
					Destroy(item);
					continue;
				}

				_articleItems.Add(item);
				
				guiItem.SetText(currentMagazine.GetArticle(i).Name);
				guiItem.ArticleId = currentMagazine.GetArticle(i).Id;
				
				// The ArticleGuiItem keeps the article id so that ReadArticle can look the article
				// up in the current issue when it is clicked.
				UIEventListener.Get(item).onClick += ReadArticle;
				
				BoxCollider boxCollider = item.GetComponent<BoxCollider>();
				
				if(boxCollider == null)
				{
					boxCollider = item.AddComponent<BoxCollider>();
				}
				
				UILabel itemLabel = item.GetComponentInChildren<UILabel>();
				
				if(itemLabel == null)
				{
					continue;
				}
				
				Vector2 labelSize = GUIHelper.Instance.CalculateLabelSize(itemLabel);
				boxCollider.size = new Vector3(labelSize.x, labelSize.y, 1.0f);
				
				pos = Vector3.zero;
				// Centering the collider at half the label width makes it span from the item's
				// origin to the label's width.
				pos.x += labelSize.x / 2.0f;
				
				boxCollider.center = pos;
			}
			
			// _currentIssue + 2 is the one-based number of the next issue, so this condition means
			// a next issue exists; for example, on index 0 of 3 the tooltip reads "(2/3)".
			if(_currentIssue + 2 <= _availableMagazines.Count)
			{
				GUIHelper.Instance.CreateTooltip(_nextIssue, 
													Language.Get("MAGAZINE_NEXT_TOOLTIP", "Magazine")
				                                    + " (" + (_currentIssue + 2).ToString() 
				                                    + "/" 
				                                    + _availableMagazines.Count.ToString()
				                                    + ")",
												new Vector2(25f, 25f));
			}
			else
			{
				GUIHelper.Instance.DestroyTooltip(_nextIssue);
			}
			
			// The previous issue's one-based number equals the current zero-based index; for
			// example, index 2 of 3 shows "(2/3)".
			if(_currentIssue > 0)
			{
				GUIHelper.Instance.CreateTooltip(_previousIssue,
													Language.Get("MAGAZINE_PREVIOUS_TOOLTIP", "Magazine")
				                                    + " (" + _currentIssue.ToString() 
				                                    + "/" 
				                                    + _availableMagazines.Count.ToString()
				                                    + ")",
												new Vector2(25f, 25f));
			}
			else
			{
				GUIHelper.Instance.DestroyTooltip(_previousIssue);
			}
		}
	}
	
	private void ReadArticle(GameObject go)
	{
		ArticleGuiItem item = go.GetComponent<ArticleGuiItem>();
		
		if(item == null)
		{
			Debug.LogError("Component ArticleGuiItem not found from GameObject you clicked. Make sure you are using correct prefab.");
			return;
		}
		
		Article article = _availableMagazines[_currentIssue].GetArticleById(item.ArticleId);
		
		if(article == null)
		{
			Debug.LogError("No article with id " + item.ArticleId + " was found from this magazine.");
			return;
		}
		
		if(viewType == ViewType.View)
		{
		
			// The view is parented to the UI camera, its anchor is given that camera, and it is
			// moved with all its children onto the camera's layer so that the camera renders it.
			GameObject readArticleView = Instantiate(readArticleViewPrefab) as GameObject;
			Camera camera = UICamera.mainCamera;
			UIAnchor uiAnchor = readArticleView.GetComponent<UIAnchor>();
				uiAnchor.uiCamera = camera;
			readArticleView.transform.parent = camera.transform;
			readArticleView.transform.localScale = Vector3.one;
			
			GUIHelper.Instance.SetLayerForGameObjectAndAllItsChildren(readArticleView, camera.gameObject.layer);
			
			ArticleView view = readArticleView.GetComponent<ArticleView>();
			
			if(view == null)
			{
				Debug.LogError("No script called 'ArticleView' was found from readArticleViewPrefab. Make sure you are using correct prefab.");
				Destroy(readArticleView);
				return;
			}
			
			view.SetAtlas(atlasName);
			view.SetupArticle(article, type);
		}
		else // ViewType.Display
		{
			// Article display shoul be always parent's sibling, so search it from there.
			ArticleDisplay display = transform.parent.GetComponentInChildren<ArticleDisplay>();
		
			if(display == null)
			{
				Debug.LogError("Couldn't find articleView component from sibling object!");
				return;
			}
		
			display.SetAtlas(atlasName);
			display.SetupArticle(article, type);
		}
	}
}
