// Part of the stand-in for the Unity engine: Resources and TextAsset. There are no asset files: a load gives a placeholder.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Every path gives a blank asset named after its last part, the same one each time: a
	/// placeholder prefab (which grows any component asked for), or an empty material, text or clip.
	/// </summary>
	public static class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(GameObject));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			bool prefab = systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance);
			string key = (prefab ? "prefab" : systemTypeInstance.FullName) + ":" + path;
			if (!loaded.TryGetValue(key, out Object asset) || asset == null)
			{
				string name = path.Substring(path.LastIndexOf('/') + 1);
				if (prefab)
				{
					asset = Engine.CreatePlaceholder(name, null);
				}
				else if (systemTypeInstance == typeof(Material))
				{
					asset = new Material(name);
				}
				else
				{
					asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
					asset.name = name;
				}
				loaded[key] = asset;
			}
			return asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : asset;
		}
	}

	public class TextAsset : Object
	{
		private readonly string content;

		public TextAsset() : this(string.Empty)
		{
		}

		public TextAsset(string text)
		{
			this.content = text;
		}

		public string text
		{
			get { return this.content; }
		}

		public byte[] bytes
		{
			get { return Encoding.UTF8.GetBytes(this.content); }
		}
	}
}
