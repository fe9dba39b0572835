// Part of the stand-in for the Unity engine: GameObject, its active state, components and lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds a scene object's transform, which is always the first component, along with its tag,
	/// active flag and component list, and hands lifecycle work to Engine. The public constructors
	/// register the object in the scene, SetActive has Engine refresh Awake, OnEnable and OnDisable
	/// down the hierarchy, and messages go through Engine.SendMessage.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		internal bool activeSelfValue = true;

		/// <summary>A prefab or loaded resource: not in the scene, gets no Awake or Update.</summary>
		internal bool isAsset;

		/// <summary>Stands in for a scene or prefab object that is not there; grows components asked for.</summary>
		internal bool isPlaceholder;

		internal bool dontDestroyOnLoad;

		/// <summary>Listed among the scene's objects.</summary>
		internal bool inScene;

		private string tagValue = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
			{
				this.AddComponent(type);
			}
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.isAsset = asset;
			Transform transform = new Transform();
			transform.gameObjectValue = this;
			this.components.Add(transform);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return (Transform)this.components[0]; }
		}

		/// <summary>
		/// Any int is stored here, where Unity accepts only layers 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return this.tagValue; }
			// Any string is accepted and CompareTag only compares strings, where Unity reports an
			// error for a tag not defined in the project.
			set { this.tagValue = value; }
		}

		public bool CompareTag(string tag)
		{
			return this.tagValue == tag;
		}

		#region Active state

		public bool activeSelf
		{
			get { return this.activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = this.transform.parent;
				return this.activeSelfValue && (ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy);
			}
		}

		/// <summary>In the scene and active: its behaviours live.</summary>
		internal bool IsLive
		{
			get { return !this.isAsset && !this.destroyed && this.activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (this.activeSelfValue == value)
			{
				return;
			}
			this.activeSelfValue = value;
			Engine.RefreshHierarchy(this);
		}

		#endregion

		#region Components

		public T AddComponent<T>() where T : Component
		{
			return (T)this.AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.gameObjectValue = this;
			this.components.Add(component);
			Engine.ComponentAdded(component);
			return component;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component component in this.components)
			{
				if (!component.destroyed && type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			object component = this.GetComponent(typeof(T));
			return component == null ? default(T) : (T)component;
		}

		/// <summary>Whether the object has such a component; a question, so a placeholder grows none.</summary>
		public bool TryGetComponent<T>(out T component)
		{
			object found = this.FindComponent(typeof(T));
			component = found == null ? default(T) : (T)found;
			return found != null;
		}

		public Component GetComponent(Type type)
		{
			Component component = this.FindComponent(type);
			// Unlike Unity, where GetComponent only looks, a placeholder here adds the missing
			// concrete component, unless IsOtherKindOf finds it already holds another kind of that
			// thing.
			if (component == null && this.isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !this.IsOtherKindOf(type))
			{
				component = this.AddComponent(type);
			}
			return component;
		}

		/// <summary>
		/// A placeholder that holds a component of one of the type's own base classes is another
		/// kind of that thing already, as a gift box is a building but no moveable one: it grows no
		/// second kind. The engine's and NGUI's classes do not count (tweens sit side by side).
		/// </summary>
		private bool IsOtherKindOf(Type type)
		{
			for (Type baseType = type.BaseType; baseType != null && baseType.Assembly != typeof(Component).Assembly && baseType.Assembly.GetName().Name != "NGUI"; baseType = baseType.BaseType)
			{
				if (this.FindComponent(baseType) != null)
				{
					return true;
				}
			}
			return false;
		}

		public Component GetComponent(string type)
		{
			foreach (Component component in this.components)
			{
				if (!component.destroyed && component.GetType().Name == type)
				{
					return component;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			this.CollectComponents(result);
			return result.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> result = new List<Component>();
			foreach (Component component in this.components)
			{
				if (!component.destroyed && type.IsInstanceOfType(component))
				{
					result.Add(component);
				}
			}
			return result.ToArray();
		}

		private void CollectComponents<T>(List<T> result)
		{
			foreach (Component component in this.components)
			{
				if (!component.destroyed && component is T t)
				{
					result.Add(t);
				}
			}
		}

		public T GetComponentInChildren<T>()
		{
			return this.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] found = this.GetComponentsInChildren<T>(includeInactive);
			// A placeholder stands for a whole prefab part: it grows what is asked of it.
			return found.Length > 0 ? found[0] : this.isPlaceholder ? this.GetComponent<T>() : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return this.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			this.CollectInChildren(result, includeInactive);
			return result.ToArray();
		}

		private void CollectInChildren<T>(List<T> result, bool includeInactive)
		{
			if (!includeInactive && !this.activeInHierarchy)
			{
				return;
			}
			this.CollectComponents(result);
			foreach (Transform child in this.transform.children.ToArray())
			{
				child.gameObject.CollectInChildren(result, includeInactive);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = this.transform; !ReferenceEquals(t, null); t = t.parent)
			{
				if (t.gameObject.activeInHierarchy)
				{
					foreach (Component component in t.gameObject.components)
					{
						if (!component.destroyed && component is T found)
						{
							return found;
						}
					}
				}
			}
			return default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			for (Transform t = this.transform; !ReferenceEquals(t, null); t = t.parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy)
				{
					t.gameObject.CollectComponents(result);
				}
			}
			return result.ToArray();
		}

		#endregion

		#region Messages

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, value, true, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Engine.SendMessage(this, methodName, parameter, parameter != null, options);
			foreach (Transform child in this.transform.children.ToArray())
			{
				child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			}
		}

		#endregion

		#region Find

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				string first = path.Split('/')[0];
				string rest = path.Substring(first.Length).TrimStart('/');
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (ReferenceEquals(go.transform.parent, null) && go.name == first && go.activeInHierarchy)
					{
						Transform found = rest.Length == 0 ? go.transform : go.transform.Find(rest);
						if (found != null && found.gameObject.activeInHierarchy)
						{
							return found.gameObject;
						}
					}
				}
				return null;
			}
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.tagValue == tag && go.activeInHierarchy)
				{
					result.Add(go);
				}
			}
			return result.ToArray();
		}

		#endregion
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
