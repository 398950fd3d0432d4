// Replacement for the iTween tweening plug-in: a small working version of the calls the game
// makes (Hash, MoveTo, MoveBy, RotateTo, ScaleTo, PunchScale, EaseType). Each tween is an iTween
// component on its target that, stepped in Update, waits its "delay", then moves, turns or scales
// the object over its "time" (or at its "speed") with its "easetype", and sends the callbacks its
// Hash names ("onstart", "onupdate", "oncomplete", each with optional "...target" and "...params")
// by SendMessage. A new tween on the same property (position, rotation or scale) of an object
// replaces the one running there.
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear,
		spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
		punch
	}

	private enum Kind { MoveTo, MoveBy, RotateTo, ScaleTo, PunchScale }

	private Kind _kind;
	private Hashtable _args;
	private float _time;
	private float _delay;
	private EaseType _easeType;
	private bool _isLocal;
	private bool _ignoreTimeScale;
	private float _lastRealTime;
	private bool _started;
	private bool _finished;
	private float _elapsed;
	private Vector3 _from;
	private Vector3 _to;

	/// <summary>
	/// Builds the argument table from key, value pairs.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween: Hash needs an even number of arguments (key, value pairs).");
		}
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	/// <summary>
	/// "position" (or "x"/"y"/"z"), in local space with "islocal".
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveTo);
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		MoveBy(target, Hash("amount", amount, "time", time));
	}

	/// <summary>
	/// "amount" (or "x"/"y"/"z") along the object's own axes, in world units.
	/// </summary>
	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveBy);
	}

	/// <summary>
	/// "rotation" (Euler angles) or single "x"/"y"/"z" angles, the other axes kept; turns the
	/// shorter way round each axis.
	/// </summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.RotateTo);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	/// <summary>
	/// "scale" (or "x"/"y"/"z") of the local scale.
	/// </summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ScaleTo);
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		PunchScale(target, Hash("amount", amount, "time", time));
	}

	/// <summary>
	/// Swings the local scale out by up to "amount" and back to where it was, dying away.
	/// </summary>
	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.PunchScale);
	}

	private static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		if (target == null || args == null)
		{
			Debug.LogError("iTween: no target or no arguments for " + kind + ".");
			return;
		}
		foreach (iTween running in target.GetComponents<iTween>())
		{
			if (!running._finished && Property(running._kind) == Property(kind))
			{
				running._finished = true;
				Destroy(running);
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween._kind = kind;
		tween._args = args;
		tween._time = GetFloat(args, "time", 1f);
		tween._delay = GetFloat(args, "delay", 0f);
		tween._easeType = kind == Kind.PunchScale ? EaseType.punch : GetEaseType(args);
		tween._isLocal = GetBool(args, "islocal");
		tween._ignoreTimeScale = GetBool(args, "ignoretimescale");
		tween._lastRealTime = Time.realtimeSinceStartup;
	}

	private static int Property(Kind kind)
	{
		if (kind == Kind.MoveTo || kind == Kind.MoveBy)
		{
			return 0;
		}
		return kind == Kind.RotateTo ? 1 : 2;
	}

	private void Update()
	{
		if (_finished)
		{
			return;
		}
		float deltaTime = StepTime();
		if (!_started)
		{
			_delay -= deltaTime;
			if (_delay > 0f)
			{
				return;
			}
			Begin();
		}

		_elapsed += deltaTime;
		float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
		Apply(t);
		SendCallback("onupdate");
		if (t >= 1f)
		{
			_finished = true;
			Destroy(this);
			SendCallback("oncomplete");
		}
	}

	/// <summary>
	/// With "ignoretimescale" the unscaled frame time is used; while the game is paused
	/// (timeScale 0) that is the real time since the last frame.
	/// </summary>
	private float StepTime()
	{
		float now = Time.realtimeSinceStartup;
		float realStep = now - _lastRealTime;
		_lastRealTime = now;
		if (!_ignoreTimeScale)
		{
			return Time.deltaTime;
		}
		return Time.timeScale > 0f ? Time.deltaTime / Time.timeScale : realStep;
	}

	/// <summary>
	/// The start values are read when the tween begins (after its delay), as the object may have
	/// moved since it was started.
	/// </summary>
	private void Begin()
	{
		_started = true;
		switch (_kind)
		{
		case Kind.MoveTo:
			_from = _isLocal ? transform.localPosition : transform.position;
			_to = TargetVector("position", _from);
			break;
		case Kind.MoveBy:
			_from = transform.position;
			_to = _from + transform.rotation * TargetVector("amount", Vector3.zero);
			break;
		case Kind.RotateTo:
			_from = _isLocal ? transform.localEulerAngles : transform.eulerAngles;
			Vector3 end = TargetVector("rotation", _from);
			_to = new Vector3(_from.x + Mathf.DeltaAngle(_from.x, end.x),
				_from.y + Mathf.DeltaAngle(_from.y, end.y),
				_from.z + Mathf.DeltaAngle(_from.z, end.z));
			break;
		case Kind.ScaleTo:
			_from = transform.localScale;
			_to = TargetVector("scale", _from);
			break;
		case Kind.PunchScale:
			_from = transform.localScale;
			_to = _from + TargetVector("amount", Vector3.zero);
			break;
		}
		if (_args.Contains("speed"))
		{
			float speed = GetFloat(_args, "speed", 0f);
			_time = speed > 0f ? (_to - _from).magnitude / speed : 0f;
		}
		SendCallback("onstart");
	}

	private void Apply(float t)
	{
		Vector3 value = _from + (_to - _from) * Ease(_easeType, t);
		switch (_kind)
		{
		case Kind.MoveTo:
			if (_isLocal)
			{
				transform.localPosition = value;
			}
			else
			{
				transform.position = value;
			}
			break;
		case Kind.MoveBy:
			transform.position = value;
			break;
		case Kind.RotateTo:
			if (_isLocal)
			{
				transform.localRotation = Quaternion.Euler(value);
			}
			else
			{
				transform.rotation = Quaternion.Euler(value);
			}
			break;
		default:
			transform.localScale = value;
			break;
		}
	}

	/// <summary>
	/// The vector under key (or fallback), with any of "x", "y", "z" given replacing that part.
	/// </summary>
	private Vector3 TargetVector(string key, Vector3 fallback)
	{
		Vector3 vector = _args.Contains(key) ? (Vector3)_args[key] : fallback;
		vector.x = GetFloat(_args, "x", vector.x);
		vector.y = GetFloat(_args, "y", vector.y);
		vector.z = GetFloat(_args, "z", vector.z);
		return vector;
	}

	private void SendCallback(string callback)
	{
		string method = _args[callback] as string;
		if (string.IsNullOrEmpty(method))
		{
			return;
		}
		GameObject receiver = _args[callback + "target"] as GameObject;
		if (receiver == null)
		{
			receiver = gameObject;
		}
		object parameter = _args[callback + "params"];
		if (parameter == null)
		{
			receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			receiver.SendMessage(method, parameter, SendMessageOptions.DontRequireReceiver);
		}
	}

	private static float GetFloat(Hashtable args, string key, float fallback)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key], CultureInfo.InvariantCulture) : fallback;
	}

	private static bool GetBool(Hashtable args, string key)
	{
		return args.Contains(key) && Convert.ToBoolean(args[key], CultureInfo.InvariantCulture);
	}

	private static EaseType GetEaseType(Hashtable args)
	{
		object value = args["easetype"];
		if (value is EaseType)
		{
			return (EaseType)value;
		}
		if (value is string)
		{
			return (EaseType)Enum.Parse(typeof(EaseType), (string)value, true);
		}
		return EaseType.easeOutExpo;
	}

	/// <summary>
	/// Eased progress for t in 0..1: 0 at the start, 1 at the end (0 again for punch); some eases
	/// overshoot on the way. The easeIn/easeOut/easeInOut families share one "in" curve each.
	/// </summary>
	private static float Ease(EaseType type, float t)
	{
		string name = type.ToString();
		if (name.StartsWith("easeInOut"))
		{
			string curve = name.Substring(9);
			return t < 0.5f ? In(curve, 2f * t) / 2f : 1f - In(curve, 2f - 2f * t) / 2f;
		}
		if (name.StartsWith("easeIn"))
		{
			return In(name.Substring(6), t);
		}
		if (name.StartsWith("easeOut"))
		{
			return 1f - In(name.Substring(7), 1f - t);
		}
		if (type == EaseType.spring)
		{
			return 1f - Mathf.Cos(t * 4.5f * Mathf.PI) * (float)Math.Exp(-6f * t);
		}
		if (type == EaseType.punch)
		{
			return Mathf.Sin(t * 4f * Mathf.PI) * (1f - t);
		}
		return t;
	}

	private static float In(string curve, float t)
	{
		switch (curve)
		{
		case "Quad":
			return t * t;
		case "Cubic":
			return t * t * t;
		case "Quart":
			return t * t * t * t;
		case "Quint":
			return t * t * t * t * t;
		case "Sine":
			return 1f - Mathf.Cos(t * Mathf.PI / 2f);
		case "Expo":
			return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
		case "Circ":
			return 1f - Mathf.Sqrt(1f - t * t);
		case "Back":
			return t * t * (2.70158f * t - 1.70158f);
		case "Elastic":
			return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
		case "Bounce":
			return 1f - BounceOut(1f - t);
		}
		return t;
	}

	private static float BounceOut(float t)
	{
		if (t < 1f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
