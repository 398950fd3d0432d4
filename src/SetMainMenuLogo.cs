/*
 * Adds a logo sprite from logoAtlas at startup, picking the sprite named after the current
 * language.
 */
using UnityEngine;

public class SetMainMenuLogo : MonoBehaviour {
	
	public UISprite mainLogoSprite;
	public UIAtlas logoAtlas;
	public int depth = 10;
	
	private LanguageCode _currentLanguage;
	
	void OnEnable() {
		_currentLanguage = Language.CurrentLanguage();
	}
	
	void Start () {
		// OnEnable runs before Start, so the language has already been read; NULL falls back to
		// EN, which gives the sprite name mainlogo_EN.
		if (_currentLanguage == LanguageCode.NULL) {
			_currentLanguage = LanguageCode.EN;
		}
		
		mainLogoSprite = NGUITools.AddSprite(gameObject, logoAtlas, "mainlogo_" + _currentLanguage);
		mainLogoSprite.transform.localScale = Vector3.one;
		mainLogoSprite.transform.parent = transform;
		mainLogoSprite.depth = depth;
	}
}
