/*
 * Reads a page's picture name and text from the localisation sheet once, at construction, using
 * the upper-cased id as the key prefix.
 */
using System;

public class Page
{
	private string _id;
	private string _gDocsSheet;
	private string _text;
	private string _picture;

    /// <summary>
    /// For id "intro" and an empty sheet, the keys "INTRO_PICTURE" and "INTRO_TEXT" are read from
    /// "Magazine"; id must not be null, since ToUpper is called on it.
    /// </summary>
    public Page(string id, string gDocsSheet)
    {
	    _id = id.ToUpper();
	   	_gDocsSheet = String.IsNullOrEmpty(gDocsSheet) ? "Magazine" : gDocsSheet;
	   	_picture = Language.Get(_id + "_PICTURE", _gDocsSheet);		
		_text = Language.Get(_id + "_TEXT", _gDocsSheet);
    }
	
	public string GetPictureName() {
		return _picture;
	}
	
	public string GetPageContent() {
		return _text;
	}
}
