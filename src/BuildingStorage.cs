using UnityEngine;

/// <summary>
/// Special functionality for silo (nahrung) and shelter (materialien).
/// </summary>
public class BuildingStorage : BuildingMoveable
{
    /// <summary>
    /// Reference to the silo buildings.
    /// </summary>
    public static BuildingStorage Silo { get; private set; }

    /// <summary>
    /// Reference to the shelter buildings.
    /// </summary>
    public static BuildingStorage Shelter { get; private set; }

    /// <summary>
    /// True, if the building is a silo, otherwise false because it is a shelter.
    /// </summary>
    public bool IsSilo;

    /// <summary>
    /// The interface prefab info display for the building.
    /// </summary>
    [SerializeField]
    private UIObjectInfoDisplay interfacePositionInfoDisplayPrefab;

    /// <summary>
    /// Property to acess the info display.
    /// </summary>
    public UIObjectInfoDisplay InterfacePositionInfoDisplay { get; private set; }

    /// <summary>
    /// Will be invoked after all buildings were loaded and the data is already provided.
    /// </summary>
    public override void LateStart()
    {
        // The info display is created only once, even if LateStart runs again.
        if (this.InterfacePositionInfoDisplay == null)
        {
            this.InterfacePositionInfoDisplay = UIObjectInfoDisplay.CreateNewInfoDisplay(this.interfacePositionInfoDisplayPrefab, this.transform, false, Vector2.zero, 0);
        }

        // The static Silo and Shelter each hold the last storage of that kind to run LateStart.
        if (this.IsSilo)
        {
            Silo = this;
        }
        else
        {
            Shelter = this;
        }
    }
}
