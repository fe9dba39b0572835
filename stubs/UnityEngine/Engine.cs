// Part of the stand-in for the Unity engine: Engine, the host's side (frames, scenes, transport, taps) and the object life it drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// What the Unity player does around the scripts: runs the frames, loads the scenes the host
	/// registered, carries web requests to the host's transport and turns a tap, hold or drag into touch input.
	/// </summary>
	public static class Engine
	{
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>How many placeholders may sit inside each other.</summary>
		private const int MaxPlaceholderDepth = 4;

		private static readonly List<GameObject> sceneObjects = new List<GameObject>();

		/// <summary>Enabled behaviours whose Start has not run, and those with each per-frame method, oldest first.</summary>
		private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();

		private static readonly List<MonoBehaviour> fixedUpdaters = new List<MonoBehaviour>();

		private static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();

		private static readonly List<MonoBehaviour> lateUpdaters = new List<MonoBehaviour>();

		private static bool anyDestroyed;

		private static readonly List<Coroutine> coroutines = new List<Coroutine>();

		private static readonly List<MonoBehaviour> invokeOwners = new List<MonoBehaviour>();

		private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();

		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		private static readonly List<KeyValuePair<string, SceneManagement.LoadSceneMode>> sceneLoads = new List<KeyValuePair<string, SceneManagement.LoadSceneMode>>();

		private static readonly List<KeyValuePair<string, Func<string, IDictionary<string, string>, byte[]>>> transports = new List<KeyValuePair<string, Func<string, IDictionary<string, string>, byte[]>>>();

		private static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();

		private static readonly Dictionary<Type, FieldInfo[]> serializedFieldCache = new Dictionary<Type, FieldInfo[]>();

		private static int endOfFramePass;

		private static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");

		#region Host API

		/// <summary>Folder of Application.persistentDataPath (PlayerPrefs keep their file there).</summary>
		public static string PersistentDataPath
		{
			get { return persistentDataPath; }
			set { persistentDataPath = value; }
		}

		/// <summary>SceneManager.LoadScene(name, ...) runs the setup registered under that name.</summary>
		public static void RegisterScene(string name, Action setup)
		{
			scenes[name] = setup;
		}

		/// <summary>
		/// UnityWebRequest / WWW to a URL starting with urlPrefix goes to transport(url, formFields)
		/// and gets its reply body bytes; a thrown exception is a network error. Other URLs fail.
		/// </summary>
		public static void RegisterTransport(string urlPrefix, Func<string, IDictionary<string, string>, byte[]> transport)
		{
			transports.Add(new KeyValuePair<string, Func<string, IDictionary<string, string>, byte[]>>(urlPrefix, transport));
		}

		/// <summary>
		/// A finger tap on a world object: over the next two frames Input reports one touch (Began,
		/// then Ended) at one screen point, and Physics.Raycast hits this object while it lasts.
		/// </summary>
		public static void Tap(GameObject target)
		{
			Input.BeginTap(target);
		}

		/// <summary>A finger resting on a world object for that many frames (Stationary), then lifted.</summary>
		public static void Hold(GameObject target, int frames)
		{
			Input.BeginHold(target, frames);
		}

		/// <summary>A finger pressed on a world object, moved to a world point (Moved), and lifted there.</summary>
		public static void Drag(GameObject target, Vector3 to)
		{
			Input.BeginDrag(target, to);
		}

		/// <summary>True while the last touch has frames left.</summary>
		public static bool Touching
		{
			get { return Input.Touching; }
		}

		/// <summary>
		/// One frame of deltaTime seconds of game time: Start for behaviours that have not started,
		/// FixedUpdate, Update, coroutines and Invoke timers, LateUpdate, then end-of-frame Destroy.
		/// </summary>
		public static void Step(float deltaTime)
		{
			float scaled = deltaTime * Time.timeScale;
			Time.frameCount++;
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = scaled;
			Time.unscaledTime += deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Time.time += scaled;
			Time.timeSinceLevelLoad += scaled;
			Input.NextFrame();

			MonoBehaviour[] starting = pendingStart.ToArray();
			pendingStart.Clear();
			foreach (MonoBehaviour behaviour in starting)
			{
				if (!behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}

			Time.fixedDeltaTime = scaled;
			Time.inFixedUpdate = true;
			CallOnStarted(fixedUpdaters, "FixedUpdate");
			Time.inFixedUpdate = false;
			ResumeCoroutines(typeof(WaitForFixedUpdate));

			CallOnStarted(updaters, "Update");
			RunInvokes();
			ResumeCoroutines(null);

			CallOnStarted(lateUpdaters, "LateUpdate");
			endOfFramePass++;
			ResumeCoroutines(typeof(WaitForEndOfFrame));

			DestroyQueued();
			LoadQueuedScenes();
			if (anyDestroyed)
			{
				anyDestroyed = false;
				fixedUpdaters.RemoveAll(behaviour => behaviour.destroyed);
				updaters.RemoveAll(behaviour => behaviour.destroyed);
				lateUpdaters.RemoveAll(behaviour => behaviour.destroyed);
				sceneObjects.RemoveAll(go => go.destroyed);
			}
			coroutines.RemoveAll(coroutine => coroutine.done);
		}

		#endregion

		#region Objects

		/// <summary>The scene's objects that are not destroyed, oldest first.</summary>
		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> alive = new List<GameObject>(sceneObjects.Count);
			foreach (GameObject go in sceneObjects)
			{
				if (!go.destroyed)
				{
					alive.Add(go);
				}
			}
			return alive;
		}

		internal static void Register(GameObject go)
		{
			if (!go.isAsset && !go.inScene)
			{
				go.inScene = true;
				sceneObjects.Add(go);
			}
		}

		/// <summary>Moves a hierarchy between the scene and the assets (prefabs).</summary>
		internal static void SetAsset(GameObject go, bool asset)
		{
			go.isAsset = asset;
			if (asset && go.inScene)
			{
				go.inScene = false;
				sceneObjects.Remove(go);
			}
			Register(go);
			foreach (Transform child in go.transform.children)
			{
				SetAsset(child.gameObject, asset);
			}
		}

		internal static void ComponentAdded(Component component)
		{
			if (component is MonoBehaviour behaviour)
			{
				Track(behaviour);
				// Scene and prefab data is there from the start, before any Awake, even on an
				// inactive object; copies take it over from their original.
				FillSerializedFields(behaviour);
				RefreshBehaviour(behaviour);
			}
		}

		/// <summary>Enters a behaviour in the frame's lists of the methods it has.</summary>
		internal static void Track(MonoBehaviour behaviour)
		{
			Type type = behaviour.GetType();
			if (FindMethod(type, "FixedUpdate", false)?.GetParameters().Length == 0)
			{
				fixedUpdaters.Add(behaviour);
			}
			if (FindMethod(type, "Update", false)?.GetParameters().Length == 0)
			{
				updaters.Add(behaviour);
			}
			if (FindMethod(type, "LateUpdate", false)?.GetParameters().Length == 0)
			{
				lateUpdaters.Add(behaviour);
			}
		}

		/// <summary>After an active state or parent change: Awake, OnEnable and OnDisable as due.</summary>
		internal static void RefreshHierarchy(GameObject go)
		{
			if (go.destroyed)
			{
				return;
			}
			foreach (Component component in go.components.ToArray())
			{
				if (component is MonoBehaviour behaviour)
				{
					RefreshBehaviour(behaviour);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				RefreshHierarchy(child.gameObject);
			}
		}

		internal static void RefreshBehaviour(MonoBehaviour behaviour)
		{
			if (behaviour.destroyed)
			{
				return;
			}
			GameObject go = behaviour.gameObject;
			if (go.IsLive && !behaviour.awoken)
			{
				behaviour.awoken = true;
				if (!behaviour.fieldsFilled)
				{
					FillSerializedFields(behaviour);
				}
				Call(behaviour, "Awake");
				if (behaviour.destroyed)
				{
					return;
				}
			}
			bool live = go.IsLive;
			bool shouldBeEnabled = live && behaviour.awoken && behaviour.enabledValue;
			if (shouldBeEnabled && !behaviour.enableCalled)
			{
				behaviour.enableCalled = true;
				if (!behaviour.started)
				{
					pendingStart.Add(behaviour);
				}
				Call(behaviour, "OnEnable");
			}
			else if (!shouldBeEnabled && behaviour.enableCalled)
			{
				behaviour.enableCalled = false;
				Call(behaviour, "OnDisable");
			}
			if (!live && behaviour.coroutines.Count > 0)
			{
				behaviour.StopAllCoroutines();
			}
		}

		internal static void QueueDestroy(Object obj, float time)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
		}

		private static void DestroyQueued()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<Object> due = new List<Object>();
				foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
				{
					if (entry.Value <= Time.time)
					{
						destroyQueue.Remove(entry);
						due.Add(entry.Key);
					}
				}
				if (due.Count == 0)
				{
					return;
				}
				foreach (Object obj in due)
				{
					if (!obj.destroyed)
					{
						DestroyNow(obj);
					}
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				List<GameObject> all = new List<GameObject>();
				CollectHierarchy(go, all);
				List<MonoBehaviour> dying = new List<MonoBehaviour>();
				foreach (GameObject member in all)
				{
					foreach (Component component in member.components)
					{
						if (component is MonoBehaviour behaviour && !behaviour.destroyed)
						{
							dying.Add(behaviour);
						}
					}
				}
				foreach (MonoBehaviour behaviour in dying)
				{
					if (behaviour.enableCalled)
					{
						behaviour.enableCalled = false;
						Call(behaviour, "OnDisable");
					}
				}
				foreach (MonoBehaviour behaviour in dying)
				{
					if (behaviour.awoken)
					{
						Call(behaviour, "OnDestroy");
					}
				}
				foreach (GameObject member in all)
				{
					foreach (Component component in member.components)
					{
						MarkDestroyed(component);
					}
					member.destroyed = true;
				}
				go.transform.Detach();
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
			}
			else if (obj is Component component)
			{
				if (component is MonoBehaviour behaviour)
				{
					if (behaviour.enableCalled)
					{
						behaviour.enableCalled = false;
						Call(behaviour, "OnDisable");
					}
					if (behaviour.awoken)
					{
						Call(behaviour, "OnDestroy");
					}
				}
				MarkDestroyed(component);
				component.gameObject.components.Remove(component);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		private static void CollectHierarchy(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.children)
			{
				CollectHierarchy(child.gameObject, all);
			}
		}

		private static void MarkDestroyed(Component component)
		{
			component.destroyed = true;
			anyDestroyed = true;
			if (component is MonoBehaviour behaviour)
			{
				behaviour.StopAllCoroutines();
				behaviour.invokes.Clear();
			}
		}

		#endregion

		#region Scenes

		internal static void QueueSceneLoad(string name, SceneManagement.LoadSceneMode mode)
		{
			sceneLoads.Add(new KeyValuePair<string, SceneManagement.LoadSceneMode>(name, mode));
		}

		private static void LoadQueuedScenes()
		{
			while (sceneLoads.Count > 0)
			{
				KeyValuePair<string, SceneManagement.LoadSceneMode> load = sceneLoads[0];
				sceneLoads.RemoveAt(0);
				if (!scenes.TryGetValue(load.Key, out Action setup))
				{
					Debug.LogError("Scene '" + load.Key + "' couldn't be loaded because it has not been added to the build settings");
					continue;
				}
				if (load.Value == SceneManagement.LoadSceneMode.Single)
				{
					foreach (GameObject go in SceneObjects())
					{
						if (!go.destroyed && ReferenceEquals(go.transform.parent, null) && !go.dontDestroyOnLoad)
						{
							DestroyNow(go);
						}
					}
					Time.timeSinceLevelLoad = 0f;
				}
				try
				{
					setup();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		#endregion

		#region Calling the scripts

		/// <summary>A method of that name with no parameter, or one if wanted, searched up to MonoBehaviour (private ones too).</summary>
		internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			(Type, string, bool) key = (type, name, withArgument);
			if (methodCache.TryGetValue(key, out MethodInfo cached))
			{
				return cached;
			}
			MethodInfo none = null;
			MethodInfo one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(AnyInstance))
				{
					if (method.Name != name || method.IsGenericMethodDefinition)
					{
						continue;
					}
					int count = method.GetParameters().Length;
					if (count == 0 && none == null)
					{
						none = method;
					}
					else if (count == 1 && one == null)
					{
						one = method;
					}
				}
			}
			MethodInfo found = withArgument ? (one ?? none) : (none ?? one);
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls a message method like Unity: an exception is logged, not passed on.</summary>
		internal static object Call(MonoBehaviour behaviour, string name)
		{
			MethodInfo method = FindMethod(behaviour.GetType(), name, false);
			if (method == null || method.GetParameters().Length != 0)
			{
				return null;
			}
			object result = Invoke(behaviour, method, null);
			if (result is IEnumerator routine && (name == "Start" || name == "OnEnable" || name == "Awake"))
			{
				behaviour.StartCoroutine(routine);
			}
			return result;
		}

		private static object Invoke(MonoBehaviour behaviour, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(behaviour, args);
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

		/// <summary>Calls the method on each started, active and enabled behaviour listed before the call began.</summary>
		private static void CallOnStarted(List<MonoBehaviour> list, string name)
		{
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour behaviour = list[i];
				if (behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
				{
					Call(behaviour, name);
				}
			}
		}

		internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			if (!go.IsLive)
			{
				return;
			}
			bool received = false;
			foreach (Component component in go.components.ToArray())
			{
				if (!(component is MonoBehaviour behaviour) || behaviour.destroyed)
				{
					continue;
				}
				MethodInfo method = FindMethod(behaviour.GetType(), methodName, hasValue);
				if (method == null)
				{
					continue;
				}
				received = true;
				ParameterInfo[] parameters = method.GetParameters();
				object[] args = null;
				if (parameters.Length == 1)
				{
					Type type = parameters[0].ParameterType;
					args = new[] { value ?? (type.IsValueType ? Activator.CreateInstance(type) : null) };
				}
				Invoke(behaviour, method, args);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		#endregion

		#region Coroutines and Invoke

		internal sealed class InvokeTimer
		{
			internal readonly string methodName;

			internal float due;

			internal readonly float repeatRate;

			internal InvokeTimer(string methodName, float due, float repeatRate)
			{
				this.methodName = methodName;
				this.due = due;
				this.repeatRate = repeatRate;
			}
		}

		internal static void TrackInvokes(MonoBehaviour behaviour)
		{
			if (!invokeOwners.Contains(behaviour))
			{
				invokeOwners.Add(behaviour);
			}
		}

		private static void RunInvokes()
		{
			foreach (MonoBehaviour behaviour in invokeOwners.ToArray())
			{
				if (behaviour.destroyed || behaviour.invokes.Count == 0)
				{
					invokeOwners.Remove(behaviour);
					continue;
				}
				foreach (InvokeTimer timer in behaviour.invokes.ToArray())
				{
					if (timer.due > Time.time || !behaviour.invokes.Contains(timer))
					{
						continue;
					}
					if (timer.repeatRate < 0f)
					{
						behaviour.invokes.Remove(timer);
					}
					else
					{
						timer.due += timer.repeatRate;
					}
					MethodInfo method = FindMethod(behaviour.GetType(), timer.methodName, false);
					if (method == null)
					{
						Debug.LogError("Trying to Invoke method: " + behaviour.GetType().Name + "." + timer.methodName + " couldn't be called.");
						continue;
					}
					Invoke(behaviour, method, method.GetParameters().Length == 0 ? null : new object[1]);
					if (behaviour.destroyed)
					{
						break;
					}
				}
			}
		}

		/// <summary>Runs a coroutine until its next yield, entering nested enumerators at once.</summary>
		internal static void RunCoroutine(Coroutine coroutine)
		{
			if (!coroutine.registered)
			{
				coroutine.registered = true;
				coroutines.Add(coroutine);
			}
			while (!coroutine.done)
			{
				IEnumerator top = coroutine.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					coroutine.Stop();
					return;
				}
				if (coroutine.done)
				{
					return;
				}
				if (!moved)
				{
					coroutine.stack.Pop();
					if (coroutine.stack.Count == 0)
					{
						coroutine.Stop();
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					coroutine.stack.Push(nested);
					continue;
				}
				coroutine.waitingFor = current;
				coroutine.waitFrame = current is WaitForEndOfFrame ? endOfFramePass : Time.frameCount;
				coroutine.waitStart = Time.time;
				return;
			}
		}

		/// <summary>Resumes the coroutines whose wait ends in this part of the frame (null: after Update).</summary>
		private static void ResumeCoroutines(Type phase)
		{
			int count = coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine coroutine = coroutines[i];
				if (coroutine.done)
				{
					continue;
				}
				if (coroutine.owner.destroyed || !coroutine.owner.gameObject.IsLive)
				{
					coroutine.Stop();
					continue;
				}
				if (IsWaitOver(coroutine, phase))
				{
					RunCoroutine(coroutine);
				}
			}
		}

		private static bool IsWaitOver(Coroutine coroutine, Type phase)
		{
			object wait = coroutine.waitingFor;
			if (phase == typeof(WaitForEndOfFrame))
			{
				return wait is WaitForEndOfFrame && endOfFramePass > coroutine.waitFrame;
			}
			if (phase == typeof(WaitForFixedUpdate))
			{
				return wait is WaitForFixedUpdate && Time.frameCount > coroutine.waitFrame;
			}
			switch (wait)
			{
				case WaitForEndOfFrame _:
				case WaitForFixedUpdate _:
					return false;
				case WaitForSeconds seconds:
					return Time.frameCount > coroutine.waitFrame && Time.time >= coroutine.waitStart + seconds.seconds;
				case Coroutine other:
					return other.done;
				case AsyncOperation operation:
					return operation.isDone && Time.frameCount > coroutine.waitFrame;
				default:
					return Time.frameCount > coroutine.waitFrame;
			}
		}

		#endregion

		#region Serialized fields

		/// <summary>
		/// Unity fills serialized references from the scene or prefab before Awake. Each still-null
		/// serialized field of type GameObject, Transform or a concrete Component gets a blank
		/// placeholder child named after the field, or the component an ancestor already has; a field
		/// named as a prefab gets a placeholder asset instead. A still-null list, array or
		/// serializable class gets an empty one.
		/// </summary>
		private static void FillSerializedFields(MonoBehaviour behaviour)
		{
			behaviour.fieldsFilled = true;
			int depth = 0;
			for (Transform t = behaviour.transform; !ReferenceEquals(t, null); t = t.parent)
			{
				if (t.gameObject.isPlaceholder)
				{
					depth++;
				}
			}
			if (depth >= MaxPlaceholderDepth)
			{
				return;
			}
			foreach (FieldInfo field in SerializedReferenceFields(behaviour.GetType()))
			{
				if (!ReferenceEquals(field.GetValue(behaviour), null))
				{
					continue;
				}
				Type type = field.FieldType;
				object value;
				if (type.IsArray)
				{
					// The serializer never leaves a list or array null: an empty one stands for none.
					value = Array.CreateInstance(type.GetElementType(), 0);
				}
				else if (!typeof(Object).IsAssignableFrom(type))
				{
					value = Activator.CreateInstance(type);
				}
				else if (field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
				{
					// A prefab is an asset outside the scene, not a child that wakes with it.
					GameObject prefab = CreatePlaceholder(field.Name, null);
					value = type == typeof(GameObject) ? prefab : type == typeof(Transform) ? prefab.transform : (object)prefab.AddComponent(type);
				}
				else if (type == typeof(GameObject))
				{
					value = CreatePlaceholder(field.Name, behaviour.transform);
				}
				else if (type == typeof(Transform))
				{
					value = CreatePlaceholder(field.Name, behaviour.transform).transform;
				}
				else
				{
					value = FindOnAncestors(behaviour.transform, type) ?? CreatePlaceholder(field.Name, behaviour.transform).AddComponent(type);
				}
				field.SetValue(behaviour, value);
			}
		}

		/// <summary>The serialized fields a scene fills: objects, components, lists, arrays and serializable classes.</summary>
		private static FieldInfo[] SerializedReferenceFields(Type type)
		{
			if (serializedFieldCache.TryGetValue(type, out FieldInfo[] cached))
			{
				return cached;
			}
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(AnyInstance))
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
					{
						continue;
					}
					Type fieldType = field.FieldType;
					bool concreteComponent = typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract
						&& fieldType != typeof(Component) && fieldType != typeof(Behaviour) && fieldType != typeof(MonoBehaviour);
					bool serializedValue = fieldType.IsArray
						|| (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
						|| (fieldType.IsClass && fieldType.IsDefined(typeof(SerializableAttribute), false) && fieldType.GetConstructor(Type.EmptyTypes) != null && !typeof(Object).IsAssignableFrom(fieldType));
					if (fieldType == typeof(GameObject) || concreteComponent || serializedValue)
					{
						fields.Add(field);
					}
				}
			}
			cached = fields.ToArray();
			serializedFieldCache[type] = cached;
			return cached;
		}

		private static Component FindOnAncestors(Transform start, Type type)
		{
			for (Transform t = start; !ReferenceEquals(t, null); t = t.parent)
			{
				Component found = t.gameObject.FindComponent(type);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>A blank object standing in for one the scene or a prefab would hold; it grows components asked for.</summary>
		internal static GameObject CreatePlaceholder(string name, Transform parent)
		{
			GameObject go = new GameObject(name, ReferenceEquals(parent, null) || parent.gameObject.isAsset);
			go.isPlaceholder = true;
			Register(go);
			if (!ReferenceEquals(parent, null))
			{
				go.transform.SetParent(parent, false);
			}
			return go;
		}

		#endregion

		#region Web requests

		/// <summary>Sends a request to the registered transport: the reply bytes, or an error.</summary>
		internal static byte[] Fetch(string url, IDictionary<string, string> fields, out string error)
		{
			foreach (KeyValuePair<string, Func<string, IDictionary<string, string>, byte[]>> transport in transports)
			{
				if (url != null && url.StartsWith(transport.Key, StringComparison.Ordinal))
				{
					try
					{
						error = null;
						return transport.Value(url, fields ?? new Dictionary<string, string>()) ?? new byte[0];
					}
					catch (Exception e)
					{
						error = e.Message;
						return null;
					}
				}
			}
			error = "Cannot resolve destination host";
			return null;
		}

		#endregion
	}
}
