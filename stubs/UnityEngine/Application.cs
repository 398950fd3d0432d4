// Stand-in for Unity's Application (engine stand-in) with NetworkReachability, RuntimePlatform and
// AsyncOperation: level loading (done by the player loop at the end of the frame: what is not
// DontDestroyOnLoad is destroyed, the scene the host registered is built, OnLevelWasLoaded is sent),
// Quit, the data folders, and the facts of this machine (a Linux player, offline).
using System;
using System.Buffers.Binary;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		LinuxPlayer = 13
	}

	public class AsyncOperation : YieldInstruction
	{
		private bool _isDone;

		public bool isDone { get { return _isDone; } }
		/// <summary>
		/// Progress jumps from 0 to 1 when the load completes, where Unity also reports values in
		/// between.
		/// </summary>
		public float progress { get { return _isDone ? 1f : 0f; } }

		internal void Complete()
		{
			_isDone = true;
		}
	}

	public sealed class Application
	{
		internal static string _loadedLevelName = string.Empty;
		internal static int _loadedLevel;
		private static string _dataPath;
		private static bool _runInBackground;

		public static string loadedLevelName { get { return _loadedLevelName; } }
		public static int loadedLevel { get { return _loadedLevel; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

		public static bool runInBackground
		{
			get { return _runInBackground; }
			set { _runInBackground = value; }
		}

		public static void LoadLevel(string name)
		{
			PlayerLoop.RequestLevel(name, null);
		}

		public static void LoadLevel(int index)
		{
			string name = PlayerLoop.SceneName(index);
			if (name == null)
			{
				Debug.LogError("Level index " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			LoadLevel(name);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation();
			PlayerLoop.RequestLevel(name, operation);
			return operation;
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			string name = PlayerLoop.SceneName(index);
			if (name == null)
			{
				Debug.LogError("Level index " + index + " couldn't be loaded because it has not been added to the build settings.");
				return new AsyncOperation();
			}
			return LoadLevelAsync(name);
		}

		public static void Quit()
		{
			PlayerLoop.QuitRequested = true;
		}

		/// <summary>
		/// Only logs the URL, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		// Nothing is drawn: the screenshot is a black PNG of the screen's size times superSize.
		public static void CaptureScreenshot(string filename, int superSize)
		{
			int scale = Math.Max(superSize, 1), width = Screen.width * scale, height = Screen.height * scale;
			MemoryStream pixels = new MemoryStream();
			using (System.IO.Compression.ZLibStream zlib = new System.IO.Compression.ZLibStream(pixels, System.IO.Compression.CompressionLevel.Fastest))
			{
				byte[] row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++)
					zlib.Write(row, 0, row.Length);
			}
			using (FileStream file = File.Create(filename))
			{
				file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				byte[] header = new byte[13];
				BinaryPrimitives.WriteUInt32BigEndian(header, (uint)width);
				BinaryPrimitives.WriteUInt32BigEndian(header.AsSpan(4), (uint)height);
				header[8] = 8;
				header[9] = 2;
				WritePngChunk(file, "IHDR", header);
				WritePngChunk(file, "IDAT", pixels.ToArray());
				WritePngChunk(file, "IEND", new byte[0]);
			}
		}

		private static void WritePngChunk(Stream stream, string type, byte[] data)
		{
			byte[] chunk = new byte[12 + data.Length];
			BinaryPrimitives.WriteUInt32BigEndian(chunk, (uint)data.Length);
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			Array.Copy(data, 0, chunk, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= chunk[i];
				for (int bit = 0; bit < 8; bit++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(8 + data.Length), ~crc);
			stream.Write(chunk, 0, chunk.Length);
		}

		// The game's Assets folder: GAME_DATA_PATH, else the first folder holding Assets/Resources
		// above the program or the current directory.
		public static string dataPath
		{
			get
			{
				if (_dataPath == null)
					_dataPath = FindDataPath();
				return _dataPath;
			}
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
				path = path.Replace('\\', '/').TrimEnd('/');
				Directory.CreateDirectory(path);
				return path;
			}
		}

		private static string FindDataPath()
		{
			string fromEnvironment = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
			if (!string.IsNullOrEmpty(fromEnvironment))
				return fromEnvironment.Replace('\\', '/').TrimEnd('/');
			foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources")))
						return Path.Combine(dir.FullName, "Assets").Replace('\\', '/');
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/');
		}

		internal static void ResetState()
		{
			_loadedLevelName = string.Empty;
			_loadedLevel = 0;
			_dataPath = null;
		}
	}
}
