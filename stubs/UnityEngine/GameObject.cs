// Stand-in for Unity's GameObject (engine stand-in): its components (added by type or type name, with
// RequireComponent and the life cycle of PlayerLoop), activation, tag and layer, messages sent by
// reflection, and the Find/FindGameObjectsWithTag searches over the active scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _isAsset;
		internal bool _dontDestroyOnLoad;
		private Transform _transform;
		private string _tag = "Untagged";
		private int _layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			_isAsset = isAsset;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			if (!isAsset)
				PlayerLoop.AddSceneObject(this);
		}

		// Used by Instantiate: the copy's own Transform, set up by the cloner.
		internal GameObject(Transform transform, string name)
		{
			this.name = name;
			_transform = transform;
			_transform._gameObject = this;
			_components.Add(_transform);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any string is kept here, and null becomes "Untagged". Unity instead reports an error
		/// when the tag is not defined in the project's tag list.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value ?? "Untagged"; } }
		/// <summary>
		/// Any int is kept here, whereas Unity reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get { return _layer; } set { _layer = value; } }
		/// <summary>
		/// Only the strings are compared here, whereas Unity also reports an error when the tag is
		/// not defined in the project.
		/// </summary>
		public bool CompareTag(string tag) { return _tag == tag; }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t._parent)
				{
					if (!t._gameObject._activeSelf)
						return false;
				}
				return true;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		// True for an object of the live scene whose life cycle runs (not a prefab asset).
		internal bool IsLive { get { return !_isAsset && !_destroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			PlayerLoop.ActiveChanged(this, wasActive);
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (componentType == typeof(Transform))
				return _transform;
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type needed in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (needed != null && GetComponent(needed) == null)
						AddComponent(needed);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c._gameObject = this;
			_components.Add(c);
			PlayerLoop.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type t = LifeCycle.FindComponentType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: class '" + className + "' not found.");
				return null;
			}
			return AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
			{
				if (!c._destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in _components)
			{
				if (c._destroyed)
					continue;
				for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				{
					if (t.Name == type || t.FullName == type)
						return c;
				}
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			return ToArray<Component>(Collect(type, false, false, false));
		}

		public T[] GetComponents<T>() where T : Component
		{
			return ToArray<T>(Collect(typeof(T), false, false, false));
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> found = Collect(type, true, false, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return ToArray<Component>(Collect(type, true, includeInactive, false));
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return ToArray<T>(Collect(typeof(T), true, includeInactive, false));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (!t._gameObject.activeInHierarchy)
					continue;
				Component c = t._gameObject.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInParent<T>() where T : Component
		{
			return (T)GetComponentInParent(typeof(T));
		}

		private List<Component> Collect(Type type, bool children, bool includeInactive, bool firstOnly)
		{
			List<Component> found = new List<Component>();
			CollectInto(this, type, children, includeInactive, firstOnly, found);
			return found;
		}

		private static void CollectInto(GameObject go, Type type, bool children, bool includeInactive, bool firstOnly, List<Component> found)
		{
			if (children && !includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go._components)
			{
				if (c._destroyed || !type.IsInstanceOfType(c))
					continue;
				found.Add(c);
				if (firstOnly)
					return;
			}
			if (!children)
				return;
			foreach (Transform child in go._transform._children)
			{
				CollectInto(child._gameObject, type, true, includeInactive, firstOnly, found);
				if (firstOnly && found.Count > 0)
					return;
			}
		}

		private static T[] ToArray<T>(List<Component> list) where T : Component
		{
			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; i++)
				result[i] = (T)list[i];
			return result;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!LifeCycle.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (LifeCycle.Send(t._gameObject, methodName, value))
					received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Broadcast(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		private static bool Broadcast(GameObject go, string methodName, object value)
		{
			if (!go.activeInHierarchy || go._destroyed)
				return false;
			bool received = LifeCycle.Send(go, methodName, value);
			foreach (Transform child in go._transform._children.ToArray())
			{
				if (Broadcast(child._gameObject, methodName, value))
					received = true;
			}
			return received;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		// By name among the active scene objects, or by a path of names from a root ("/a/b" or "a/b").
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in PlayerLoop.SceneObjects())
				{
					if (go.name == name && go.activeInHierarchy)
						return go;
				}
				return null;
			}
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string rootName = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in PlayerLoop.SceneObjects())
			{
				if (go._transform._parent != null || go.name != rootName)
					continue;
				Transform found = slash < 0 ? go._transform : go._transform.Find(path.Substring(slash + 1));
				if (found != null && found._gameObject.activeInHierarchy)
					return found._gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A tag not defined in the project just matches nothing here, whereas Unity throws a
		/// UnityException for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in PlayerLoop.SceneObjects())
			{
				if (go._tag == tag && go.activeInHierarchy)
					found.Add(go);
			}
			return found.ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// Unity also gives the MeshFilter the primitive's built-in mesh and gives the renderer
			// a default material. This method sets neither.
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			switch (type)
			{
				case PrimitiveType.Sphere:
					go.AddComponent<SphereCollider>();
					break;
				case PrimitiveType.Capsule:
				case PrimitiveType.Cylinder:
					go.AddComponent<CapsuleCollider>();
					break;
				case PrimitiveType.Cube:
					go.AddComponent<BoxCollider>();
					break;
				default:
					go.AddComponent<MeshCollider>();
					break;
			}
			return go;
		}
	}
}
