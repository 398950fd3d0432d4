// Stand-in for Unity's textures (engine stand-in): Texture, Texture2D, RenderTexture and MovieTexture as blank
// placeholders that know their size. Texture2D.LoadImage reads the size from a PNG or JPEG header; a movie
// plays for a fixed time with a placeholder sound of the same length.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int _width;
		internal int _height;

		public int width { get { return _width; } }
		public int height { get { return _height; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			_width = width;
			_height = height;
		}

		// True when the data is a PNG or JPEG; the texture then takes its size. Pixels are not kept.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ReadImageSize(data, out w, out h))
				return false;
			_width = w;
			_height = h;
			return true;
		}

		internal static bool ReadImageSize(byte[] data, out int width, out int height)
		{
			width = 0;
			height = 0;
			if (data == null)
				return false;
			// PNG: signature, then the IHDR chunk with width and height big-endian at 16 and 20.
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
			{
				width = BigEndian(data, 16, 4);
				height = BigEndian(data, 20, 4);
				return width > 0 && height > 0;
			}
			// JPEG: walk the segments to the first start-of-frame marker (C0..CF but C4, C8, CC).
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length)
				{
					if (data[i] != 0xFF) { i++; continue; }
					int marker = data[i + 1];
					if (marker == 0xFF) { i++; continue; }
					int length = BigEndian(data, i + 2, 2);
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						height = BigEndian(data, i + 5, 2);
						width = BigEndian(data, i + 7, 2);
						return width > 0 && height > 0;
					}
					i += 2 + length;
				}
			}
			return false;
		}

		private static int BigEndian(byte[] data, int offset, int count)
		{
			int value = 0;
			for (int i = 0; i < count; i++)
				value = (value << 8) | data[offset + i];
			return value;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			_width = width;
			_height = height;
		}
	}

	// A placeholder movie: 1280x720, playing for Duration seconds of real time from Play.
	public class MovieTexture : Texture
	{
		internal const float Duration = 1f;

		private AudioClip _audioClip;
		private bool _playing;
		private float _startTime;

		internal MovieTexture()
		{
			_width = 1280;
			_height = 720;
			_audioClip = new AudioClip("movie audio", Duration);
		}

		public AudioClip audioClip { get { return _audioClip; } }
		public float duration { get { return Duration; } }
		public bool isPlaying { get { return _playing && Time.realtimeSinceStartup - _startTime < Duration; } }

		public void Play()
		{
			if (!isPlaying)
				_startTime = Time.realtimeSinceStartup;
			_playing = true;
		}

		public void Stop()
		{
			_playing = false;
		}
	}
}
