/// <summary>
/// Tags the server puts in the "response" key of its replies. The callbacks compare the tag with
/// nameof(...) of these values, so only their names matter.
/// </summary>
public enum GarrozaResponses
{
    buyExtension,
    extensionFail,
    destroyObstacle,
    destroyFail,
    renovatingSuccess,
    renovatingFail,
}
