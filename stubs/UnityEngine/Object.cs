// Stand-in for Unity's Object (engine stand-in): name, instance id, "== null" for destroyed objects,
// Instantiate (a whole hierarchy, references inside it re-pointed into the copy), Destroy at the end
// of the frame, DontDestroyOnLoad and the FindObject(s)OfType searches over the live scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int _nextInstanceId = 1;

		private string _name = string.Empty;
		private int _instanceId;
		internal bool _destroyed;
		internal bool _destroyQueued;

		public Object()
		{
			_instanceId = _nextInstanceId++;
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return _name; }
		internal virtual void SetName(string value) { _name = value; }

		public int GetInstanceID()
		{
			return _instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if ((object)o == null && other != null)
				return false;
			return Compare(this, o);
		}

		public override int GetHashCode()
		{
			return _instanceId;
		}

		private static bool Compare(Object a, Object b)
		{
			bool aNull = (object)a == null;
			bool bNull = (object)b == null;
			if (aNull && bNull)
				return true;
			if (bNull)
				return a._destroyed;
			if (aNull)
				return b._destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) { return Compare(a, b); }
		public static bool operator !=(Object a, Object b) { return !Compare(a, b); }
		public static implicit operator bool(Object o) { return !Compare(o, null); }

		// A shallow copy with its own id, used by Instantiate.
		internal Object CloneObject()
		{
			Object copy = (Object)MemberwiseClone();
			copy._instanceId = _nextInstanceId++;
			copy._destroyed = false;
			copy._destroyQueued = false;
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj == null)
				return;
			PlayerLoop.QueueDestroy(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyObject(Object obj, float t)
		{
			Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
				return;
			PlayerLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null)
				go = c.gameObject;
			if (go != null)
				go.transform.root.gameObject._dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		// Like Unity, the array is made of the asked type, so "as Light[]" works on it.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in PlayerLoop.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go._components)
				{
					if (!c._destroyed && type.IsInstanceOfType(c))
						found.Add(c);
				}
			}
			Type elementType = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
			Object[] result = (Object[])Array.CreateInstance(elementType, found.Count);
			for (int i = 0; i < found.Count; i++)
				result[i] = found[i];
			return result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}

		public static Object[] FindSceneObjectsOfType(Type type)
		{
			return FindObjectsOfType(type);
		}
	}
}

namespace UnityEngine
{
	// Instantiate: copies a GameObject with its children and every component (a shallow copy of each,
	// then fields holding objects of the original hierarchy are pointed at their copies, lists, arrays
	// and other collections are copied, [Serializable] class values in serialized fields are copied),
	// then the copy gets Awake/OnEnable as a new scene object.
	internal static class Cloner
	{
		private const System.Reflection.BindingFlags Declared = System.Reflection.BindingFlags.Instance
			| System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
		private static readonly Dictionary<Type, System.Reflection.FieldInfo[]> _fields = new Dictionary<Type, System.Reflection.FieldInfo[]>();
		private static readonly Dictionary<Type, bool> _needsFix = new Dictionary<Type, bool>();
		private static readonly System.Reflection.MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : original as GameObject;
			if (source == null)
			{
				Object copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				map[original] = copy;
				FixFields(copy, copy.GetType(), map);
				return copy;
			}

			List<Component> copies = new List<Component>();
			GameObject root = CopyTree(source, null, map, copies);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = place ? position : source.transform.position;
			root.transform.localRotation = place ? rotation : source.transform.rotation;
			foreach (Component c in copies)
				FixFields(c, c.GetType(), map);
			foreach (Component c in copies)
				c.OnAfterClone();
			PlayerLoop.Activate(root);
			return component != null ? (Object)map[component] : root;
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> copies)
		{
			Transform t = new Transform();
			t.CopyLocal(source.transform);
			GameObject go = new GameObject(t, source.name);
			go._activeSelf = source._activeSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = t;
			if (parent != null)
			{
				t._parent = parent;
				parent._children.Add(t);
			}
			PlayerLoop.AddSceneObject(go);
			foreach (Component c in source._components)
			{
				if (c is Transform || c._destroyed)
					continue;
				// Each component is a memberwise copy, so private and [NonSerialized] fields carry
				// the original's values into the copy; Unity builds the copy from serialized
				// fields only, so such fields start at their initial values instead.
				Component copy = (Component)c.CloneObject();
				copy._gameObject = go;
				MonoBehaviour mb = copy as MonoBehaviour;
				if (mb != null)
				{
					mb._awoken = false;
					mb._started = false;
					mb._onEnableCalled = false;
				}
				go._components.Add(copy);
				map[c] = copy;
				copies.Add(copy);
			}
			foreach (Transform child in source.transform._children)
			{
				if (!child._destroyed)
					CopyTree(child._gameObject, t, map, copies);
			}
			return go;
		}

