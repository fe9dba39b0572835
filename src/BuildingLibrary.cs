/*
 * Holds the library's object lists for inspector assignment, a static instance, and an info
 * display created from a prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingLibrary : BuildingMoveable
{
    [SerializeField] private UIObjectInfoDisplay interfacePositionInfoDisplayPrefab;

    [SerializeField] public List<GameObject> Spheres = new List<GameObject>();

    [SerializeField] public List<GameObject> WoodStars = new List<GameObject>();

    [SerializeField] public List<GameObject> BronzeStars = new List<GameObject>();

    [SerializeField] public List<GameObject> SilverStars = new List<GameObject>();

    [SerializeField] public List<GameObject> GoldStars = new List<GameObject>();

    public static BuildingLibrary Instance { get; set; }

    public UIObjectInfoDisplay InterfacePositionInfoDisplay { get; private set; }

    /// <summary>
    /// Creates the display only once. Later LateStart calls reuse the same one.
    /// </summary>
    public override void LateStart()
    {
        if (InterfacePositionInfoDisplay == null)
        {
            InterfacePositionInfoDisplay = UIObjectInfoDisplay.CreateNewInfoDisplay(
                interfacePositionInfoDisplayPrefab, transform
            );
        }
    }

    /// <summary>
    /// Each library that wakes replaces the static instance, so the last one awake is the one
    /// returned.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }
}
