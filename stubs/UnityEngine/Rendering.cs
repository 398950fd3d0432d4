// Stand-in for Unity's rendering types (engine stand-in): Renderer, MeshRenderer, Material, Shader, MeshFilter,
// Mesh, Graphics, Gizmos and QualitySettings. Nothing is drawn; materials keep their colours, floats and
// textures by name, and renderer.material hands each renderer its own copy like Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType
	{
		Sphere,
		Capsule,
		Cylinder,
		Cube,
		Plane,
		Quad
	}

	public class Renderer : Component
	{
		private bool _enabled = true;
		private Material[] _materials;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		// Seen by some camera in Unity; here whenever it is switched on in an active object.
		public bool isVisible { get { return _enabled && gameObject.activeInHierarchy; } }

		// A renderer made in code starts with one plain material, as the scene's would have one.
		private Material[] Slots()
		{
			if (_materials == null)
				_materials = new Material[] { new Material(Shader.Find("Diffuse")) };
			return _materials;
		}

		public Material sharedMaterial
		{
			get { Material[] m = Slots(); return m.Length > 0 ? m[0] : null; }
			set { SetSlot(value, false); }
		}

		// The first slot, copied for this renderer the first time it is asked for.
		public Material material
		{
			get
			{
				Material[] m = Slots();
				if (m.Length == 0)
					return null;
				m[0] = Own(m[0]);
				return m[0];
			}
			set { SetSlot(value, true); }
		}

		public Material[] materials
		{
			get
			{
				Material[] m = Slots();
				for (int i = 0; i < m.Length; i++)
					m[i] = Own(m[i]);
				return (Material[])m.Clone();
			}
		}

		private void SetSlot(Material value, bool owned)
		{
			Material[] m = Slots();
			if (m.Length == 0)
			{
				m = new Material[1];
				_materials = m;
			}
			m[0] = value;
			if (owned && value != null)
				value._owner = this;
		}

		private Material Own(Material shared)
		{
			if (shared == null || shared._owner == this)
				return shared;
			Material copy = new Material(shared);
			copy.name = shared.name + " (Instance)";
			copy._owner = this;
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Shader : Object
	{
		private static Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

		private Shader(string shaderName)
		{
			name = shaderName;
		}

		// Every name is found: the stand-in keeps one placeholder shader per name.
		public static Shader Find(string name)
		{
			// Unity's Shader.Find gives null for a shader name it does not know, so code that
			// tests the result for null gets a shader here even for a misspelled name.
			Shader shader;
			if (!_found.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader(name);
				_found[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		private Shader _shader;
		private int _renderQueue = -1;
		private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		private Dictionary<string, float> _floats = new Dictionary<string, float>();
		private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
		// The renderer that made this copy through renderer.material (or was given it that way).
		internal Renderer _owner;

		public Material(Shader shader)
		{
			_shader = shader;
			name = shader != null ? shader.name : string.Empty;
		}

		public Material(Material source)
		{
			_shader = source._shader;
			_renderQueue = source._renderQueue;
			_colors = new Dictionary<string, Color>(source._colors);
			_floats = new Dictionary<string, float>(source._floats);
			_textures = new Dictionary<string, Texture>(source._textures);
			_offsets = new Dictionary<string, Vector2>(source._offsets);
			name = source.name;
		}

		public Shader shader { get { return _shader; } set { _shader = value; } }

		public int renderQueue
		{
			// An unset queue reads as 2000 whatever the shader is, whereas Unity reports the queue
			// of the material's shader in that case.
			get { return _renderQueue >= 0 ? _renderQueue : 2000; }
			set { _renderQueue = value; }
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Color GetColor(string propertyName)
		{
			Color c;
			return _colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetColor(string propertyName, Color color)
		{
			_colors[propertyName] = color;
		}

		public void SetFloat(string propertyName, float value)
		{
			_floats[propertyName] = value;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return _textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			_textures[propertyName] = texture;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			_offsets[propertyName] = offset;
		}
	}

	public class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];
		private int[] _triangles = new int[0];
		private Vector2[] _uv = new Vector2[0];
		private Vector3[] _normals = new Vector3[0];
		private Bounds _bounds;

		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); } }
		public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = value != null ? (int[])value.Clone() : new int[0]; } }
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
		public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
		public Bounds bounds { get { return _bounds; } set { _bounds = value; } }

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0)
			{
				_bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = _vertices[0];
			Vector3 max = _vertices[0];
			foreach (Vector3 v in _vertices)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			_bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Each vertex gets the normalized sum of the normals of the triangles it is in.
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[_vertices.Length];
			for (int i = 0; i + 2 < _triangles.Length; i += 3)
			{
				int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
				if (a >= sums.Length || b >= sums.Length || c >= sums.Length)
					continue;
				Vector3 n = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
				sums[a] = sums[a] + n;
				sums[b] = sums[b] + n;
				sums[c] = sums[c] + n;
			}
			for (int i = 0; i < sums.Length; i++)
				sums[i] = sums[i].normalized;
			_normals = sums;
		}
	}

	public class MeshFilter : Component
	{
		private Mesh _mesh;

		public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; } }

		// As in Unity, asking for the mesh of an empty filter gives it a new empty one.
		public Mesh mesh
		{
			get
			{
				// Unlike Unity, which copies an assigned shared mesh the first time mesh is read,
				// this hands back the shared mesh itself, so edits made through mesh also change
				// sharedMesh and every filter sharing it.
				if (_mesh == null)
					_mesh = new Mesh();
				return _mesh;
			}
			set { _mesh = value; }
		}
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
		{
		}
	}

	public static class Gizmos
	{
		private static Color _color = Color.white;
		private static Matrix4x4 _matrix = Matrix4x4.identity;

		public static Color color { get { return _color; } set { _color = value; } }
		public static Matrix4x4 matrix { get { return _matrix; } set { _matrix = value; } }

		internal static void ResetState()
		{
			_color = Color.white;
			_matrix = Matrix4x4.identity;
		}

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}

	public static class QualitySettings
	{
		private static int _level = 3;
		private static int _masterTextureLimit;
		private static int _vSyncCount = 1;

		public static int masterTextureLimit { get { return _masterTextureLimit; } set { _masterTextureLimit = value; } }
		public static int vSyncCount { get { return _vSyncCount; } set { _vSyncCount = value; } }

		internal static void ResetState()
		{
			_level = 3;
			_masterTextureLimit = 0;
			_vSyncCount = 1;
		}

		public static int GetQualityLevel()
		{
			return _level;
		}

		public static void SetQualityLevel(int index)
		{
			_level = index;
		}
	}
}
