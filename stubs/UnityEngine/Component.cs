// Part of the stand-in for the Unity engine: Component and Behaviour, the parts a GameObject is made of.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject
		{
			get { return this.gameObjectValue; }
		}

		public Transform transform
		{
			get { return this.gameObjectValue.transform; }
		}

		/// <summary>
		/// Any string is accepted and compared as a tag here, while Unity raises an error for a tag
		/// the project does not define.
		/// </summary>
		public string tag
		{
			get { return this.gameObjectValue.tag; }
			set { this.gameObjectValue.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return this.gameObjectValue.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return this.gameObjectValue.GetComponent<T>();
		}

		public bool TryGetComponent<T>(out T component)
		{
			return this.gameObjectValue.TryGetComponent(out component);
		}

		public Component GetComponent(Type type)
		{
			return this.gameObjectValue.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return this.gameObjectValue.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return this.gameObjectValue.GetComponents<T>();
		}

		public Component[] GetComponents(Type type)
		{
			return this.gameObjectValue.GetComponents(type);
		}

		public T GetComponentInChildren<T>()
		{
			return this.gameObjectValue.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return this.gameObjectValue.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return this.gameObjectValue.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return this.gameObjectValue.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return this.gameObjectValue.GetComponentInParent<T>();
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			return this.gameObjectValue.GetComponentsInParent<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			this.gameObjectValue.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			this.gameObjectValue.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			this.gameObjectValue.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			this.gameObjectValue.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			this.gameObjectValue.BroadcastMessage(methodName, parameter, options);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return this.enabledValue; }
			set
			{
				if (this.enabledValue == value)
				{
					return;
				}
				this.enabledValue = value;
				if (this is MonoBehaviour behaviour)
				{
					Engine.RefreshBehaviour(behaviour);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return this.enabledValue && this.gameObjectValue.IsLive; }
		}
	}
}
