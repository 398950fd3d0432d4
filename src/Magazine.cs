/*
 * Holds one magazine issue whose text comes from the localisation table. The upper-cased id
 * prefixes every key, and the constructor loads the articles listed under the id's _ARTICLES
 * entry. The text properties are looked up again on every read.
 */
using UnityEngine;
using System.Collections.Generic;

public class Magazine 
{
	private string _id;
	private List<Article> _articles = new List<Article>();

	private string _gDocsSheet;
	
	public Magazine(string id, string gDocsSheet)
	{
		_id = id.ToUpper();
		_gDocsSheet = string.IsNullOrEmpty(gDocsSheet) ? "Magazine" : gDocsSheet;
		AddRelatedArticles();
	}
	
	public string Headline
	{
		get
		{
			return Language.Get(_id + "_HEADLINE", _gDocsSheet);
		}
	}
	
	public string Preface
	{
		get
		{
			return Language.Get(_id + "_PREFACE", _gDocsSheet);
		}
	}
	
	public int ArticleCount
	{
		get
		{
			return _articles.Count;
		}
	}
	
	public int ExperienceLevel
	{
		get 
		{
			// The value is parsed on each access; text that is not an integer makes int.Parse
			// throw.
			return int.Parse(Language.Get(_id + "_EXPERIENCELEVEL", _gDocsSheet));
		}
	}
	
	public void AddArticle(string id, string gDocsSheet)
	{
		if(!string.IsNullOrEmpty(id))
		{
			Article article = new Article(id, gDocsSheet);
			_articles.Add(article);
		}
		else
		{
			Debug.LogWarning("There is no article to add!");
		}
	}
	
	public Article GetArticle(int articleNumber)
	{
		// Out-of-range numbers return null instead of throwing.
		if(articleNumber >= _articles.Count || articleNumber < 0)
		{
			return null;
		}
		
		return _articles[articleNumber];
	}
	
	public Article GetArticleById(string id)
	{
		return _articles.Find(obj => obj.Id == id);
	}
	
	
	private void AddRelatedArticles()
	{
		string articleIds = Language.Get(_id + "_ARTICLES", _gDocsSheet);
		
		// The entry is a comma-separated list; for example, "a1, A2" yields articles A1 and A2.
		// Items that are empty after trimming are skipped, with a warning from AddArticle.
		string[] ids = articleIds.Split(',');
		
		foreach(string id in ids)
		{
			AddArticle(id.Trim().ToUpper(), _gDocsSheet);
		}
	}
}
