// Own class written from its callers: fades the UI widgets of its GameObject and of the children in,
// from transparent to the alpha they had, over duration seconds of real time (so it also runs while
// the game is paused). Callers set duration right after AddComponent, so the fade starts in Start.
// The component stays on the object when done: the demo end screen takes it as the mark of a line
// already shown.
using UnityEngine;

public class FadeIn : IgnoreTimeScale
{
	public float duration = 0.5f;

	private UIWidget[] _widgets;
	private float[] _alphas;
	private float _elapsed;
	private bool _done;

	private void Start()
	{
		_widgets = GetComponentsInChildren<UIWidget>(true);
		_alphas = new float[_widgets.Length];
		for (int i = 0; i < _widgets.Length; i++)
		{
			_alphas[i] = _widgets[i].alpha;
			_widgets[i].alpha = 0f;
		}
	}

	private void Update()
	{
		if (_done)
		{
			return;
		}

		_elapsed += UpdateRealTimeDelta();
		float factor = duration > 0f ? Mathf.Clamp01(_elapsed / duration) : 1f;
		for (int i = 0; i < _widgets.Length; i++)
		{
			if (_widgets[i] != null)
			{
				_widgets[i].alpha = _alphas[i] * factor;
			}
		}
		_done = factor >= 1f;
	}
}
