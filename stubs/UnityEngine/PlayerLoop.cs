// Host API of the engine stand-in (not a Unity class): the player loop that the host steps frame by
// frame (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, OnGUI, end-of-frame coroutines,
// destroys, level loads), the life cycle calls (Awake/OnEnable/OnDisable/OnDestroy, found by
// reflection whatever their access), scenes and prefabs the host registers, and host input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Static lists are the only state: scene objects, prefab assets, behaviours that have had
	/// Awake, coroutines, pending Invoke calls, destroy queues and registered scenes, all cleared
	/// together by Reset. Each Step runs its phases in a fixed order, and destroyed behaviours,
	/// finished coroutines and done invokes stay in their lists until Step prunes them at its end.
	/// Every pass walks a ToArray copy, so callbacks can create, enable or destroy objects while it
	/// runs. The flags _awoken and _started make Awake and Start happen once, and _onEnableCalled
	/// pairs each OnEnable with at most one OnDisable. LifeCycle finds those methods by name and
	/// parameter count, caches hits and misses per type, and logs exceptions instead of letting
	/// them reach the loop.
	/// </summary>
	public static class PlayerLoop
	{
		private class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Name;
			public MethodInfo Method;
			public double Time;
			public float Rate;
			public bool Done;
		}

		private static readonly List<GameObject> _sceneObjects = new List<GameObject>();
		private static readonly List<GameObject> _assets = new List<GameObject>();
		private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
		private static readonly List<Object> _destroyQueue = new List<Object>();
		private static readonly List<KeyValuePair<double, Object>> _timedDestroys = new List<KeyValuePair<double, Object>>();
		private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		private static readonly List<string> _sceneNames = new List<string>();
		private static readonly List<AsyncOperation> _pendingLoads = new List<AsyncOperation>();
		private static string _pendingLevel;

		public static bool QuitRequested { get; internal set; }

		// ---- host API ----

		public static void Reset()
		{
			foreach (GameObject go in _sceneObjects.ToArray())
			{
				if (!go._destroyed && go.transform._parent == null)
					DestroyNow(go);
			}
			foreach (GameObject go in _assets)
				MarkDestroyed(go);
			_sceneObjects.Clear();
			_assets.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_destroyQueue.Clear();
			_timedDestroys.Clear();
			_scenes.Clear();
			_sceneNames.Clear();
			_pendingLoads.Clear();
			_pendingLevel = null;
			QuitRequested = false;
			Application.ResetState();
			Resources.ResetState();
			Time.ResetState();
			Input.ResetState();
			Screen.ResetState();
			Physics.ResetState();
			AudioListener.ResetState();
			QualitySettings.ResetState();
			Gizmos.ResetState();
			GUIUtility.ResetState();
			MouseEvents.ResetState();
			PlayerPrefs.Reload();
		}

		public static void Run(int frames, float deltaTime = 0.02f)
		{
			for (int i = 0; i < frames && !QuitRequested; i++)
				Step(deltaTime);
		}

		public static void Step(float deltaTime = 0.02f)
		{
			Time.BeginFrame(deltaTime);
			Input.BeginFrame();
			RunStarts();

			double fixedStep = Time.Exact(Time._fixedDeltaTime);
			while (Time._fixedTime + fixedStep <= Time._time + 1e-9)
			{
				Time._fixedTime += fixedStep;
				Time._inFixed = true;
				try
				{
					CallAll("FixedUpdate");
					// Coroutines waiting on WaitForFixedUpdate resume here, before
					// Physics.Simulate, whereas Unity resumes them after the physics update of the
					// step.
					AdvanceCoroutines(Coroutine.WaitKind.FixedUpdate);
					Physics.Simulate();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				finally
				{
					Time._inFixed = false;
				}
			}

			MouseEvents.Send();
			CallAll("Update");
			RunInvokes();
			AdvanceCoroutines(Coroutine.WaitKind.NextFrame);
			RunEngineUpdates();
			CallAll("LateUpdate");
			GUIInput.BeginPass();
			// OnGUI runs once per frame in this stub, while Unity calls it once per GUI event,
			// which can mean several calls per frame.
			CallAll("OnGUI");
			AdvanceCoroutines(Coroutine.WaitKind.EndOfFrame);
			// Queued destroys happen only here, after the end-of-frame coroutines, while Unity
			// destroys objects after the Update loop and before rendering, so a WaitForEndOfFrame
			// coroutine can still see an object that Unity would already have destroyed.
			RunDestroys();
			if (_pendingLevel != null)
				LoadPendingLevel();
			_behaviours.RemoveAll(delegate(MonoBehaviour mb) { return mb._destroyed; });
			_coroutines.RemoveAll(delegate(Coroutine c) { return c._done; });
			_invokes.RemoveAll(delegate(InvokeEntry e) { return e.Done; });
		}

		public static void RegisterScene(string name, Action build)
		{
			_scenes[name] = build;
			SceneIndex(name);
		}

		public static GameObject CreatePrefab(string resourcePath, string name)
		{
			GameObject go = new GameObject(name, true);
			_assets.Add(go);
			RegisterAsset(resourcePath, go);
			return go;
		}

		public static void RegisterAsset(string resourcePath, Object asset)
		{
			Resources.Register(resourcePath, asset);
		}

		public static void PressKey(KeyCode key) { Input.SetKey(key, true); }
		public static void ReleaseKey(KeyCode key) { Input.SetKey(key, false); }
		public static void SetMouseButton(int button, bool pressed) { Input.SetKey(KeyCode.Mouse0 + button, pressed); }
		public static void SetMousePosition(Vector3 position) { Input._mousePosition = position; }
		public static void SetAxis(string axisName, float value) { Input._axes[axisName] = value; }
		public static void SetButton(string buttonName, bool pressed) { Input.SetButton(buttonName, pressed); }
		// GUILayout input: the next Button (true once) or Toggle (flipped once) with this text, drawn after a
		// Label afterLabel (null: any); the next TextField after a Label afterLabel (null: none in the pass).
		public static void ClickGUI(string text, string afterLabel = null) { GUIInput.Click(text, afterLabel); }
		public static void TypeGUI(string afterLabel, string text) { GUIInput.Type(afterLabel, text); }

		// ---- scene bookkeeping ----

		internal static List<GameObject> SceneObjects()
		{
			return _sceneObjects;
		}

		internal static void AddSceneObject(GameObject go)
		{
			_sceneObjects.Add(go);
		}

		internal static int SceneIndex(string name)
		{
			int index = _sceneNames.IndexOf(name);
			if (index < 0)
			{
				_sceneNames.Add(name);
				index = _sceneNames.Count - 1;
			}
			return index;
		}

		internal static string SceneName(int index)
		{
			return index >= 0 && index < _sceneNames.Count ? _sceneNames[index] : null;
		}

		internal static void RequestLevel(string name, AsyncOperation operation)
		{
			_pendingLevel = name;
			if (operation != null)
				_pendingLoads.Add(operation);
		}

		private static void LoadPendingLevel()
		{
			string level = _pendingLevel;
			_pendingLevel = null;
			foreach (GameObject go in _sceneObjects.ToArray())
			{
				if (!go._destroyed && go.transform._parent == null && !go._dontDestroyOnLoad)
					DestroyNow(go);
			}
			int index = SceneIndex(level);
			Application._loadedLevelName = level;
			Application._loadedLevel = index;
			Action build;
			if (_scenes.TryGetValue(level, out build))
			{
				try
				{
					build();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (!mb._destroyed && mb._gameObject.IsLive)
					Call(mb, "OnLevelWasLoaded", index);
			}
			foreach (AsyncOperation op in _pendingLoads)
				op.Complete();
			_pendingLoads.Clear();
		}

		// ---- life cycle ----

		internal static void ComponentAdded(Component c)
		{
			if (c._gameObject.IsLive)
				Wake(c);
		}

		private static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb._destroyed)
				return;
			if (!mb._awoken)
			{
				mb._awoken = true;
				_behaviours.Add(mb);
				Call(mb, "Awake");
			}
			if (mb._enabled && !mb._onEnableCalled && !mb._destroyed && mb._gameObject.IsLive)
			{
				mb._onEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb._awoken || mb._destroyed)
				return;
			if (mb._enabled)
			{
				if (!mb._onEnableCalled && mb._gameObject.IsLive)
				{
					mb._onEnableCalled = true;
					Call(mb, "OnEnable");
				}
			}
			else if (mb._onEnableCalled)
			{
				mb._onEnableCalled = false;
				Call(mb, "OnDisable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go._isAsset || go._destroyed)
				return;
			bool now = go.activeInHierarchy;
			if (!wasActive && now)
				Activate(go);
			else if (wasActive && !now)
				Deactivate(go, true);
		}

		internal static void ParentChanged(Transform t, bool wasActive)
		{
			GameObject go = t._gameObject;
			if (t._parent != null && t._parent._gameObject._isAsset && !go._isAsset)
			{
				MakeAsset(go);
				return;
			}
			ActiveChanged(go, wasActive);
		}

		private static void MakeAsset(GameObject go)
		{
			go._isAsset = true;
			_sceneObjects.Remove(go);
			foreach (Transform child in go.transform._children)
				MakeAsset(child._gameObject);
		}

		// Awake (once) and OnEnable for each component of each object that is now active, parents first.
		internal static void Activate(GameObject go)
		{
			if (!go._activeSelf || go._destroyed)
				return;
			foreach (Component c in go._components.ToArray())
				Wake(c);
			foreach (Transform child in go.transform._children.ToArray())
				Activate(child._gameObject);
		}

		// OnDisable and coroutines stopped on the object that went inactive (whatever its own flag says)
		// and on those below it that were active.
		private static void Deactivate(GameObject go, bool root)
		{
			if (!root && !go._activeSelf)
				return;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null)
					continue;
				StopCoroutines(mb, null);
				if (mb._onEnableCalled)
				{
					mb._onEnableCalled = false;
					Call(mb, "OnDisable");
				}
			}
			foreach (Transform child in go.transform._children.ToArray())
				Deactivate(child._gameObject, false);
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (t > 0f)
			{
				_timedDestroys.Add(new KeyValuePair<double, Object>(Time._time + Time.Exact(t), obj));
				return;
			}
			if (obj._destroyQueued)
				return;
			obj._destroyQueued = true;
			_destroyQueue.Add(obj);
		}

		private static void RunDestroys()
		{
			for (int i = _timedDestroys.Count - 1; i >= 0; i--)
			{
				if (_timedDestroys[i].Key <= Time._time + 1e-9)
				{
					QueueDestroy(_timedDestroys[i].Value, 0f);
					_timedDestroys.RemoveAt(i);
				}
			}
			while (_destroyQueue.Count > 0)
			{
				Object[] batch = _destroyQueue.ToArray();
				_destroyQueue.Clear();
				foreach (Object obj in batch)
					DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed)
				return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				if (go.IsLive)
					Deactivate(go, true);
				CallOnDestroy(go);
				MarkDestroyed(go);
				Transform parent = go.transform._parent;
				if (parent != null)
					parent._children.Remove(go.transform);
				_sceneObjects.RemoveAll(delegate(GameObject g) { return g._destroyed; });
			}
			else if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					StopCoroutines(mb, null);
					CancelInvokes(mb, null);
					if (mb._onEnableCalled)
					{
						mb._onEnableCalled = false;
						Call(mb, "OnDisable");
					}
					if (mb._awoken)
						Call(mb, "OnDestroy");
				}
				c._destroyed = true;
				if (c._gameObject != null)
					c._gameObject._components.Remove(c);
			}
			else
			{
				if (obj is ScriptableObject)
					LifeCycle.CallMethod(obj, "OnDestroy");
				obj._destroyed = true;
			}
		}

		private static void CallOnDestroy(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb._awoken && !mb._destroyed)
					Call(mb, "OnDestroy");
			}
			foreach (Transform child in go.transform._children.ToArray())
				CallOnDestroy(child._gameObject);
		}

		private static void MarkDestroyed(GameObject go)
		{
			go._destroyed = true;
			foreach (Component c in go._components)
			{
				c._destroyed = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					StopCoroutines(mb, null);
					CancelInvokes(mb, null);
				}
			}
			foreach (Transform child in go.transform._children)
				MarkDestroyed(child._gameObject);
		}

		// ---- per-frame passes ----

		private static void RunStarts()
		{
			for (int round = 0; round < 10; round++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in _behaviours.ToArray())
				{
					if (mb._started || mb._destroyed || !mb._enabled || !mb._gameObject.IsLive)
						continue;
					mb._started = true;
					any = true;
					IEnumerator routine = Call(mb, "Start") as IEnumerator;
					if (routine != null)
						StartCoroutine(mb, routine, null);
				}
				if (!any)
					return;
			}
		}

		private static void CallAll(string method)
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb._started && !mb._destroyed && mb._enabled && mb._gameObject.IsLive)
					Call(mb, method);
			}
		}

		private static void RunEngineUpdates()
		{
			foreach (GameObject go in _sceneObjects.ToArray())
			{
				if (!go.IsLive)
					continue;
				foreach (Component c in go._components.ToArray())
				{
					if (c is MonoBehaviour || c._destroyed)
						continue;
					Behaviour b = c as Behaviour;
					if (b != null && !b._enabled)
						continue;
					try
					{
						c.EngineUpdate();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
		}

		private static object Call(MonoBehaviour mb, string method, params object[] args)
		{
			MethodInfo m = LifeCycle.Find(mb.GetType(), method, args.Length);
			if (m == null)
				return null;
			return LifeCycle.Invoke(m, mb, args.Length > 0 ? args : null);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			MethodInfo m = LifeCycle.Find(owner.GetType(), methodName, 0);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			InvokeEntry e = new InvokeEntry();
			e.Owner = owner;
			e.Name = methodName;
			e.Method = m;
			e.Time = Time._time + Time.Exact(time);
			e.Rate = repeatRate;
			_invokes.Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeEntry e in _invokes)
			{
				if (e.Owner == (object)owner && (methodName == null || e.Name == methodName))
					e.Done = true;
			}
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeEntry e in _invokes)
			{
				if (!e.Done && e.Owner == (object)owner && (methodName == null || e.Name == methodName))
					return true;
			}
			return false;
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry e in _invokes.ToArray())
			{
				if (e.Done)
					continue;
				if (e.Owner._destroyed)
				{
					e.Done = true;
					continue;
				}
				if (e.Time > Time._time + 1e-9)
					continue;
				if (e.Rate < 0f)
					e.Done = true;
				else
					e.Time += Time.Exact(e.Rate);
				LifeCycle.Invoke(e.Method, e.Owner, null);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine was given no routine.");
				return null;
			}
			GameObject go = owner._gameObject;
			if (go != null && !go._isAsset && !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			_coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (!c._done && c._owner == (object)owner && (methodName == null || c._methodName == methodName))
					c.Stop();
			}
		}

		private static void AdvanceCoroutines(Coroutine.WaitKind phase)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (!c._done && c.ReadyFor(phase))
					c.Advance();
			}
		}
	}

	// Reflection over the game's scripts: life-cycle and message methods whatever their access,
	// declared in the class or a base class, and component types by name.
	internal static class LifeCycle
	{
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The most derived method of that name taking that many parameters.
		internal static MethodInfo Find(Type type, string name, int parameterCount)
		{
			Dictionary<string, MethodInfo> byName;
			if (!_cache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				_cache[type] = byName;
			}
			string key = parameterCount == 0 ? name : name + "/" + parameterCount;
			MethodInfo found;
			if (byName.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
					{
						found = m;
						break;
					}
				}
				if (found != null)
					break;
			}
			byName[key] = found;
			return found;
		}

		// A message receiver: one parameter that takes the value, else no parameter, else one parameter given null.
		internal static MethodInfo FindMessageMethod(Type type, string name, object value)
		{
			MethodInfo one = Find(type, name, 1);
			if (one != null && value != null && one.GetParameters()[0].ParameterType.IsInstanceOfType(value))
				return one;
			MethodInfo none = Find(type, name, 0);
			if (none != null)
				return none;
			if (one != null && value == null)
				return one;
			return null;
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static void CallMethod(object target, string name)
		{
			MethodInfo m = Find(target.GetType(), name, 0);
			if (m != null)
				Invoke(m, target, null);
		}

		// SendMessage to every MonoBehaviour of an active object; true when one had the method.
		internal static bool Send(GameObject go, string methodName, object value)
		{
			if (go == null || !go.activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb._destroyed)
					continue;
				MethodInfo m = FindMessageMethod(mb.GetType(), methodName, value);
				if (m == null)
					continue;
				received = true;
				Invoke(m, mb, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			return received;
		}

		internal static Type FindComponentType(string name)
		{
			Type found;
			if (_types.TryGetValue(name, out found))
				return found;
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
					{
						found = t;
						break;
					}
				}
				if (found != null)
					break;
			}
			if (found != null)
				_types[name] = found;
			return found;
		}
	}
}
