using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// A decoded JSON array; elements are JsonObject, JsonArray, string, long, double, bool or null.
/// </summary>
public class JsonArray : ArrayList, IJsonResult
{
    /// <summary>
    /// An array is no object: this throws InvalidCastException.
    /// </summary>
    public JsonObject ToObject()
    {
        throw new InvalidCastException("A JSON array is not a JSON object.");
    }

    public int? GetInt(int index)
    {
        object value = this[index];
        return value == null ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
    }

    public JsonObject GetObject(int index)
    {
        return (JsonObject)this[index];
    }
}
