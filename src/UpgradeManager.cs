using System.Collections.Generic;

/// <summary>
/// Keeps the next upgrade of each building, as the server sends it, and runs the upgrade menu.
/// A building without an entry cannot be upgraded any further.
/// </summary>
public static class UpgradeManager
{
    /// <summary>
    /// What the next upgrade of a building costs. NewCapacity is set only for upgrades that raise
    /// a storage's capacity.
    /// </summary>
    public class Upgrade
    {
        public int BuildingID;
        public int Money;
        public int Coins;
        public List<ProductionManager.Item> Items;
        public int? NewCapacity;
    }

    private static List<Upgrade> upgrades = new List<Upgrade>();

    /// <summary>
    /// Null when the building has no further upgrade.
    /// </summary>
    public static Upgrade GetUpgrade(int buildingID)
    {
        return upgrades.Find(obj => obj.BuildingID == buildingID);
    }

    /// <summary>
    /// Replaces the upgrades of all buildings, as sent with the farm's buildings.
    /// </summary>
    public static void SetValues(List<Upgrade> upgrades)
    {
        UpgradeManager.upgrades = upgrades;
    }

    /// <summary>
    /// Replaces the upgrade of one building.
    /// </summary>
    public static void SetValues(Upgrade upgrade)
    {
        RemoveUpgrade(upgrade.BuildingID);
        upgrades.Add(upgrade);
    }

    /// <summary>
    /// The building has reached its last upgrade.
    /// </summary>
    public static void RemoveUpgrade(int buildingID)
    {
        upgrades.RemoveAll(obj => obj.BuildingID == buildingID);
    }

    /// <summary>
    /// Opens the upgrade menu for the selected building. Nothing opens when it has no upgrade
    /// left.
    /// </summary>
    public static void InitializeMenu()
    {
        Upgrade upgrade = GetUpgrade(GameManager.SelectedBuilding.Data.ID.Value);
        if (upgrade != null)
        {
            GameManager.GetGUIElement<GUIUpgradeMenu>().Initialize(upgrade, GameManager.SelectedBuilding.Data);
        }
    }

    public static void UpgradeBuildingRequest()
    {
        NetworkRequests.UpgradeBuilding(GameManager.SelectedBuilding.Data.ID.Value);
    }

    /// <summary>
    /// The building gets its new level, which is its number of production slots. A storage also
    /// gets its new capacity. An open ring menu is rebuilt to show the new slot.
    /// </summary>
    public static void UpgradeBuildingCallback(int buildingID, int upgradeLevel, int? capacity)
    {
        Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID.HasValue && obj.Data.ID.Value == buildingID);
        building.Data.Level = upgradeLevel;

        if (capacity.HasValue && building is BuildingStorage)
        {
            ProductionManager.SetStock(capacity.Value, ((BuildingStorage)building).IsSilo);
        }

        if (GameManager.ActualGameState == GameManager.GameState.Production || GameManager.ActualGameState == GameManager.GameState.Ponystable)
        {
            ProductionManager.InitializeRingMenu();
        }
    }
}
