using UnityEngine;

/**
 * The class that displays articles and pictures. Uses ScrollView located under this prefab to position the articles.
 * The pictures and texts are under ScrollView-pointers. Picture is under 'Picture-pointer' and text is under 'Text-pointer'.
 */
public class ArticleView : MonoBehaviour
{    
	public int spaceBetweenPictureAndLabel = 20; //!< Distance between picture and the rest of the text

	private UILabel _label; //!< Referemce to the label that shows the text.
	private UISprite _picture; //!< Reference to the picture.
	private Transform _scrollView; //!< Reference to the scroll view.
	private Article _article; //!< Reference to the article shown..
	private int _currentPage; //!< Indicates the current visible page of the article.
	private UIAtlas _atlas; //!< The currently visible atlas for pictures.
	private Transform _pictureT; //!< The picture transform
	private Transform _textT; //!< The text transform
	private UILabel _headline; //!< The header label

    /**
     * Initialization
    */
    private void Awake()
    {

        //set style and textures
        _scrollView = transform.FindByName("ScrollView");
        if (_scrollView == null)
        {
            Debug.LogError("Couldn't find GameObject called ScrollView from ArticleView-prefab. All article data should be created under that GameObject so make sure it exists.");
            return;
        }

        _pictureT = _scrollView.Find("Picture");   
        _textT = _scrollView.Find("Text");     

        if (_pictureT == null)
        {
            GameObject pictureObject = new GameObject("Picture");
            _pictureT = pictureObject.transform;
            _pictureT.parent = _scrollView;
            _pictureT.localScale = Vector3.zero;
        }
        if (_textT == null)
        {
            GameObject textObject = new GameObject("Text");
            _textT = textObject.transform;
            _textT.parent = _scrollView;
            _textT.localScale = Vector3.zero;
        }
        
        _label = _textT.GetComponentInChildren<UILabel>();
        if (_label == null)
        {
            _label = _textT.gameObject.AddComponent<UILabel>();
        }
   

        //add listener to close button
        Transform closeButtonTransform = transform.FindByName("CloseButton");
        // The close button is optional. Without it, no close listener is added.
        GameObject closeButton = closeButtonTransform != null ? closeButtonTransform.gameObject : null;
        if (closeButton != null)
        {
            UIEventListener.Get(closeButton).onClick += CloseMenu;
        }

        _headline = transform.FindComponent<UILabel>("HeadlineLabel", false);
        if (_headline == null)
        {
            Debug.LogError("Couldn't find label for headline from ArticleView-prefab. Make sure that ArticleView contains UILabel called 'HeadlineLabel'.");
        }
    }

    /**
     * Set the current atlas by giving an atlas name. GUIHelper has all of the atlases used.
     * @param atlasName - The name of the desired atlas.
     * */
    public void SetAtlas(string atlasName)
    {
        _atlas = GUIHelper.Instance.GetAtlasByName(atlasName);

        if (_atlas == null)
        {
            Debug.LogError("There is no atlas called ArticleAtlas in GUIHelpers atlases array. Add it to there.");
        }
    }

    /**
     * Functionality for setting upt the articles to be displayed.
     * @param article - The article that is to be shown.
     * @param type - Type of the magazine.
     * */
    public void SetupArticle(Article article, MagazineManager.MagazineType type)
    {

        _article = article;
        _currentPage = 1;
        SetupPage();

        // Only tutorial articles get the back button and the added OnEnableDisableSetPause
        // component. For other types, the button keeps its prefab state.
        if (type == MagazineManager.MagazineType.Tutorial)
        {
            //set help button visible and add listener to open the comic easy help guide
            Transform HelpBackToEasyHelpPageButton = transform.FindByName("BackToButton");
            if (HelpBackToEasyHelpPageButton != null)
            {
                NGUITools.SetActive(HelpBackToEasyHelpPageButton.gameObject, (type == MagazineManager.MagazineType.Tutorial));
            }
            GameObject helpBackToEasyHelpPageAction = HelpBackToEasyHelpPageButton != null ? HelpBackToEasyHelpPageButton.gameObject : null;
            if (helpBackToEasyHelpPageAction != null)
            {                
                UIEventListener.Get(helpBackToEasyHelpPageAction).onClick += OpenHelpIndex;
            }

            this.gameObject.AddComponent<OnEnableDisableSetPause>();

        }


        if (_headline != null)
        {
            _headline.text = article.Name;
        }

    }

    public bool NextPage()
    {
        return true;
    }

    public bool PreviousPage()
    {
        return true;
    }

