using UnityEngine;

public class Tooltip : MonoBehaviour {
	/// <summary>
	/// Note! Remember to set FloatingText's fadeOutOnHover boolean on true! This will make fatinging fade in/out.
	/// </summary>
	private FloatingText _text;
	
	/// <summary>
	/// Holds text set while no FloatingText is known; Start applies it once and then clears it.
	/// </summary>
	private string _tmpText;
	
	private void Awake() {
		_text = GetComponentInChildren<FloatingText>();
		if(_text == null) {
			Debug.Log("Add a FloatingText-prefab to this GameObject's child");
			return;
		}
	}
	
	/// <summary>
	/// Needs a FloatingText child; the tooltip starts hidden and is tied to this GameObject.
	/// </summary>
	private void Start() {
		if(!string.IsNullOrEmpty(_tmpText)) {
			SetText(_tmpText);
			_tmpText = string.Empty;
		}
		
		_text.Target = gameObject;
		_text.Active = false;
	}

	/// <summary>
	/// Changes the shown maximum width of the tooltip text. This way you can customize the appearance of the tooltip
	/// window.
	/// </summary>
	/// <param name='maxWidth'>
	/// Max width.
	/// </param>
	public void SetLabelMaxWidth(int maxWidth) {
		// Unlike ShowTooltip and SetText, this assumes the FloatingText child exists.
		_text.SetLabelMaxWidth(maxWidth);
	}
	
	/// <summary>
	/// Changes the extra margin of the tooltip text window. This is useful if you need to make your tooltip window
	/// slightly bigger or smaller in a way that only the change caused by this method is applied (i.e. not setting
	/// the size of the window to AABB-bounds for example).
	/// </summary>
	/// <param name='extraMargin'>
	/// Extra margin.
	/// </param>
	public void SetExtraMargin(Vector2 extraMargin) {
		_text.ExtraMargin = extraMargin;
	}
	
	/// <summary>
	/// Manually shows or hides the tooltip text. This is handy if you want to set a control in and out of focus.
	/// </summary>
	/// <param name='isOver'>
	/// If true, text will be shown.
	/// </param>
	public void ShowTooltip(bool isOver) {
		// Does nothing when this object has no FloatingText child.
		if(_text == null) {
			return;
		}
		
		_text.Active = isOver;
	}
	
	/// <summary>
	/// Helper method if checking what the string is in this particular tooltip.
	/// </summary>
	/// <returns>
	/// The text.
	/// </returns>
	public string GetText() {
		return _text.Text;
	}
	
	/// <summary>
	/// Sets the text to text window (and also string to internal variable). This is a handy helper method for test
	/// cases where tooltip values are generated during runtime.
	/// </summary>
	/// <param name='text'>
	/// The tooltip text you wish to see.
	/// </param>
	public void SetText(string text) {
		// Without a FloatingText the text is kept in _tmpText so Start can apply it.
		if(_text == null) {
			_tmpText = text;
			return;
		}
		
		_text.Text = text;
	}
}
