/// <summary>
/// A decoded JSON reply: a JsonObject or a JsonArray.
/// </summary>
public interface IJsonResult
{
    JsonObject ToObject();
}
