// Replacement for NGUI's UITweener: the base of NGUI's tweens. Play(forward) runs its factor from 0
// to 1 (or back) over duration real seconds, handing each step to OnUpdate, and switches itself off
// at the end.
using UnityEngine;

public class UITweener : IgnoreTimeScale
{
	public float duration = 1f;

	float _factor;
	float _direction = 1f;

	public void Play(bool forward)
	{
		_direction = forward ? 1f : -1f;
		enabled = true;
	}

	void Update()
	{
		float delta = UpdateRealTimeDelta();
		_factor += duration > 0f ? _direction * delta / duration : _direction;
		bool finished = _direction > 0f ? _factor >= 1f : _factor <= 0f;
		_factor = Mathf.Clamp01(_factor);
		OnUpdate(_factor, finished);
		if (finished) enabled = false;
	}

	protected virtual void OnUpdate(float factor, bool isFinished)
	{
	}
}
