// Stand-in for Unity's legacy animation (engine stand-in): Animation, AnimationState, AnimationClip, WrapMode
// and PlayMode. Nothing moves; each named clip is a placeholder one second long, made the first time the
// name is asked for. A played clip runs on game time and ends after its length unless it loops or clamps.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public class AnimationClip : Object
	{
		internal const float PlaceholderLength = 1f;

		public float length { get { return PlaceholderLength; } }
	}

	public class AnimationState
	{
		private readonly AnimationClip _clip;
		private readonly string _name;

		internal AnimationState(string stateName, AnimationClip clip)
		{
			_name = stateName;
			_clip = clip;
			speed = 1f;
		}

		internal AnimationState(AnimationState source) : this(source._name, source._clip)
		{
			speed = source.speed;
			time = source.time;
			wrapMode = source.wrapMode;
			enabled = source.enabled;
			weight = source.weight;
		}

		public string name { get { return _name; } }
		public AnimationClip clip { get { return _clip; } }
		public float length { get { return _clip.length; } }
		public float speed { get; set; }
		public float time { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		private AnimationClip _clip;
		private WrapMode _wrapMode = WrapMode.Default;
		private List<AnimationState> _states = new List<AnimationState>();

		// The default clip; one named "Take 001" (as imported models have) when none was set.
		public AnimationClip clip
		{
			get
			{
				if (_clip == null)
				{
					_clip = new AnimationClip();
					_clip.name = "Take 001";
				}
				return _clip;
			}
			set { _clip = value; }
		}

		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States())
				{
					if (s.enabled)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Unity gives null for a name with no state; this stub instead adds a state with a
		/// placeholder clip (or the default clip when the names match), so the indexer and GetClip
		/// never return null here.
		/// </summary>
		public AnimationState this[string name] { get { return State(name); } }

		public IEnumerator GetEnumerator()
		{
			return States().ToArray().GetEnumerator();
		}

		public AnimationClip GetClip(string name)
		{
			return State(name).clip;
		}

		public bool Play()
		{
			return Play(clip.name);
		}

		/// <summary>
		/// The mode is ignored: every other state is stopped and rewound whatever its layer, and
		/// true comes back even for an unknown name, where Unity returns false when there is
		/// nothing to play.
		/// </summary>
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState target = State(animation);
			foreach (AnimationState s in States())
			{
				if (s != target)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
			target.enabled = true;
			target.weight = 1f;
			return true;
		}

		/// <summary>
		/// fadeLength is ignored and the clip plays at once at full weight, where Unity blends the
		/// weights over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			Play(animation, mode);
		}

		public void Stop()
		{
			foreach (AnimationState s in States())
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in States())
				s.time = 0f;
		}

		public void Rewind(string name)
		{
			State(name).time = 0f;
		}

		internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			foreach (AnimationState s in States())
			{
				if (!s.enabled)
					continue;
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : _wrapMode;
				bool ended = s.speed >= 0f ? s.time >= s.length : s.time <= 0f;
				if (!ended || mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
					continue;
				s.enabled = false;
				s.time = 0f;
			}
		}

		private List<AnimationState> States()
		{
			return _states;
		}

		// A copy made by Instantiate gets states of its own.
		internal override void OnAfterClone()
		{
			List<AnimationState> own = new List<AnimationState>();
			foreach (AnimationState s in _states)
				own.Add(new AnimationState(s));
			_states = own;
		}

		private AnimationState State(string name)
		{
			foreach (AnimationState s in States())
			{
				if (s.name == name)
					return s;
			}
			AnimationClip placeholder;
			if (_clip != null && _clip.name == name)
				placeholder = _clip;
			else
			{
				placeholder = new AnimationClip();
				placeholder.name = name;
			}
			AnimationState state = new AnimationState(name, placeholder);
			_states.Add(state);
			return state;
		}
	}
}
