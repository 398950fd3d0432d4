// Stand-in for Unity's WWW and WWWForm (engine stand-in). A file:// URL or a plain path is read at once
// (text, bytes, and placeholder texture, audio clip or movie made from the file); http and https fail
// with "Could not resolve host" as on an offline machine. Either way the request is done at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			_fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
	}

	public sealed class WWW
	{
		private readonly string _url;
		private readonly string _path;
		private readonly byte[] _bytes = new byte[0];
		private readonly string _error;
		private Texture2D _texture;
		private AudioClip _audioClip;
		private MovieTexture _movie;

		public WWW(string url)
		{
			_url = url ?? string.Empty;
			if (_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || _url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				_error = "Could not resolve host";
				return;
			}
			_path = _url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? _url.Substring(7) : _url;
			try
			{
				_bytes = File.ReadAllBytes(_path);
			}
			catch (Exception)
			{
				_error = "Couldn't open file " + _path;
			}
		}

		public WWW(string url, WWWForm form) : this(url)
		{
		}

		public bool isDone { get { return true; } }
		public string error { get { return _error; } }
		public byte[] bytes { get { return _bytes; } }
		public string text { get { return new UTF8Encoding(false).GetString(_bytes); } }

		// The image's size when the file is a PNG or JPEG, else Unity's 8x8 placeholder.
		public Texture2D texture
		{
			get
			{
				if (_texture == null)
				{
					_texture = new Texture2D(8, 8);
					_texture.LoadImage(_bytes);
				}
				return _texture;
			}
		}

		public AudioClip audioClip
		{
			get
			{
				if (_audioClip == null)
					_audioClip = new AudioClip(_path != null ? Path.GetFileNameWithoutExtension(_path) : string.Empty, AudioClip.PlaceholderLength);
				return _audioClip;
			}
		}

		public MovieTexture movie
		{
			get
			{
				if (_movie == null)
					_movie = new MovieTexture();
				return _movie;
			}
		}
	}
}
