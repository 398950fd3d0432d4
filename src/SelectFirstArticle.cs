/*
 * Each time this object is enabled, shows the first article of the first magazine the player's
 * experience level unlocks, unless the child ArticleDisplay already holds an article.
 */
using UnityEngine;

public class SelectFirstArticle : MonoBehaviour
{
    ArticleDisplay _display;
    MagazineManager.MagazineType _type;

    string _atlasName = "ArticleAtlas";

	// Use this for initialization
	void Awake ()
    {
        _display = transform.GetComponentInChildren<ArticleDisplay>();
	}

    void OnEnable()
    {
        Magazine currentMagazine = GetFirstMagazine();
        SelectArticle(currentMagazine);
    }

    void SelectArticle(Magazine magazine, int index = 0)
    {
        // Nothing happens when an article is already displayed or no magazine qualifies, so
        // re-enabling keeps the current article.
        if (_display.CurrentArticle == null && magazine != null)
        {
            Article nextArticle = magazine.GetArticle(index);

            if (nextArticle != null)
            {
                _display.SetAtlas(_atlasName);
                _display.SetupArticle(nextArticle, _type);
            }
        }
    }

    Magazine GetFirstMagazine()
    {
        // Returns the first match in AllMagazines order, which is not necessarily the one with the
        // highest unlocked level.
        foreach (Magazine availableMagazine in AssetController.Instance.AllMagazines)
        {
            if (AssetController.Instance.CurrentPlayerData.ExperienceLevel >= availableMagazine.ExperienceLevel)
            {
                return availableMagazine;
            }
        }

        return null;
    }
}
