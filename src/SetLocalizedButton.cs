/*
 * At Start, swaps an NGUI image button's normal, hover and pressed sprites for localized ones.
 * Sprite names are built from the current language code, a prefix and a postfix. They are applied
 * only if all three exist in the atlas.
 */
using UnityEngine;

public class SetLocalizedButton : MonoBehaviour {

    public UIImageButton button;
    public UISprite sprite;
    public UIAtlas atlas;
    public string prefix;
    public int depth = 10;
    /// <summary>
    /// Code whose sprites are used when the current language is EN.
    /// </summary>
    public LanguageCode defaultLanguage = LanguageCode.EN;
    /// <summary>
    /// Postfixes add here if needed
    /// </summary>
    public string hover = "Hover";
    public string pressed = "Pressed";

    void Start () {
        // The enum's name comes first: code EN, prefix "Start" and the default postfixes give
        // "ENStart", "ENStartHover" and "ENStartPressed".
        string normalButton = Language.CurrentLanguage() + prefix;
        string hoverButton = Language.CurrentLanguage() + prefix + hover;
        string pressedButton = Language.CurrentLanguage() + prefix + pressed;
        // All three current-language names must exist in the atlas; otherwise the error is logged
        // and the button keeps its existing sprites.
        if (CheckButtonAssets(normalButton, hoverButton, pressedButton)) {
            if (Language.CurrentLanguage() == LanguageCode.EN) {
                button.normalSprite = defaultLanguage + prefix;
                button.hoverSprite = defaultLanguage + prefix + hover;
                button.pressedSprite = defaultLanguage + prefix + pressed;
                sprite.spriteName = defaultLanguage + prefix; 
            }
            else {
                button.normalSprite = normalButton;
                button.hoverSprite = hoverButton;
                button.pressedSprite = pressedButton;
                sprite.spriteName = normalButton;
            }
            // Resizes the sprite to its new image's pixel size.
            sprite.MakePixelPerfect();
        }
    }

    private bool CheckButtonAssets(string normalButton, string hoverButton, string pressedButton) {
        BetterList<string> spriteNames = atlas.GetListOfSprites();

        if (spriteNames.Contains(normalButton)
            && spriteNames.Contains(hoverButton)
            && spriteNames.Contains(pressedButton)) {
            return true;
        }
        Debug.LogError("Could not find all recuired sprites in " + atlas.name);
        return false;
    }
}