		// The instance fields of the type and its bases, leaving out the engine's own bookkeeping.
		private static System.Reflection.FieldInfo[] FieldsOf(Type type)
		{
			System.Reflection.FieldInfo[] result;
			if (_fields.TryGetValue(type, out result))
				return result;
			List<System.Reflection.FieldInfo> list = new List<System.Reflection.FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				foreach (System.Reflection.FieldInfo f in t.GetFields(Declared))
				{
					if (!f.IsLiteral)
						list.Add(f);
				}
			}
			result = list.ToArray();
			_fields[type] = result;
			return result;
		}

		private static void FixFields(object target, Type type, Dictionary<object, object> map)
		{
			foreach (System.Reflection.FieldInfo f in FieldsOf(type))
			{
				Type ft = f.FieldType;
				if (ft.IsValueType && !NeedsFix(ft))
					continue;
				object value = f.GetValue(target);
				bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false);
				object fixedValue = Fix(value, serialized, map);
				if (!ReferenceEquals(value, fixedValue) || ft.IsValueType)
					f.SetValue(target, fixedValue);
			}
		}

		private static object Fix(object value, bool serialized, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			object mapped;
			if (map.TryGetValue(value, out mapped))
				return mapped;
			Type type = value.GetType();
			if (value is Object || value is string || type.IsPrimitive || type.IsEnum || value is Type)
				return value;
			Delegate d = value as Delegate;
			if (d != null)
				return FixDelegate(d, map);
			if (type.IsValueType)
			{
				if (NeedsFix(type))
					FixFields(value, type, map);
				return value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				Type element = type.GetElementType();
				if (array.Rank == 1 && (!element.IsValueType || NeedsFix(element)))
				{
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(Fix(array.GetValue(i), serialized, map), i);
				}
				return copy;
			}
			// Any generic collection is copied here, whatever the field; Unity does not serialize
			// a Dictionary, Queue or Stack, so in a Unity copy such a field holds whatever its
			// initializer gives.
			if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
				return CopyCollection(value, type, serialized, map);
			if (serialized && type.IsDefined(typeof(SerializableAttribute), false) && (type.Namespace == null || !type.Namespace.StartsWith("System")))
			{
				object copy = _memberwiseClone.Invoke(value, null);
				map[value] = copy;
				FixFields(copy, type, map);
				return copy;
			}
			return value;
		}

		// A new collection of the same kind (and comparer) holding the fixed items.
		private static object CopyCollection(object value, Type type, bool serialized, Dictionary<object, object> map)
		{
			System.Reflection.PropertyInfo comparerProperty = type.GetProperty("Comparer");
			object comparer = comparerProperty != null ? comparerProperty.GetValue(value, null) : null;
			object copy;
			try
			{
				copy = comparer != null ? Activator.CreateInstance(type, comparer) : Activator.CreateInstance(type);
			}
			catch (Exception)
			{
				try
				{
					copy = Activator.CreateInstance(type);
				}
				catch (Exception)
				{
					return value;
				}
			}
			map[value] = copy;
			System.Collections.IDictionary dictionary = value as System.Collections.IDictionary;
			if (dictionary != null)
			{
				System.Collections.IDictionary target = (System.Collections.IDictionary)copy;
				foreach (System.Collections.DictionaryEntry entry in dictionary)
					target.Add(Fix(entry.Key, serialized, map), Fix(entry.Value, serialized, map));
				return copy;
			}
			Type definition = type.GetGenericTypeDefinition();
			string adder = definition == typeof(Queue<>) ? "Enqueue" : definition == typeof(Stack<>) ? "Push"
				: definition == typeof(LinkedList<>) ? "AddLast" : "Add";
			System.Reflection.MethodInfo add = null;
			foreach (System.Reflection.MethodInfo m in type.GetMethods())
			{
				if (m.Name == adder && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == type.GetGenericArguments()[0])
					add = m;
			}
			if (add == null)
				return value;
			List<object> items = new List<object>();
			foreach (object item in (System.Collections.IEnumerable)value)
				items.Add(Fix(item, serialized, map));
			if (definition == typeof(Stack<>))
				items.Reverse();
			foreach (object item in items)
				add.Invoke(copy, new object[] { item });
			return copy;
		}

		private static Delegate FixDelegate(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			bool changed = false;
			foreach (Delegate part in d.GetInvocationList())
			{
				object target;
				Delegate next = part;
				if (part.Target != null && map.TryGetValue(part.Target, out target))
				{
					next = Delegate.CreateDelegate(part.GetType(), target, part.Method);
					changed = true;
				}
				result = Delegate.Combine(result, next);
			}
			return changed ? result : d;
		}

		// True for a struct that holds references somewhere in its fields.
		private static bool NeedsFix(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type.IsPointer)
				return false;
			bool result;
			if (_needsFix.TryGetValue(type, out result))
				return result;
			_needsFix[type] = false;
			foreach (System.Reflection.FieldInfo f in type.GetFields(Declared))
			{
				if (!f.FieldType.IsValueType || NeedsFix(f.FieldType))
				{
					result = true;
					break;
				}
			}
			_needsFix[type] = result;
			return result;
		}
	}
}
