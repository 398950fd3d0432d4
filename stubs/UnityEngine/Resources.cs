// Stand-in for Unity's Resources, TextAsset and ScriptableObject (engine stand-in). Resources.Load gives
// what the host registered for the path (prefabs, textures...), else a TextAsset made from a text file
// under Assets/Resources, else null. ScriptableObject.CreateInstance calls Awake and OnEnable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] _bytes;
		private readonly string _text;

		public TextAsset(string text)
		{
			_text = text ?? string.Empty;
			_bytes = Encoding.UTF8.GetBytes(_text);
		}

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			_bytes = bytes;
			_text = new UTF8Encoding(false).GetString(bytes);
			if (_text.Length > 0 && _text[0] == '\uFEFF')
				_text = _text.Substring(1);
		}

		public string text { get { return _text; } }
		public byte[] bytes { get { return _bytes; } }

		public override string ToString()
		{
			return _text;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			LifeCycle.CallMethod(instance, "Awake");
			LifeCycle.CallMethod(instance, "OnEnable");
			return instance;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	public sealed class Resources
	{
		private static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".csv", ".bytes", ".html", ".htm", ".yaml", ".fnt" };
		private static readonly Dictionary<string, List<Object>> _registered = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
		private static readonly Dictionary<string, TextAsset> _textAssets = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			path = Normalize(path);
			List<Object> assets;
			if (_registered.TryGetValue(path, out assets))
			{
				foreach (Object asset in assets)
				{
					if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
						return asset;
				}
			}
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				return null;
			return LoadText(path);
		}

		// Everything registered at or under the path, and the text files in that folder and below.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			// A path ending in '/' (the game asks "Textures/Vehicles/DE/" + a missing model name)
			// names no resource folder, so nothing is found.
			if (path.EndsWith("/"))
				return new Object[0];
			path = Normalize(path);
			List<Object> found = new List<Object>();
			foreach (KeyValuePair<string, List<Object>> entry in _registered)
			{
				if (!IsUnder(entry.Key, path))
					continue;
				foreach (Object asset in entry.Value)
				{
					if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
						found.Add(asset);
				}
			}
			string folder = Path.Combine(Application.dataPath, "Resources", path);
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(folder))
			{
				string root = Path.Combine(Application.dataPath, "Resources");
				List<string> files = new List<string>(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
				files.Sort(StringComparer.Ordinal);
				foreach (string file in files)
				{
					string extension = Path.GetExtension(file).ToLowerInvariant();
					if (Array.IndexOf(TextExtensions, extension) < 0)
						continue;
					string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
					TextAsset asset = LoadText(relative.Substring(0, relative.Length - extension.Length));
					if (asset != null && !found.Contains(asset))
						found.Add(asset);
				}
			}
			return found.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is freed in this stub and the operation is already done when returned, where
			// Unity's unload runs asynchronously and finishes later.
			AsyncOperation operation = new AsyncOperation();
			operation.Complete();
			return operation;
		}

		internal static void Register(string path, Object asset)
		{
			path = Normalize(path);
			List<Object> assets;
			if (!_registered.TryGetValue(path, out assets))
			{
				assets = new List<Object>();
				_registered[path] = assets;
			}
			assets.Remove(asset);
			assets.Insert(0, asset);
		}

		internal static void ResetState()
		{
			_registered.Clear();
			_textAssets.Clear();
		}

		private static string Normalize(string path)
		{
			return path.Replace('\\', '/').Trim().Trim('/');
		}

		private static bool IsUnder(string key, string folder)
		{
			return folder.Length == 0 || string.Equals(key, folder, StringComparison.OrdinalIgnoreCase)
				|| key.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase);
		}

		// The same TextAsset each time for a path, as Unity hands back the one asset.
		private static TextAsset LoadText(string path)
		{
			TextAsset asset;
			if (_textAssets.TryGetValue(path, out asset))
				return asset;
			string file = FindTextFile(path);
			if (file == null)
				return null;
			asset = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
			_textAssets[path] = asset;
			return asset;
		}

		private static string FindTextFile(string path)
		{
			string full = Path.Combine(Application.dataPath, "Resources", path);
			string directory = Path.GetDirectoryName(full);
			string fileName = Path.GetFileName(full);
			if (!Directory.Exists(directory))
				return null;
			foreach (string extension in TextExtensions)
			{
				if (File.Exists(full + extension))
					return full + extension;
			}
			// Unity's resource paths do not mind case; the file system here does.
			foreach (string file in Directory.GetFiles(directory))
			{
				string extension = Path.GetExtension(file).ToLowerInvariant();
				if (Array.IndexOf(TextExtensions, extension) >= 0
					&& string.Equals(Path.GetFileNameWithoutExtension(file), fileName, StringComparison.OrdinalIgnoreCase))
					return file;
			}
			return null;
		}
	}
}
