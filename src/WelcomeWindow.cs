/*
 * Fills the welcome prompt's headline and message from localized text. When an atlas is assigned,
 * it puts a screen-sized dimming sprite behind the window.
 */
using UnityEngine;

public class WelcomeWindow : MonoBehaviour
{

	public UIAtlas atlas;
	private UISprite _fadeBackground;
	public float fadeAlpha = 0.7f;
	// Use this for initialization
	void Start ()
	{
		string headline = Language.Get("WELCOMEPROMPT_HEADLINE");
		string message = Language.Get("WELCOMEPROMPT_MESSAGE");
		UILabel headlineLabel = transform.FindComponent<UILabel>("labelHeadline" ,false);
		UILabel messageLabel = transform.FindComponent<UILabel>("labelDescription" ,false);
		headlineLabel.text = headline;
		messageLabel.text = message;

		if (atlas)
		{
			_fadeBackground = NGUITools.AddSprite(gameObject,atlas,"black");
			// Depth -1 draws the dimming sprite beneath the window's widgets.
			_fadeBackground.depth = -1;
			_fadeBackground.name = "FadeBackground";
			_fadeBackground.alpha = fadeAlpha;
			// The dimming sprite follows the window's own active state. Its collider catches UI
			// input so it does not reach what lies behind.
			_fadeBackground.gameObject.SetActive(gameObject.activeSelf);
			_fadeBackground.gameObject.AddComponent<BoxCollider>();
			Vector3 fadeSize = new Vector3(Screen.width, Screen.height, 1f);
			_fadeBackground.transform.localScale = fadeSize;
			Vector3 fadePosition = new Vector3(0f,0f,-0.25f);
			_fadeBackground.transform.localPosition = fadePosition;
		}
	}
}
