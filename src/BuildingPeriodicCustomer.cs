/// <summary>
/// Stores itself in the static Instance on Start; the latest caller replaces it.
/// </summary>
public class BuildingPeriodicCustomer : Building
{
    public static BuildingPeriodicCustomer Instance;

    private void Start()
    {
        Instance = this;
    }
}
