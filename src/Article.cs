/**
 * One Data container + logic for an article
 */
using System.Collections.Generic;

public class Article
{
    private string _id; //!< The id of the article
    private string _gDocsSheet; //!< Reference to the google docs sheet, where the data is fetched from
    private int _pageCount; //!< Indicates how many pages the article has
    private string _name; //!< The name of this article

    private List<Page> _pages = new List<Page>(); //!< A list of the articles pages

    /**
     * Constructor, takes the id and the google docs sheet.
     * @param id - The id of the article
     * @param gDocsSheet - The reference to the google docs sheet
     */
    public Article(string id, string gDocsSheet)
    {
        // All lookup keys are built from the upper-cased id. For example, "ab" looks up
        // "AB_PAGECOUNT" and "AB_NAME".
        _id = id.ToUpper();
        // Only the Page objects receive this defaulted sheet. The count and name lookups below
        // pass the gDocsSheet argument as given.
        _gDocsSheet = string.IsNullOrEmpty(gDocsSheet) ? "Magazine" : gDocsSheet;
        // parse page count and try to catch anything that isn't convertable to number.
        string count = Language.Get(_id + "_PAGECOUNT", gDocsSheet);
        // A count that is not a number gives zero pages, so the article has no Page objects.
        if(!int.TryParse(count, out _pageCount))
        {
            UnityEngine.Debug.Log("pageCount couldnt be parsed to an integer, value was : " + count + " pageCount set to 0. ");
            _pageCount = 0;
        }
        _name = Language.Get(_id + "_NAME", gDocsSheet);
       
        AddPages();
    }

    /*
     * Defines the getters and setters for the variables.
     */
    public string Id
    {
        get { return _id; }
    }
    public int PageCount
    {
        get { return _pageCount; }
    }
    public string Name
    {
        get { return _name; }
    }
    /**
     * Makes a new Page-object for every page of the article and appends it to the pages list.
     */
    private void AddPages()
    {        
        for (int i = 0; i < _pageCount; i++)
        {
            // D2 pads the page number to two digits. For example, page 1 of "AB" gives "AB_PAGE01"
            // and page 12 gives "AB_PAGE12".
            string pageId = _id + "_PAGE" + (i + 1).ToString("D2");
            Page page = new Page(pageId, _gDocsSheet);

            _pages.Add(page);
        }        
    }
    /*
     * Function for retrieving a specific page.
     * @param pageNumber - Page number, from 1 to PageCount.
     * @returns The page requested.
     */
    public Page GetPage(int pageNumber)
    {
        // Only the upper bound is checked. Callers must pass 1 or more.
        if(_pages.Count < pageNumber)
        {
            return null;
        }
        return _pages[pageNumber-1];
    }
    /*
     * @returns List containing all the pages of the article.
     */
    public List<Page> GetAllPages()
    {
        // This returns the internal list itself, so changes to it change the article.
        return _pages;
    }
}
