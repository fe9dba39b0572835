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
                JsonObject jsonObject = new JsonObject();
                foreach (JProperty property in ((JObject)token).Properties())
                {
                    jsonObject[property.Name] = ToValue(property.Value);
                }
                return jsonObject;
            case JTokenType.Array:
                JsonArray jsonArray = new JsonArray();
                foreach (JToken element in (JArray)token)
                {
                    jsonArray.Add(ToValue(element));
                }
                return jsonArray;
            default:
                return ((JValue)token).Value;
        }
    }
}
