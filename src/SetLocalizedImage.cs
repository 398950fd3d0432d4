/*
 * Adds an NGUI sprite for the current language and parents it to this object. The sprite name is
 * prefix, language code and suffix; for English the code is defaultLanguage as written, for
 * example "title_EN" with the prefix "title_", and for any other language it is that language's
 * code in lower case.
 */
using System;
using UnityEngine;

public class SetLocalizedImage : MonoBehaviour
{
    public UISprite sprite;
    public UIAtlas atlas;
    public string prefix;
    public int depth = 10;
    public LanguageCode defaultLanguage = LanguageCode.EN;
    public string suffix = string.Empty;

	void Start () {
        if (Language.CurrentLanguage() == LanguageCode.EN) {
            sprite = NGUITools.AddSprite(gameObject, atlas, prefix + this.defaultLanguage + this.suffix);
        }
        else {
            sprite = NGUITools.AddSprite(gameObject, atlas, prefix + Language.CurrentLanguage().ToString().ToLower() + this.suffix);            
        }
        
        sprite.transform.localScale = Vector3.one;
        // The scale is set before reparenting and the depth after it.
        sprite.transform.parent = transform;
        sprite.depth = depth;
	}
}
