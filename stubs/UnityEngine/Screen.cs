// Stand-in for Unity's Screen and Resolution (engine stand-in): a 1024x768 window that SetResolution
// resizes, on a 1920x1080 desktop offering a few common resolutions.
using System;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;

		internal Resolution(int width, int height)
		{
			this.width = width;
			this.height = height;
			refreshRate = 60;
		}

		public override string ToString()
		{
			return width + " x " + height + " @ " + refreshRate + "Hz";
		}
	}

	public sealed class Screen
	{
		private static int _width = 1024;
		private static int _height = 768;
		private static bool _fullScreen;

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }

		public static bool fullScreen
		{
			get { return _fullScreen; }
			set { _fullScreen = value; }
		}

		/// <summary>
		/// Fixed in this stub even after SetResolution to full screen, where Unity would report the
		/// full-screen mode then in use.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution(1920, 1080); } }

		public static Resolution[] resolutions
		{
			get
			{
				return new Resolution[]
				{
					new Resolution(800, 600), new Resolution(1024, 768), new Resolution(1280, 720),
					new Resolution(1280, 800), new Resolution(1280, 1024), new Resolution(1366, 768),
					new Resolution(1600, 900), new Resolution(1680, 1050), new Resolution(1920, 1080)
				};
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			if (width <= 0 || height <= 0)
				return;
			_width = width;
			_height = height;
			_fullScreen = fullscreen;
		}

		internal static void ResetState()
		{
			_width = 1024;
			_height = 768;
			_fullScreen = false;
		}
	}
}