    /**
     * This function takes care of adding the actual articles and picture under the scrollableview GameObject for this object to show.
     * Depending on if the page contains a picture or not, it will be shown under the PageTop-pointer with the right offset and centered aligned.
     */
    private void SetupPage()
    {        
        Page page = _article.GetPage(_currentPage);
        if (page == null)
        {
            return;
        }
        Transform pageTop = _scrollView.FindByName("PageTop");        

        if (pageTop == null)
        {
            Debug.LogError("This GameObject has to have a child called 'PageTop'. Please add it!");
            return;
        }

        if (_picture != null)
        {
            // This removes the UISprite component, not the GameObject that AddSprite created.
            Destroy(_picture);
            _picture = null;
        }

        //set image if it isn't none
        if (!string.IsNullOrEmpty(page.GetPictureName()) && page.GetPictureName().ToLower() != "none")
        {
            _picture = NGUITools.AddSprite(_pictureT.gameObject, _atlas, page.GetPictureName());            
            Vector2 localSize = GUIHelper.Instance.CalculateSpriteSize(_picture);
             _picture.transform.localScale = new Vector3(localSize.x, localSize.y, 1);
            // A top pivot makes the picture hang downward from PageTop.
            _picture.pivot = UIWidget.Pivot.Top;            
            _pictureT.localPosition = pageTop.localPosition;
           
            //add collider to picture
            BoxCollider col = _pictureT.GetComponent<BoxCollider>();
            if (col == null)
            {
                col = _pictureT.gameObject.AddComponent<BoxCollider>();
            }            
            col.size = new Vector3(localSize.x, localSize.y, 1);
        }

        //set label
        _label.text = page.GetPageContent();
        // The label is measured after its text is set. The picture is placed first, so its size is
        // known for the offset below.
        Vector2 labelLocalSize = GUIHelper.Instance.CalculateLabelSize(_label);

        if (_picture != null)
        {
            Vector2 spriteLocalSize = GUIHelper.Instance.CalculateSpriteSize(_picture);
            Vector3 pos = pageTop.localPosition;
            // For example, PageTop at y 0, a picture 200 high and a gap of 20 put the text at y
            // -220.
            pos.y = pos.y - spriteLocalSize.y - spaceBetweenPictureAndLabel;

            //check what kind of pivot it is
            if (_label.pivot == UIWidget.Pivot.Left || _label.pivot == UIWidget.Pivot.TopLeft || _label.pivot == UIWidget.Pivot.BottomLeft)
            {
                pos.x -= labelLocalSize.x / 2;
            }
            else if (_label.pivot == UIWidget.Pivot.BottomRight || _label.pivot == UIWidget.Pivot.Right || _label.pivot == UIWidget.Pivot.TopRight)
            {
                pos.x += labelLocalSize.x / 2;
            }

            _textT.localPosition = pos;

        }
        else
        {
            Vector3 textPosition = pageTop.localPosition;

            //check what kind of pivot it is
            if (_label.pivot == UIWidget.Pivot.Left || _label.pivot == UIWidget.Pivot.TopLeft || _label.pivot == UIWidget.Pivot.BottomLeft)
            {
                // With or without a picture, left pivots move left and right pivots move right by
                // half the label width.
                textPosition.x -= labelLocalSize.x / 2;
            }
            else if (_label.pivot == UIWidget.Pivot.BottomRight || _label.pivot == UIWidget.Pivot.Right || _label.pivot == UIWidget.Pivot.TopRight)
            {
                textPosition.x += labelLocalSize.x / 2;
            }

            _textT.localPosition = textPosition;

        }

  

        //add box collider to label
        BoxCollider textCollider = _textT.gameObject.GetComponent<BoxCollider>();
        if (textCollider == null)
        {
            textCollider = _textT.gameObject.AddComponent<BoxCollider>();
        }
        //position it to the middle of the text, if anchor is top left
        textCollider.size = new Vector3(labelLocalSize.x, labelLocalSize.y, 1);
        Vector3 pos2 = textCollider.center;
        pos2.y = -(labelLocalSize.y / 2.0f);

        //check what kind of pivot it is
        if (_label.pivot == UIWidget.Pivot.Left || _label.pivot == UIWidget.Pivot.TopLeft || _label.pivot == UIWidget.Pivot.BottomLeft)
        {
            // This offset is added to the collider's current centre. For example, a width of 400
            // with a left pivot adds 200.
            pos2.x += labelLocalSize.x / 2;
        }
        else if (_label.pivot == UIWidget.Pivot.BottomRight || _label.pivot == UIWidget.Pivot.Right || _label.pivot == UIWidget.Pivot.TopRight)
        {
            pos2.x -= labelLocalSize.x / 2;
        }

        textCollider.center = pos2;
    }

    /**
     * Event listener to open the Easyhelp page
     * @param go - Reference to the gameobject to which this event will happen
     */
    public void OpenHelpIndex(  GameObject go)
    {                  
        if (go != null)
        {
            // The article window is destroyed before the help window opens. The clicked object is
            // passed on.
            Destroy(this.gameObject);

            PauseMenu.Instance.OpenHelpWindow(go);
        }
    }

    /* 
     * Functionality to close the window
     */
    private void CloseMenu(GameObject go)
    {                
        Destroy(this.gameObject);
    }
}
