/*
 * Keeps a stack of clickable announcement rows at the bottom-left of the UI camera, each cloned
 * from one prefab and styled by a CreateAnnouncement overload or by CreateObjective. Every creator
 * fills the row's labels and icons, nudges the text line up when it grows taller, and hands the
 * row to AddAnnouncement. AddAnnouncement inserts the row into _items by priority and tweens every
 * row to its slot. _items and the precomputed _itemPositions slots are the shared state, and
 * removal, reordering and eviction all return through UpdateAnnouncementPositions. Clicks reach
 * whichever handler a creator stored in DelegateMethod, and some rows also expire through Ticker
 * ticks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Announcements : MonoBehaviour
{
    /// <summary>
    /// Atlas name handed to the spawned ArticleView in OpenArticle.
    /// </summary>
    private const string atlasName = "HelpTopicAtlas";
    /// <summary>
    /// Resources path of the article view prefab that OpenArticle instantiates.
    /// </summary>
    private const string helpTopicPath = "GUI/ArticleView_wide";
    private const string _announcementPrefabPath = "GUI/Announcement";
    
    /// <summary>
    /// Assigned only by the Instance getter; Awake does not set it.
    /// </summary>
    private static Announcements _instance;
    
    private GameObject _announcementPrefab;
    private List<AnnouncementItem> _items;
    /// <summary>
    /// Read once in Awake to size _itemPositions, so it must be at least 1 because
    /// UpdateAnnouncementPositions indexes the last slot. A row is evicted when the count reaches
    /// this value, so at most one fewer stays on screen.
    /// </summary>
    public int maxAnnouncements = 15;
    /// <summary>
    /// Slots are built from this in Awake, so a later change only moves the eviction target used in
    /// UpdateAnnouncementPositions.
    /// </summary>
    public float lineHeight = 52f;
    /// <summary>
    /// Starting TimeToDelete for the rows that count down on Ticker ticks: the info and promotion
    /// overloads.
    /// </summary>
    public int expiryTicks = 1;
    /// <summary>
    /// Slot i sits at y = i * lineHeight above the anchor, so slot 0 is the bottom row.
    /// </summary>
    private Vector3[] _itemPositions;
    /// <summary>
    /// One row below slot 0; new rows appear here and slide up into place.
    /// </summary>
    private Vector3 _spawnPos;
    
    public static Announcements Instance
    {
        get
        {
            // The reset below runs only on this first lookup, so an instance already in the scene
            // is not reparented until something asks for Instance.
            if(_instance==null)
            {
                _instance = UnityEngine.Object.FindObjectOfType(typeof(Announcements)) as Announcements;
                
                
                if(_instance==null)
                {
                    // AddComponent runs Awake at once on this active object, so the slots and
                    // prefab are ready before SetAnnouncements.
                    var obj = new GameObject(typeof(Announcements).Name);
                    _instance = obj.AddComponent<Announcements>();
                }
                // Creates _items and attaches this object to the UI camera; every creator inserts
                // into _items, so rows must be created after this or after ResetAnnouncements.
                _instance.SetAnnouncements();
            }
            
            return _instance;
        }
    }

    private void Awake()
    {
        InitAnnouncementPositions();
        LoadResources();
    }

    private void InitAnnouncementPositions()
    {
        _spawnPos = new Vector3(0f,-lineHeight, 0f);
        _itemPositions = new Vector3[maxAnnouncements];
        for(int i=0; i < _itemPositions.Length; i++)
        {
            _itemPositions[i] = new Vector3(0f, i * lineHeight, 0f);  
        }
    }
    
    private void LoadResources()
    {
        // Null when nothing is found at the path; the info overload and CreateObjective return
        // early in that case.
        _announcementPrefab = Resources.Load(_announcementPrefabPath) as GameObject;
        if(_announcementPrefab == null)
        {
            Debug.LogError("Announcements prefab missing from resources! ");   
        }
    }
    
    /// <summary>
    /// Pads the enum's integer value to at least three digits: value 7 gives ARTICLE007, 42 gives
    /// ARTICLE042, and 1234 gives ARTICLE1234.
    /// </summary>
    public static string GetArticleByEnum (HelpTopic help)
    {
        int helpIndex = (int)help;
        string articleName = "ARTICLE" + helpIndex.ToString("D3");
        return articleName;
    }

    private void SetAnnouncements()
    {
        ResetAnnouncements();
    }
    
    public void ResetAnnouncements()
    {
        // Must come first: on the first call it creates _items, and afterwards it removes every
        // existing row.
        ClearAllAnnouncements();

        Camera camera = UICamera.mainCamera;

        // Parenting to the UI camera and copying its layer makes the rows render with the rest of
        // the NGUI interface.
        gameObject.transform.parent = camera.transform;
        gameObject.layer = camera.gameObject.layer;
        gameObject.transform.localScale = Vector3.one;

        UIAnchor anchor = gameObject.GetComponent<UIAnchor>();
        // Side and offsets are applied only when the anchor is added here; an existing anchor
        // keeps its settings and only receives the camera.
        if (anchor == null)
        {
            anchor = gameObject.AddComponent<UIAnchor>();
            anchor.halfPixelOffset = true;
            anchor.depthOffset = -0.01f;
            anchor.side = UIAnchor.Side.BottomLeft;
        }
       
        anchor.uiCamera = camera;
    }
    
    private GameObject CreateAnnouncementGO(GameObject prefab)
    {
        GameObject obj = (GameObject) UnityEngine.Object.Instantiate(prefab);
        obj.layer = gameObject.layer;
        obj.transform.parent = transform;
        // Every row spawns one row below the stack, so the layout tween slides it up into its
        // slot.
        obj.transform.localPosition = _spawnPos;
        obj.transform.localScale = Vector3.one;
        return obj;
    }
    
    /// <summary>
    /// Info row: counts down from expiryTicks and is removed either on click or when its
    /// TimeDepleted event fires.
    /// </summary>
    public void CreateAnnouncement(string headline, string line, AnnouncementItem.Priority priority)
    {
        if(_announcementPrefab == null) return;
        
        GameObject obj = CreateAnnouncementGO(_announcementPrefab);
        
        AnnouncementItem item = obj.AddComponent<AnnouncementItem>();
        
        // The item counts down on each Ticker tick; its TimeDepleted event is wired to
        // RemoveAnnouncement further down.
        Ticker.Instance.tick += item.ReduceDeleteTime;
        item.TimeToDelete = expiryTicks;
        item.DelegateMethod = InfoClicked;
        item.ItemPriority = priority;
        
        UIImageButton button = obj.GetComponent<UIImageButton>();
        button.normalSprite = "event_announcement";
        button.hoverSprite = "event_announcement_hover";
        button.pressedSprite = "event_announcement_pressed";
        
        UILabel labelHeader = obj.transform.FindComponent<UILabel>("Header");
        UILabel labelLine = obj.transform.FindComponent<UILabel>("Line");
        UILabel labelDate = obj.transform.FindComponent<UILabel>("Date");
        UISprite background = obj.transform.FindComponent<UISprite>("Background");
        UISprite eventIcon = obj.transform.FindComponent<UISprite>("EventIcon");
        Transform extra = obj.transform.FindByName("Extra",true);
        if(extra == null)
        {
            Debug.LogError(gameObject.name + " doesn't have child named Extra, make sure you're using the right Prefab.");   
        }
        // Measured with the prefab's own text, before any text is set, to serve as the baseline
        // for GetHigherLinePosition.
        Vector2 originalLabelSize = GUIHelper.Instance.CalculateLabelSize(labelLine);
        background.spriteName = button.normalSprite;
        eventIcon.spriteName = "eventicon_exclamationmark_green";
        string time = AssetController.Instance.Time.ToString();
        
        NGUITools.SetActive(extra.gameObject,false);
        
        // The header is the enum name in upper case followed by the headline, so Priority.High
        // with "Fire" reads "HIGH: Fire".
        labelHeader.text = priority.ToString().ToUpper() + ": " + headline;
        labelLine.text = line;
        labelDate.text = time;
        
        //Refresh the layout and adjust the positioning
        Vector2 newLabelSize = GUIHelper.Instance.CalculateLabelSize(labelLine);
        labelLine.transform.localPosition = GetHigherLinePosition(newLabelSize, originalLabelSize, labelLine.transform.localPosition);
        
        // Hooked before AddAnnouncement, so expiry takes the row out of _items and relays out the
        // rest.
        item.TimeDepleted += RemoveAnnouncement;

        AddAnnouncement(item);
    }
    
    /// <summary>
    /// Help row: no countdown; HelpClicked opens the article and then removes the row.
    /// </summary>
    public void CreateAnnouncement(HelpTopic help)
    {
        GameObject obj = CreateAnnouncementGO(_announcementPrefab);
        string articleName = GetArticleByEnum(help); //Gets articleName normalized
        string folder = "HelpTopics";
        AnnouncementItem item = obj.AddComponent<AnnouncementItem>();
        Article article = new Article(articleName, folder);
        item.ArticleToOpen = article;
        item.DelegateMethod = HelpClicked;
        
        UIImageButton button = obj.GetComponent<UIImageButton>();
        button.normalSprite = "event_announcement";
        button.hoverSprite = "event_announcement_hover";
        button.pressedSprite = "event_announcement_pressed";
        
        UILabel labelHeader = obj.transform.FindComponent<UILabel>("Header");
        UILabel labelLine = obj.transform.FindComponent<UILabel>("Line");
        UISprite background = obj.transform.FindComponent<UISprite>("Background");
        UISprite eventIcon = obj.transform.FindComponent<UISprite>("EventIcon");
        UILabel labelDate = obj.transform.FindComponent<UILabel>("Date");
        Transform extra = obj.transform.FindByName("Extra",true);
        if(extra == null)
        {
            Debug.LogError(gameObject.name + " doesn't have child named Extra, make sure you're using the right Prefab.");   
        }
        Vector2 originalLabelSize = GUIHelper.Instance.CalculateLabelSize(labelLine);
        background.spriteName = button.normalSprite;
        eventIcon.spriteName = "eventicon";
        // Help rows show no date, so the date label is hidden and its text cleared below.
        NGUITools.SetActive(labelDate.gameObject,false);
        NGUITools.SetActive(extra.gameObject,false);
        
        labelHeader.text = Language.Get("HELPTOPIC_EVENTBOX_TITLE");
        labelLine.text = article.Name;
        labelDate.text = string.Empty;
        
        //Refresh the layout and adjust the positioning
        Vector2 newLabelSize = GUIHelper.Instance.CalculateLabelSize(labelLine);
        labelLine.transform.localPosition = GetHigherLinePosition(newLabelSize, originalLabelSize, labelLine.transform.localPosition);

        AddAnnouncement(item);
    }
    
    /// <summary>
    /// Alarm row: High priority and no countdown; AlarmClicked does not remove it, so it stays
    /// until removed or cleared.
    /// </summary>
    public void CreateAnnouncement()
    {
        GameObject obj = CreateAnnouncementGO(_announcementPrefab);
        
        AnnouncementItem item = obj.AddComponent<AnnouncementItem>();
        
        // GetPriorityIndex places a row ahead of every row with a lower Priority value, so this
        // row sits above those in the stack.
        item.ItemPriority = AnnouncementItem.Priority.High;
        item.DelegateMethod = AlarmClicked;
        
        UIImageButton button = obj.GetComponent<UIImageButton>();
        button.normalSprite = "alarm_announcement";
        button.hoverSprite = "alarm_announcement_hover";
        button.pressedSprite = "alarm_announcement_pressed";
        
        UILabel labelHeader = obj.transform.FindComponent<UILabel>("Header");
        UILabel labelLine = obj.transform.FindComponent<UILabel>("Line");
        UILabel  labelDate = obj.transform.FindComponent<UILabel>("Date");
        UISprite background = obj.transform.FindComponent<UISprite>("Background");
        UISprite eventIcon = obj.transform.FindComponent<UISprite>("EventIcon");
        Transform extra = obj.transform.FindByName("Extra",true);
        if(extra == null)
        {
            Debug.LogError(gameObject.name + " doesn't have child named Extra, make sure you're using the right Prefab.");   
        }
        Vector2 originalLabelSize = GUIHelper.Instance.CalculateLabelSize(labelLine);
        background.spriteName = button.normalSprite;
        eventIcon.spriteName = "alarm_icon";
        string time = AssetController.Instance.Time.ToString();
        
        NGUITools.SetActive(extra.gameObject,false);
        
        labelHeader.text = Language.Get("MM_EVENTBOX_ALARM_TITLE");
        labelLine.text = Language.Get("MM_EVENTBOX_ALARM_CONTENT");
        labelDate.text = time;
        
        //Refresh the layout and adjust the positioning
        Vector2 newLabelSize = GUIHelper.Instance.CalculateLabelSize(labelLine);
        labelLine.transform.localPosition = GetHigherLinePosition(newLabelSize, originalLabelSize, labelLine.transform.localPosition);
        
        AddAnnouncement(item);
    }
    
    /// <summary>
    /// Event row: keeps the dialog data so that EventClicked can open the dialog before removing
    /// the row.
    /// </summary>
    public void CreateAnnouncement(ManagementModeGUIManager.EventDialogData data)
    {
        GameObject obj = CreateAnnouncementGO(_announcementPrefab);
        
        AnnouncementItem item = obj.AddComponent<AnnouncementItem>();
        item.EventData = data;
        item.DelegateMethod = EventClicked;
        
        UIImageButton button = obj.GetComponent<UIImageButton>();
        button.normalSprite = "event_announcement";
        button.hoverSprite = "event_announcement_hover";
        button.pressedSprite = "event_announcement_pressed";
        
        UILabel labelHeader = obj.transform.FindComponent<UILabel>("Header");
        UILabel labelLine = obj.transform.FindComponent<UILabel>("Line");
        UILabel  labelDate = obj.transform.FindComponent<UILabel>("Date");
        UISprite background = obj.transform.FindComponent<UISprite>("Background");
        UISprite eventIcon = obj.transform.FindComponent<UISprite>("EventIcon");
        Transform extra = obj.transform.FindByName("Extra",true);
        if(extra == null)
        {
            Debug.LogError(gameObject.name + " doesn't have child named Extra, make sure you're using the right Prefab.");   
        }
        Vector2 originalLabelSize = GUIHelper.Instance.CalculateLabelSize(labelLine);
        background.spriteName = button.normalSprite;
        eventIcon.spriteName = "eventicon";
        string time = AssetController.Instance.Time.ToString();
        
        string header = Language.Get("MM_EVENTBOX_NEWEVENT_TITLE");
        string line = string.Empty;
        // One character gives "First Last"; a second one appends ", First Last" for that
        // character.
        if(data.character2 == null)
        {
            line = data.character1.FirstName + " " + data.character1.LastName;
        }
        else
        {
            line = data.character1.FirstName + " " + data.character1.LastName + ", " +
                   data.character2.FirstName + " " + data.character2.LastName;
        }
        
        NGUITools.SetActive(extra.gameObject,false);
        
        labelHeader.text = header;
        labelLine.text = line;
        labelDate.text = time;
        
        //Refresh the layout and adjust the positioning
        Vector2 newLabelSize = GUIHelper.Instance.CalculateLabelSize(labelLine);
        labelLine.transform.localPosition = GetHigherLinePosition(newLabelSize, originalLabelSize, labelLine.transform.localPosition);
        
        AddAnnouncement(item);
    }
    
    /// <summary>
    /// Promotion row: returns before creating anything when no Ticker exists, because this row
    /// expires through Ticker ticks.
    /// </summary>
    public void CreateAnnouncement(Character character, string headline, string halfLineContent, string spriteName)
    {
        if(Ticker.Instance == null) return;
        
        GameObject obj = CreateAnnouncementGO(_announcementPrefab);
        
        AnnouncementItem item = obj.AddComponent<AnnouncementItem>();
       
        Ticker.Instance.tick += item.ReduceDeleteTime;
        item.TimeToDelete = expiryTicks;
        
        // The fireman object is stored so that PromotionClicked can select it.
        item.StationFireman = ManagementModeManager.Instance.GetFiremanObjectByCharacter(character);
        item.DelegateMethod = PromotionClicked;
        
        UIImageButton button = obj.GetComponent<UIImageButton>();
        button.normalSprite = "event_announcement";
        button.hoverSprite = "event_announcement_hover";
        button.pressedSprite = "event_announcement_pressed";
        
        UILabel labelHeader = obj.transform.FindComponent<UILabel>("Header");
        UILabel labelLine = obj.transform.FindComponent<UILabel>("Line");
        UILabel labelDate = obj.transform.FindComponent<UILabel>("Date");
        UISprite background = obj.transform.FindComponent<UISprite>("Background");
        UISprite eventIcon = obj.transform.FindComponent<UISprite>("EventIcon");
        Transform extra = obj.transform.FindByName("Extra",true);
        if(extra == null)
        {
            Debug.LogError(gameObject.name + " doesn't have child named Extra, make sure you're using the right Prefab."); 
        }
        Vector2 originalLabelSize = GUIHelper.Instance.CalculateLabelSize(labelLine);
        background.spriteName = button.normalSprite;
        eventIcon.spriteName = spriteName;
        string time = AssetController.Instance.Time.ToString();
        
        NGUITools.SetActive(extra.gameObject,false);
        labelHeader.text = headline;
        // Line text is the first name, last name and halfLineContent, separated by single spaces.
        labelLine.text = character.FirstName + " " + character.LastName + " " + halfLineContent;
        labelDate.text = time;
        
        //Refresh the layout and adjust the positioning
        Vector2 newLabelSize = GUIHelper.Instance.CalculateLabelSize(labelLine);
        labelLine.transform.localPosition = GetHigherLinePosition(newLabelSize, originalLabelSize, labelLine.transform.localPosition);
        
        item.TimeDepleted += RemoveAnnouncement;

        AddAnnouncement(item);
    }
    
    /// <summary>
    /// Objective row: High priority and not clickable; the object is returned so the caller can
    /// later mark it with UpdateObjectiveAnnouncement.
    /// </summary>
    public GameObject CreateObjective(MissionObjectives.ObjectiveInfo objective)
    {
        if(_announcementPrefab == null) return null;
        
        GameObject obj = CreateAnnouncementGO(_announcementPrefab);
        
        AnnouncementItem item = obj.AddComponent<AnnouncementItem>();
        item.ItemPriority = AnnouncementItem.Priority.High;
       
        UIImageButton button = obj.GetComponent<UIImageButton>();
        button.normalSprite = "event_announcement";
        button.hoverSprite = "event_announcement_hover";
        button.pressedSprite = "event_announcement_pressed";
        
        UILabel labelHeader = obj.transform.FindComponent<UILabel>("Header");
        UILabel labelLine = obj.transform.FindComponent<UILabel>("Line");
        UILabel labelDate = obj.transform.FindComponent<UILabel>("Date");
        UISprite background = obj.transform.FindComponent<UISprite>("Background");
        UISprite eventIcon = obj.transform.FindComponent<UISprite>("EventIcon");
        Transform extra = obj.transform.FindByName("Extra",true);
        if(extra == null)
        {
            Debug.LogError(gameObject.name + " doesn't have child named Extra, make sure you're using the right Prefab."); 
        }

        // Disabling the collider stops clicks, and this row gets no DelegateMethod.
        BoxCollider col = obj.GetComponent<BoxCollider>();
        if(col != null)
        {
            col.enabled = false;
        }
        
        background.spriteName = button.normalSprite;
        // Any objective type without its own case falls back to the generic icon.
        switch(objective.type)
        {
            case MissionObjectives.ObjectiveType.Fire:
                eventIcon.spriteName = "objective_fire";
                break;
            case MissionObjectives.ObjectiveType.Treat:
                eventIcon.spriteName = "objective_medical";
                break;
            case MissionObjectives.ObjectiveType.Examine:
                eventIcon.spriteName = "objective_examine";
                break;
            case MissionObjectives.ObjectiveType.Extricate:
                eventIcon.spriteName = "objective_rescue";
                break;
            default:
                eventIcon.spriteName = "objective_generic";
                break;
        }
        
        NGUITools.SetActive(labelDate.gameObject,false);
        
        // Unlike the other rows, Extra is not deactivated here; only its ExtraIcon child is
        // hidden, and UpdateObjectiveAnnouncement later toggles Extra itself.
        Transform extraIcon = extra.FindByName("ExtraIcon",true);
        if(extraIcon == null)
        {
            Debug.LogError(gameObject.name + " doesn't have child named ExtraIcon, make sure you're using the right Prefab."); 
        }
        Vector2 originalLabelSize = GUIHelper.Instance.CalculateLabelSize(labelLine);
        NGUITools.SetActive(extraIcon.gameObject,false);
        
        labelHeader.text = objective.headline;
        labelLine.text = objective.description;
        
        //Refresh the layout and adjust the positioning
        Vector2 newLabelSize = GUIHelper.Instance.CalculateLabelSize(labelLine);
        labelLine.transform.localPosition = GetHigherLinePosition(newLabelSize, originalLabelSize, labelLine.transform.localPosition);
        
        AddAnnouncement(item);
        
        return obj;
    }

    private void AddAnnouncement(AnnouncementItem item)
    {
        // Inserting before the relayout lets the new row get its slot in the same pass.
        _items.Insert(GetPriorityIndex(item),item);
        UpdateAnnouncementPositions();
    }
    
    /// <summary>
    /// Scans from the end and returns the position just after the last row whose Priority is
    /// greater or equal. This keeps _items in descending Priority order, with ties in arrival
    /// order. For example, priorities [2,2,0] and a new 1: index 2 is skipped because 1 &gt; 0,
    /// index 1 matches, and the result is 2, giving [2,2,1,0]. An empty list, or no row at or above
    /// the new priority, gives 0.
    /// </summary>
    private int GetPriorityIndex(AnnouncementItem item)
    {
        for(int i = _items.Count - 1; i >= 0; i--)
        {
            if(item.ItemPriority > _items[i].ItemPriority)
            {
                continue;
            }
            
            if(item.ItemPriority <= _items[i].ItemPriority)
            {
                return i + 1;
            }
        }
        
        return 0;
    }
    
    /// <summary>
    /// Null is ignored, and an item that is not in _items is still destroyed; the relayout closes
    /// the gap left behind.
    /// </summary>
    public void RemoveAnnouncement(AnnouncementItem item)
    {
        if(item != null)
        {
            _items.Remove(item);
            _items.TrimExcess();
            Destroy(item.gameObject);
            UpdateAnnouncementPositions();
        }
    }
    
    /// <summary>
    /// Swaps the item with its neighbour one index toward the front (up, a higher slot) or toward
    /// the back. Moves past either end change nothing, but the layout still refreshes.
    /// </summary>
    public void MoveAnnouncement(AnnouncementItem item, bool up)
    {
        if(item != null)
        {
            int index = _items.IndexOf(item);
            int newOffset = up ? -1 : 1;
            
            if(index + newOffset >= 0 && index + newOffset < _items.Count)
            {
                // Rows of different priority never swap, which keeps the descending order set by
                // GetPriorityIndex.
                if(item.ItemPriority == _items[index + newOffset].ItemPriority)
                {
                    _items[index] = _items[index + newOffset];
                    _items[index + newOffset] = item;
                }
            }
        }
        UpdateAnnouncementPositions();
    }
    
    /// <summary>
    /// Maps list index i to slot Count-1-i, so the front of _items sits on top and the last row
    /// sits in slot 0. With three rows and lineHeight 52, _items[0] goes to y=104 and _items[2]
    /// goes to y=0.
    /// </summary>
    private void UpdateAnnouncementPositions()
    {
        // One row above the top slot: with 15 slots and lineHeight 52 this is y = 14*52 + 52 =
        // 780.
        Vector3 newVectorPosition = new Vector3(_itemPositions[maxAnnouncements-1].x,
            _itemPositions[maxAnnouncements-1].y + lineHeight,
            _itemPositions[maxAnnouncements-1].z);
        
        for(int i = 0; i < _items.Count; i++)
        {
            int index = (i - _items.Count + 1);
            // Once the count has reached maxAnnouncements, the loop reaches this at its last index
            // and evicts _items[0], the top row. RemoveAnnouncement relays out the remaining rows
            // itself, and the shorter list then ends the outer loop.
            if(i >= maxAnnouncements - 1)
            {
                iTween.MoveTo(_items[0].gameObject, iTween.Hash("time", 0.1f, "position", 
                    newVectorPosition, "ignoretimescale", true, "islocal", true));
                RemoveAnnouncement(_items[0]);
            }
            else
            {
                // Tweens ignore the time scale, so rows keep moving even when Time.timeScale is
                // zero.
                iTween.MoveTo(_items[i].gameObject, iTween.Hash("time", 0.7f, "position", 
                    _itemPositions[-index], "ignoretimescale", true, "islocal", true ));
            }
        }
    }
    
    public void ClearAllAnnouncements()
    {
        // Creates the list lazily; ResetAnnouncements relies on this for the first setup.
        if(_items == null)
        {
            _items = new List<AnnouncementItem>();
        }
        
        // Walks backwards because each removal shrinks _items.
        for(int i = _items.Count - 1; i >= 0; i--)
        {
            RemoveAnnouncement(_items[i]);
        }
    }
    
    public void InfoClicked(AnnouncementItem item)
    {
        if(item!=null)
            RemoveAnnouncement(item);
    }
    
    public void HelpClicked(AnnouncementItem item)
    {
        if(item!=null)
        {
            // The article is opened before removal because RemoveAnnouncement destroys the item's
            // object.
            OpenArticle(item);
            RemoveAnnouncement(item);
        }
    }
    
    public void ObjectiveClicked(AnnouncementItem item)
    {
        Debug.Log("Objective Clicked!");
    }
    
    public void AlarmClicked(AnnouncementItem item)
    {
        if(item != null)
        {
            // The alarm row stays after the click.
            ManagementModeGUIManager.Instance.ShowAlarmWindow();
        }
    }
    
    public void PromotionClicked(AnnouncementItem item)
    {
        if(item != null)
        {
            FiremanOnStation station = item.StationFireman;
            MMCommandSystem.Instance.SelectFireman(station);
            RemoveAnnouncement(item);
        }
    }
    
    public void EventClicked(AnnouncementItem item)
    {
        if(item != null)
        {
            ManagementModeGUIManager.Instance.ShowEventDialog(item.EventData);
            RemoveAnnouncement(item);
        }
    }
    
    /// <summary>
    /// Instantiates the article view under the UI camera, sets its atlas and layer, then loads the
    /// item's article as a tutorial.
    /// </summary>
    private void OpenArticle(AnnouncementItem item)
    {
        GameObject tmpObj = UnityEngine.Object.Instantiate(Resources.Load(helpTopicPath)) as GameObject;
        
        if(tmpObj==null)
            Debug.LogError("Couldn't find ArticeView prefab from GUIHelper, drag ArticleView prefab to GUIHelper! ");
        
        Camera uiCamera = UICamera.mainCamera;
        tmpObj.transform.parent = uiCamera.transform;
        tmpObj.transform.localScale=Vector3.one;

        ArticleView view = tmpObj.GetComponent<ArticleView>();
        if(view==null)
        {
            Debug.LogError("No script called 'ArticleView' was found from readArticleViewPrefab. Make sure you are using correct prefab.");
            // Destroys the clone when it has no ArticleView, so no bare object stays under the
            // camera.
            UnityEngine.Object.Destroy(tmpObj);
            return;
        }
        
        view.SetAtlas(atlasName);
        // The layer must match this object's so that the UI camera renders the view.
        GUIHelper.Instance.SetLayerForGameObjectAndAllItsChildren(tmpObj, gameObject.layer);
        view.SetupArticle(item.ArticleToOpen, MagazineManager.MagazineType.Tutorial);
    }
    
    public void OpenDispatchMode()
    {
        // Writes CurrentState only when it is not already dispatch mode.
        if (GameObject.Find ("State").GetComponent<ManagementModeState> ().CurrentState != ManagementModeState.State.DispatchMode) {
            GameObject.Find ("State").GetComponent<ManagementModeState> ().CurrentState = ManagementModeState.State.DispatchMode;	
        }
    }
    
    /// <summary>
    /// Shows the Extra child when completed is true and hides it otherwise; a null announcement or
    /// a row without Extra is left unchanged.
    /// </summary>
    public void UpdateObjectiveAnnouncement(bool completed, GameObject announcement)
    {
        if(announcement == null) return;
        
        Transform extra = announcement.transform.FindByName("Extra",true);
        if(extra == null)
        {
            Debug.LogError(announcement.name + " doesn't have child named Extra, make sure you're using the right Prefab." ); 
            return;
        }
        NGUITools.SetActive(extra.gameObject, completed);
    }
    
    /// <summary>
    /// Moves the line up by half the original height only when the new text is taller: original 20
    /// and new 40 give y + 10, while equal or shorter text keeps its position.
    /// </summary>
    private Vector3 GetHigherLinePosition(Vector2 newSize, Vector2 originalSize, Vector3 linePosition)
    {
        Vector3 newPosition = linePosition;
        if(newSize.y > originalSize.y)
        {
            newPosition.y += (originalSize.y / 2f);
        }
        return newPosition;
    }
}
