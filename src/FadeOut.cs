// Own class written from its callers: the closing partner of FadeIn. A window that carries it is
// closed by setting IsFading (CloseMenuPanel does): its UI widgets fade out over duration seconds of
// real time, then the window is deactivated with its widgets back at their alpha, ready to reopen.
using UnityEngine;

public class FadeOut : IgnoreTimeScale
{
	public float duration = 0.5f;

	private UIWidget[] _widgets;
	private float[] _alphas;
	private float _elapsed;
	private bool _isFading;

	public bool IsFading
	{
		get { return _isFading; }
		set
		{
			if (value && !_isFading)
			{
				_widgets = GetComponentsInChildren<UIWidget>(true);
				_alphas = new float[_widgets.Length];
				for (int i = 0; i < _widgets.Length; i++)
				{
					_alphas[i] = _widgets[i].alpha;
				}
				_elapsed = 0f;
				UpdateRealTimeDelta();
			}
			_isFading = value;
		}
	}

	private void Update()
	{
		if (!_isFading)
		{
			return;
		}

		_elapsed += UpdateRealTimeDelta();
		float factor = duration > 0f ? Mathf.Clamp01(_elapsed / duration) : 1f;
		for (int i = 0; i < _widgets.Length; i++)
		{
			if (_widgets[i] != null)
			{
				_widgets[i].alpha = _alphas[i] * (1f - factor);
			}
		}

		if (factor >= 1f)
		{
			_isFading = false;
			for (int i = 0; i < _widgets.Length; i++)
			{
				if (_widgets[i] != null)
				{
					_widgets[i].alpha = _alphas[i];
				}
			}
			NGUITools.SetActive(gameObject, false);
		}
	}
}
