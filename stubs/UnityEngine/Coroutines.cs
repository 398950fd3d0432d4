// Stand-in for Unity's coroutine types (engine stand-in): Coroutine, YieldInstruction, WaitForSeconds
// (scaled time), WaitForEndOfFrame, WaitForFixedUpdate. A Coroutine runs its routine step by step
// from the player loop: null or any other value waits a frame, a WWW or AsyncOperation until done,
// a Coroutine or IEnumerator until that nested routine has finished.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum WaitKind { NextFrame, Seconds, Until, Nested, FixedUpdate, EndOfFrame }

		internal readonly MonoBehaviour _owner;
		internal readonly string _methodName;
		private readonly IEnumerator _routine;
		internal bool _done;
		private bool _running;
		private WaitKind _kind;
		private object _waitOn;
		private double _resumeAt;
		private int _lastFrame = -1;
		private readonly List<Coroutine> _waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			_owner = owner;
			_routine = routine;
			_methodName = methodName;
		}

		internal bool ReadyFor(WaitKind phase)
		{
			switch (_kind)
			{
				case WaitKind.FixedUpdate:
					return phase == WaitKind.FixedUpdate;
				case WaitKind.EndOfFrame:
					return phase == WaitKind.EndOfFrame;
				case WaitKind.Nested:
					return false;
			}
			if (phase != WaitKind.NextFrame || _lastFrame == Time._frameCount)
				return false;
			if (_kind == WaitKind.Seconds)
				return Time._time + 1e-9 >= _resumeAt;
			if (_kind == WaitKind.Until)
			{
				WWW www = _waitOn as WWW;
				if (www != null)
					return www.isDone;
				AsyncOperation op = _waitOn as AsyncOperation;
				return op == null || op.isDone;
			}
			return true;
		}

		// One step of the routine; stops when the owner is destroyed or its object inactive.
		internal void Advance()
		{
			if (_done || _running)
				return;
			GameObject go = _owner._gameObject;
			if (_owner._destroyed || (go != null && !go._isAsset && !go.activeInHierarchy))
			{
				Stop();
				return;
			}
			_lastFrame = Time._frameCount;
			bool more;
			_running = true;
			try
			{
				more = _routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			finally
			{
				_running = false;
			}
			if (_done)
				return;
			if (!more)
			{
				Finish();
				return;
			}
			Wait(_routine.Current);
		}

		private void Wait(object value)
		{
			_kind = WaitKind.NextFrame;
			_waitOn = value;
			if (value == null)
				return;
			WaitForSeconds seconds = value as WaitForSeconds;
			if (seconds != null)
			{
				_kind = WaitKind.Seconds;
				_resumeAt = Time._time + Time.Exact(seconds._seconds);
				return;
			}
			if (value is WaitForFixedUpdate)
			{
				_kind = WaitKind.FixedUpdate;
				return;
			}
			if (value is WaitForEndOfFrame)
			{
				_kind = WaitKind.EndOfFrame;
				return;
			}
			if (value is WWW || value is AsyncOperation)
			{
				_kind = WaitKind.Until;
				return;
			}
			Coroutine nested = value as Coroutine;
			IEnumerator routine = value as IEnumerator;
			if (nested == null && routine != null)
				nested = PlayerLoop.StartCoroutine(_owner, routine, null);
			if (nested != null && !nested._done)
			{
				_kind = WaitKind.Nested;
				nested._waiters.Add(this);
			}
		}

		private void Finish()
		{
			_done = true;
			foreach (Coroutine waiter in _waiters.ToArray())
			{
				if (waiter._kind == WaitKind.Nested)
					waiter.Advance();
			}
			_waiters.Clear();
		}

		// Stopped from outside: whoever waits on it goes on from the next frame.
		internal void Stop()
		{
			_done = true;
			foreach (Coroutine waiter in _waiters)
			{
				if (waiter._kind == WaitKind.Nested)
					waiter._kind = WaitKind.NextFrame;
			}
			_waiters.Clear();
		}
	}
}
