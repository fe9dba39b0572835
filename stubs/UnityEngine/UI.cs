// Part of the stand-in for the Unity engine: UnityEngine.UI (Button, Text, Toggle) and the UnityEvent they use. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			this.listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			this.listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			this.listeners.Clear();
		}

		/// <summary>
		/// Only listeners added in code are called, while Unity's UnityEvent also calls the
		/// persistent ones set up in the Inspector.
		/// </summary>
		public void Invoke()
		{
			foreach (UnityAction listener in this.listeners.ToArray())
			{
				listener();
			}
		}
	}

	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			this.listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			this.listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			this.listeners.Clear();
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> listener in this.listeners.ToArray())
			{
				listener(arg0);
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Text : MonoBehaviour
	{
		public string text { get; set; } = string.Empty;
	}

	public class Toggle : MonoBehaviour
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool isOnValue = true;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		/// <summary>A change raises onValueChanged.</summary>
		public bool isOn
		{
			get { return this.isOnValue; }
			set
			{
				if (this.isOnValue == value)
				{
					return;
				}
				this.isOnValue = value;
				this.onValueChanged.Invoke(value);
			}
		}
	}
}
