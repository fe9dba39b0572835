// Part of the stand-in for the Unity engine: PlayerPrefs, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>Each key holds an int, a float or a string; every change is written to the file at once.</summary>
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";

		private static Dictionary<string, string[]> values;

		private static string loadedFrom;

		private static Dictionary<string, string[]> Values
		{
			get
			{
				string path = Path.Combine(Engine.PersistentDataPath, FileName);
				if (values == null || loadedFrom != path)
				{
					loadedFrom = path;
					values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path))
						: new Dictionary<string, string[]>();
				}
				return values;
			}
		}

		private static void Set(string key, string type, string value)
		{
			Values[key] = new[] { type, value };
			// Every set writes the whole file here. Unity writes only on Save or on quit.
			Save();
		}

		private static string Get(string key, string type)
		{
			return Values.TryGetValue(key, out string[] entry) && entry[0] == type ? entry[1] : null;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value = Get(key, "int");
			return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string value = Get(key, "float");
			return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
		}

		public static void SetString(string key, string value)
		{
			Set(key, "string", value);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, "string") ?? defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Engine.PersistentDataPath);
			File.WriteAllText(Path.Combine(Engine.PersistentDataPath, FileName), JsonSerializer.Serialize(Values));
		}
	}
}
