// Stand-in for Unity's Time (engine stand-in): the clock of the player loop, advanced by the delta time
// the host steps with. time and deltaTime are scaled by timeScale; inside FixedUpdate they are the fixed
// time and step. realtimeSinceStartup adds up the unscaled steps, so runs are repeatable.
using System;

namespace UnityEngine
{
	public class Time
	{
		internal static double _time;
		internal static double _fixedTime;
		internal static double _realtime;
		internal static float _deltaTime;
		internal static float _timeScale = 1f;
		internal static float _fixedDeltaTime = 0.02f;
		internal static int _frameCount;
		internal static bool _inFixed;

		public static float time { get { return (float)(_inFixed ? _fixedTime : _time); } }
		public static float deltaTime { get { return _inFixed ? _fixedDeltaTime : _deltaTime; } }
		public static float fixedTime { get { return (float)_fixedTime; } }
		public static float realtimeSinceStartup { get { return (float)_realtime; } }
		public static int frameCount { get { return _frameCount; } }

		public static float fixedDeltaTime
		{
			get { return _fixedDeltaTime; }
			set { _fixedDeltaTime = Math.Max(value, 0.0001f); }
		}

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = Math.Max(value, 0f); }
		}

		internal static void BeginFrame(float step)
		{
			double unscaled = Exact(step);
			double scaled = unscaled * Exact(_timeScale);
			_frameCount++;
			_realtime += unscaled;
			_time += scaled;
			_deltaTime = (float)scaled;
		}

		// A float at its decimal value (0.1f counts as 0.1), so timers land on whole frames.
		internal static double Exact(float value)
		{
			if (float.IsNaN(value) || float.IsInfinity(value) || Math.Abs(value) > 1e20f)
				return value;
			return (double)(decimal)value;
		}

		internal static void ResetState()
		{
			_time = 0;
			_fixedTime = 0;
			_realtime = 0;
			_deltaTime = 0f;
			_timeScale = 1f;
			_fixedDeltaTime = 0.02f;
			_frameCount = 0;
			_inFixed = false;
		}
	}
}
