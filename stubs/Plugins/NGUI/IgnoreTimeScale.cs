// Replacement for NGUI's IgnoreTimeScale: a behaviour that measures real time between its updates,
// so it keeps moving while Time.timeScale is 0.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float _timeDelta;
	float _lastTime;
	bool _timeStarted;

	public float realTimeDelta
	{
		get { return _timeDelta; }
	}

	// Switching on starts the measuring afresh.
	void OnEnable()
	{
		_timeStarted = false;
	}

	// Real seconds since the previous call (0 on the first call).
	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		if (_timeStarted)
		{
			_timeDelta = Mathf.Max(0f, now - _lastTime);
		}
		else
		{
			_timeStarted = true;
			_timeDelta = 0f;
		}
		_lastTime = now;
		return _timeDelta;
	}
}
