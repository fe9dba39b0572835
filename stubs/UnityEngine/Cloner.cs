// Part of the stand-in for the Unity engine: the copying behind Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Copies an object with its children and components. Components are copied field by field;
	/// references to objects inside the copied hierarchy point to the copies; lists, arrays,
	/// dictionaries and [Serializable] classes of the game are copied, not shared.
	/// </summary>
	internal static class Cloner
	{
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				return original.CloneShallow();
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Value is Component component && !(component is Transform))
				{
					CopyFields(pair.Key, component, component.GetType(), map);
				}
			}

			Transform transform = copy.transform;
			if (!ReferenceEquals(parent, null))
			{
				if (worldPositionStays && position == null)
				{
					transform.localPosition = source.transform.position;
					transform.localRotation = source.transform.rotation;
				}
				transform.SetParentInternal(parent, worldPositionStays);
			}
			if (position != null)
			{
				transform.position = position.Value;
				transform.rotation = rotation.Value;
			}
			Engine.SetAsset(copy, !ReferenceEquals(parent, null) && parent.gameObject.isAsset);
			Engine.RefreshHierarchy(copy);

			return original is Component ? (Object)map[original] : copy;
		}

		private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.activeSelfValue = source.activeSelfValue;
			copy.isPlaceholder = source.isPlaceholder;
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;

			Transform from = source.transform;
			Transform to = copy.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			map[from] = to;

			foreach (Component component in source.components)
			{
				if (component is Transform || component.destroyed)
				{
					continue;
				}
				Component clone = (Component)component.CloneShallow();
				clone.gameObjectValue = copy;
				if (clone is MonoBehaviour behaviour)
				{
					behaviour.ResetEngineState();
					Engine.Track(behaviour);
				}
				copy.components.Add(clone);
				map[component] = clone;
			}

			foreach (Transform child in from.children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParentInternal(to, false);
			}
			return copy;
		}

		/// <summary>Remaps every field the type declares below the engine's own component classes.</summary>
		private static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(AnyInstance))
				{
					if (field.IsLiteral || field.FieldType.IsPrimitive || field.FieldType == typeof(string))
					{
						continue;
					}
					object value = field.GetValue(source);
					if (value == null)
					{
						continue;
					}
					if (value is Delegate)
					{
						field.SetValue(target, null);
						continue;
					}
					object copied = Remap(value, map);
					if (!ReferenceEquals(copied, value))
					{
						field.SetValue(target, copied);
					}
				}
			}
		}

		private static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null)
			{
				return null;
			}
			if (map.TryGetValue(value, out object mapped))
			{
				return mapped;
			}
			if (value is Object)
			{
				return value;
			}
			Type type = value.GetType();
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Remap(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (object item in (IList)value)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			// Dictionaries are copied with their entries. Unity does not serialize them, so its
			// clone gets only what the field initializer gives.
			if (value is IDictionary dictionary && type.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (DictionaryEntry entry in dictionary)
				{
					copy.Add(Remap(entry.Key, map), Remap(entry.Value, map));
				}
				return copy;
			}
			// MemberwiseClone copies every field, private and [NonSerialized] ones too. A Unity
			// clone instead keeps initializer values for fields Unity does not serialize.
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !(value is Delegate))
			{
				object copy = memberwiseClone.Invoke(value, null);
				map[value] = copy;
				CopyFields(value, copy, type, map);
				return copy;
			}
			return value;
		}
	}
}
