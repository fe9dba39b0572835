/*
 * Publishes the most recently started instance through the static Instance field.
 */
using UnityEngine;

public class BuildingWholesaleCustomer : Building
{
    public static BuildingWholesaleCustomer Instance;

    void Start()
    {
        Instance = this;
    }
}
