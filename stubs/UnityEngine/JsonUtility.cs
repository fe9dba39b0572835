// Part of the stand-in for the Unity engine: JsonUtility, handing on to System.Text.Json with fields included.
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

		public static T FromJson<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, Options);
		}

		public static string ToJson(object obj)
		{
			return obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), Options);
		}
	}
}
