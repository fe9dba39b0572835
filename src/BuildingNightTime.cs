/// <summary>
/// Adds no members of its own, so it behaves exactly like Building.
/// </summary>
public class BuildingNightTime : Building
{
}
