/// <summary>
/// The wholesale customer's ship. It sails as the customer plane flies: it waits at home (the end
/// of the leave route), sails the arrive route to its anchorage, and the leave route home again, on
/// the routes its prefab holds.
/// </summary>
public class Ship : PlaneDisplay
{
}
