using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Reads JSON text into JsonObject / JsonArray trees. Integers are kept as long, other numbers as
/// double; strings, bools and null stay as they are.
/// </summary>
public static class Json
{
    public static IJsonResult Decode(string json)
    {
        // Date-like strings stay strings.
        using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
        {
            return (IJsonResult)ToValue(JToken.ReadFrom(reader));
        }
    }

    private static object ToValue(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                JsonObject obj = new JsonObject();
                foreach (JProperty property in ((JObject)token).Properties())
                {
                    obj[property.Name] = ToValue(property.Value);
                }
                return obj;
            case JTokenType.Array:
                JsonArray array = new JsonArray();
                foreach (JToken element in (JArray)token)
                {
                    array.Add(ToValue(element));
                }
                return array;
            default:
                return ((JValue)token).Value;
        }
    }
}
