using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// A decoded JSON object. The getters return null for a missing key and convert the stored value
/// otherwise (a number read as int or string, 0/1 read as bool...).
/// </summary>
public class JsonObject : Hashtable, IJsonResult
{
    public JsonObject ToObject()
    {
        return this;
    }

    public int? GetInt(string key)
    {
        object value = this[key];
        return value == null ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
    }

    public double? GetDouble(string key)
    {
        object value = this[key];
        return value == null ? (double?)null : Convert.ToDouble(value, CultureInfo.InvariantCulture);
    }

    public bool? GetBool(string key)
    {
        object value = this[key];
        return value == null ? (bool?)null : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
    }

    public string GetString(string key)
    {
        object value = this[key];
        return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public JsonObject GetObject(string key)
    {
        return (JsonObject)this[key];
    }

    public JsonArray GetArray(string key)
    {
        return (JsonArray)this[key];
    }
}
