// Replacement for NGUI's UIImageButton: swaps its target sprite between the normal, hover and
// pressed sprite names on the OnHover and OnPress messages.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	bool _hovered;

	void OnEnable()
	{
		if (target == null) target = GetComponentInChildren<UISprite>();
		_hovered = false;
		SetSprite(normalSprite);
	}

	void OnHover(bool isOver)
	{
		if (!enabled) return;
		_hovered = isOver;
		SetSprite(isOver ? hoverSprite : normalSprite);
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		SetSprite(isPressed ? pressedSprite : (_hovered ? hoverSprite : normalSprite));
	}

	void SetSprite(string spriteName)
	{
		if (target != null && !string.IsNullOrEmpty(spriteName)) target.spriteName = spriteName;
	}
}
