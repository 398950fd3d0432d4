using UnityEngine;

/**
 * Class used to display articles.
 * Takes in an article to show, adds pictures and text under it and uses UIPanel to drag the text if needed.
 * IMPORTANT! Anchor must be set to topleft. Else this class won't work in any way. This is UIPanel-limitation.
 */
public class ArticleDisplay : MonoBehaviour {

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

    private Vector3 _position; //!< Indicates the position of the article at the beginning
    private Vector4 _clipRange; //!< Indicates the clipping range at the beginning
    private UIPanel _panel; //!< UIPanel component

    /*
     * Getter for the article that is currently shown.
     */
    public Article CurrentArticle
    {
        get {return _article;}
    }

    /**
     * Initialization
    */
    private void Awake()
    {

        //set style and textures
        _scrollView = transform.FindByName("ScrollView");
        if (_scrollView == null)
        {
            Debug.LogError("Couldn't find GameObject called ScrollView from ArticleView-prefab.All article data should be created under that GameObject so make sure it exists.");
            return;
        }

        _panel = _scrollView.GetComponent<UIPanel>();
        if (_panel == null)
        {
            Debug.LogError("Couldn't get UIPanel component from " + _scrollView.name + "!");
        }

        // The starting scroll position and clip range are stored so ResetPanel can undo any
        // dragging when another article is shown.
        _position = _scrollView.transform.localPosition;
        _clipRange = _panel.clipRange;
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

    private void ResetPanel()
    {
        _scrollView.transform.localPosition = _position;
        _panel.clipRange = _clipRange;
    }

    /**
    * Functionality for setting upt the articles to be displayed.
    * @param article - The article that is to be shown.
    * @param type - Type of the magazine.
    * */
    public void SetupArticle(Article article, MagazineManager.MagazineType type)
    {
        // The panel is reset before layout, so every new article starts at its top.
        ResetPanel();

        _article = article;
        _currentPage = 1;
        SetupPage();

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

        //set label
        _label.text = page.GetPageContent();
        // The label is measured only after its text is set, because its size depends on the text.
        Vector2 labelLocalSize = GUIHelper.Instance.CalculateLabelSize(_label);
        
        // The text is already updated even when PageTop is missing. Only the layout is skipped.
        if (pageTop == null)
        {
            Debug.LogError("This GameObject has to have a child called 'PageTop'. Please add it!");
            return;
        }

        if (_picture != null)
        {
            // AddSprite places the sprite as a child of the picture holder, so clearing the
            // children removes the previous page's picture.
            for (int i = 0; i < _pictureT.childCount; i++)
            {
                Destroy(_pictureT.GetChild(i).gameObject);
            }
            _picture = null;
        }

        //set image if it isn't none
        if (!string.IsNullOrEmpty(page.GetPictureName()) && page.GetPictureName().ToLower() != "none")
        {
            _picture = NGUITools.AddSprite(_pictureT.gameObject, _atlas, page.GetPictureName());           
            Vector2 localSize = GUIHelper.Instance.CalculateSpriteSize(_picture);
            _picture.transform.localScale = new Vector3(localSize.x, localSize.y, 1);

            _pictureT.localPosition = pageTop.localPosition;
         
            //add collider to picture
            BoxCollider col = _pictureT.GetComponent<BoxCollider>();
            if (col == null)
            {
                col = _pictureT.gameObject.AddComponent<BoxCollider>();
            }
            col.size = new Vector3(localSize.x, localSize.y, 1);

            //get size of the sprite
            Vector2 calculatedSpriteSize = GUIHelper.Instance.CalculateSpriteSize(_picture);
            Vector3 pos = pageTop.localPosition;

            //position picture directly under the page top
            pos.y -= calculatedSpriteSize.y + spaceBetweenPictureAndLabel;

            //check what kind of pivot the label is set to and fix the position of the picture accordingly so that is is centered to the middle of the label
            if (_label.pivot == UIWidget.Pivot.Left || _label.pivot == UIWidget.Pivot.TopLeft || _label.pivot == UIWidget.Pivot.BottomLeft)
            {
                // A left pivot is moved left by half the label width, and a right pivot right by
                // half. For example, a width of 400 shifts x by 200.
                pos.x -= labelLocalSize.x / 2;
            }
            else if (_label.pivot == UIWidget.Pivot.BottomRight || _label.pivot == UIWidget.Pivot.Right || _label.pivot == UIWidget.Pivot.TopRight)
            {
                pos.x += labelLocalSize.x / 2;
            }

            _textT.localPosition = pos;

        }
        else //position text
        {
            Vector3 textPosition = pageTop.localPosition;           

            //for left and right pivots, set the horizontal position to half of the label width
            if (_label.pivot == UIWidget.Pivot.Left || _label.pivot == UIWidget.Pivot.TopLeft || _label.pivot == UIWidget.Pivot.BottomLeft)
            {
                // Without a picture, left and right pivots both get the same x, half the label
                // width, and PageTop's x is replaced.
                textPosition.x = labelLocalSize.x / 2.0f;
            }
            else if (_label.pivot == UIWidget.Pivot.BottomRight || _label.pivot == UIWidget.Pivot.Right || _label.pivot == UIWidget.Pivot.TopRight)
            {
                textPosition.x = labelLocalSize.x / 2.0f;
            }

            _textT.localPosition = textPosition;
        }        

        //add box collider to label so that we can drag the text
        BoxCollider textCollider = _textT.gameObject.GetComponent<BoxCollider>();
        if (textCollider == null)
        {
            textCollider = _textT.gameObject.AddComponent<BoxCollider>();
        }
        //position it to the middle of the text, if anchor is top left
        textCollider.size = new Vector3(labelLocalSize.x, labelLocalSize.y, 1);
        Vector3 pos2 = textCollider.center;
        // The collider's centre is placed half the text height below the label origin. For
        // example, text 300 high gives a centre y of -150, which covers top-anchored text.
        pos2.y = -(labelLocalSize.y / 2.0f);

        //for left and right pivots, set the horizontal center to half of the label width
        if (_label.pivot == UIWidget.Pivot.Left || _label.pivot == UIWidget.Pivot.TopLeft || _label.pivot == UIWidget.Pivot.BottomLeft)
        {
            pos2.x = labelLocalSize.x / 2.0f;
        }
        else if (_label.pivot == UIWidget.Pivot.BottomRight || _label.pivot == UIWidget.Pivot.Right || _label.pivot == UIWidget.Pivot.TopRight)
        {
            pos2.x = labelLocalSize.x / 2.0f;
        }

        textCollider.center = pos2;
    }
}
