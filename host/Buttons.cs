using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The buttons a window's prefab would carry: each one's onClick calls a handler of the window
	/// by name through an NGUI EventDelegate. A button is wired the first time its handler is asked
	/// for: the window's own button field named after the handler (OnClickShop and buttonShop) when
	/// it has one and nothing else calls it yet, else a new button under the window. A popup's
	/// buttons are wired by the game itself and are found wherever they are.
	/// </summary>
	public static class Buttons
	{
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>Buttons a prefab wires to a handler of another name: the window type, then handler and button field in pairs.</summary>
		private static readonly Dictionary<Type, string[]> prefabButtons = new Dictionary<Type, string[]>
		{
			{ typeof(GUIRingMenuProduction), new[] { "OnClickCollect", "buttonProgressBar", "OnClickFinishInstant", "buttonInstantFinish", "OnClickAbort", "buttonAbortProduction" } },
			{ typeof(GUIVideoAds), new[] { "OnClickPlayVideo", "buttonPlay" } },
			{ typeof(GUIMessageMenu), new[] { "OnClickDeleteMessages", "ScrollViewButtonDeleteMessages" } },
		};

		/// <summary>The button calling the handler; of several (a calendar's doors) the one at index.</summary>
		public static UIButton For(MonoBehaviour target, string handler, int index = 0)
		{
			// A popup's button calls a handler of the window or manager that opened it.
			foreach (UIButton button in target.GetComponentsInChildren<UIButton>(true).Concat(UnityEngine.Object.FindObjectsOfType<UIButton>()))
			{
				if (button.onClick.Exists(call => call.target == target && call.methodName == handler) && index-- == 0)
				{
					return button;
				}
			}

			UIButton wired = FieldNamedAfter(target, handler) ?? NewButton(target, handler);
			wired.onClick.Add(new EventDelegate(target, handler));
			return wired;
		}

		/// <summary>
		/// The button field named after the handler; else the one field whose name starts with it
		/// (OnClickDeliver and buttonDeliverCustomer).
		/// </summary>
		private static UIButton FieldNamedAfter(MonoBehaviour target, string handler)
		{
			if (prefabButtons.TryGetValue(target.GetType(), out string[] pairs))
			{
				int index = Array.IndexOf(pairs, handler);
				if (index >= 0 && index % 2 == 0)
				{
					return (UIButton)target.GetType().GetField(pairs[index + 1], AnyInstance).GetValue(target);
				}
			}
			string name = Simplify(handler.StartsWith("OnClick") ? handler.Substring("OnClick".Length) : handler);
			List<UIButton> starting = new List<UIButton>();
			for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
				{
					if (field.GetValue(target) is UIButton button && button.onClick.Count == 0 && Simplify(field.Name) == name)
					{
						return button;
					}
					if (field.GetValue(target) is UIButton other && other.onClick.Count == 0 && Simplify(field.Name).StartsWith(name))
					{
						starting.Add(other);
					}
				}
			}
			return starting.Count == 1 ? starting[0] : null;
		}

		private static string Simplify(string name)
		{
			string lower = name.ToLowerInvariant();
			foreach (string prefix in new[] { "button", "btn" })
			{
				if (lower.StartsWith(prefix))
				{
					return lower.Substring(prefix.Length);
				}
			}
			return lower;
		}

		private static UIButton NewButton(MonoBehaviour target, string handler)
		{
			GameObject buttonObject = new GameObject(handler);
			buttonObject.transform.parent = target.transform;
			return buttonObject.AddComponent<UIButton>();
		}
	}
}
