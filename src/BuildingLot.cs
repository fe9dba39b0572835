/*
 * Keeps a static list of building lots, one entry per BuildingID. A lot can hide itself and its
 * linked objects, and all registered lots can be shown again in one call.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingLot : Building
{
    public int BuildingID;
    public Vector3 BuildingPosition;
    public GameObject[] ObjectsToDeactivate;

    /// <summary>
    /// The list is static, so it spans all lots and is only ever added to here.
    /// </summary>
    public static List<BuildingLot> BuildingLots = new List<BuildingLot>();

    void Start()
    {
        // A lot whose BuildingID is already in the list is not added, so the first lot registered
        // with an ID is the one that reset and lookups see.
        if (!BuildingLots.Exists(obj => obj.BuildingID == BuildingID))
        {
            BuildingLots.Add(this);
        }
    }

    /// <summary>
    /// Reactivates every registered lot and each of its linked objects, reversing Deactivate.
    /// </summary>
    public static void ResetBuildingLot()
    {
        foreach (var buildingLot in BuildingLots)
        {
            buildingLot.gameObject.SetActive(true);
            for (int i = 0; i < buildingLot.ObjectsToDeactivate.Length; i++)
            {
                if (buildingLot.ObjectsToDeactivate != null)
                {
                    buildingLot.ObjectsToDeactivate[i].SetActive(true);
                }
            }
        }
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
        for (int i = 0; i < ObjectsToDeactivate.Length; i++)
        {
            if (ObjectsToDeactivate != null)
            {
                ObjectsToDeactivate[i].SetActive(false);
            }
        }
    }
}
