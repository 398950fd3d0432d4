// Stand-in for Unity's audio (engine stand-in): AudioSource, AudioClip, AudioListener, AudioSettings and
// AudioSpeakerMode. Nothing is heard; a source plays its clip's length (placeholder clips last one second)
// and then stops, or starts over when looping, so isPlaying and time behave as the game expects.
using System;

namespace UnityEngine
{
	public enum AudioSpeakerMode
	{
		Raw,
		Mono,
		Stereo,
		Quad,
		Surround,
		Mode5point1,
		Mode7point1,
		Prologic
	}

	public class AudioClip : Object
	{
		internal const float PlaceholderLength = 1f;

		private float _length;

		internal AudioClip(string clipName, float length)
		{
			name = clipName;
			_length = length;
		}

		public float length { get { return _length; } }
	}

	public class AudioListener : Behaviour
	{
		private static float _volume = 1f;
		private static bool _pause;

		public static float volume { get { return _volume; } set { _volume = value; } }
		public static bool pause { get { return _pause; } set { _pause = value; } }

		internal static void ResetState()
		{
			_volume = 1f;
			_pause = false;
			AudioSettings.speakerMode = AudioSpeakerMode.Stereo;
		}
	}

	public static class AudioSettings
	{
		private static AudioSpeakerMode _speakerMode = AudioSpeakerMode.Stereo;

		public static AudioSpeakerMode speakerMode { get { return _speakerMode; } set { _speakerMode = value; } }
	}

	public class AudioSource : Behaviour
	{
		private AudioClip _clip;
		private float _volume = 1f;
		private float _pitch = 1f;
		private bool _loop;
		private bool _mute;
		private bool _ignoreListenerVolume;
		private bool _ignoreListenerPause;
		private bool _playing;
		private bool _paused;
		private float _time;
		// Seconds left of the longest one-shot still sounding.
		private float _oneShotLeft;
		private float _lastRealtime = -1f;

		public AudioClip clip { get { return _clip; } set { _clip = value; } }
		public float volume { get { return _volume; } set { _volume = Math.Max(0f, Math.Min(1f, value)); } }
		public float pitch { get { return _pitch; } set { _pitch = value; } }
		public bool loop { get { return _loop; } set { _loop = value; } }
		public bool mute { get { return _mute; } set { _mute = value; } }
		public bool ignoreListenerVolume { get { return _ignoreListenerVolume; } set { _ignoreListenerVolume = value; } }
		public bool ignoreListenerPause { get { return _ignoreListenerPause; } set { _ignoreListenerPause = value; } }
		public float time { get { return _time; } set { _time = value; } }

		public bool isPlaying { get { return (_playing && !_paused) || _oneShotLeft > 0f; } }

		public void Play()
		{
			if (_clip == null)
				return;
			if (!_paused)
				_time = 0f;
			_playing = true;
			_paused = false;
		}

		public void Pause()
		{
			if (_playing)
				_paused = true;
		}

		public void Stop()
		{
			_playing = false;
			_paused = false;
			_time = 0f;
			_oneShotLeft = 0f;
		}

		/// <summary>
		/// This stub ignores volumeScale, unlike Unity, which scales the one-shot's loudness by it;
		/// it only keeps the one-shot's length stretched by 1/|pitch|, so a one-second clip at
		/// pitch 0.5 keeps isPlaying true for two seconds.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null)
				_oneShotLeft = Math.Max(_oneShotLeft, clip.length / Math.Max(Math.Abs(_pitch), 0.01f));
		}

		// Sound runs in real time: time scale does not slow it, the listener's pause holds it.
		internal override void EngineUpdate()
		{
			float now = Time.realtimeSinceStartup;
			float dt = _lastRealtime >= 0f ? Math.Max(0f, now - _lastRealtime) : 0f;
			_lastRealtime = now;
			if (AudioListener.pause && !_ignoreListenerPause)
				return;
			if (_oneShotLeft > 0f)
				_oneShotLeft = Math.Max(0f, _oneShotLeft - dt);
			if (!_playing || _paused || _clip == null)
				return;
			_time += dt * Math.Abs(_pitch);
			if (_time < _clip.length)
				return;
			if (_loop && _clip.length > 0f)
				_time %= _clip.length;
			else
			{
				_playing = false;
				_time = 0f;
			}
		}
	}
}
