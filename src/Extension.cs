using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Representation of different extensions on the main farm. There are walls, floor and the forest which can is enabled
/// or prohibited.
/// </summary>
public class Extension : MonoBehaviour
{
    /// <summary>
    /// The extension holds one plane which has a floor material and is the actual area of the place.
    /// </summary>
    public GameObject FloorObject;

    /// <summary>
    /// A plane with green texture on it for marking it as build mode field.
    /// </summary>
    public GameObject BuildModeObject;

    /// <summary>
    /// Plane of the forest
    /// </summary>
    public GameObject ForestObject;

    /// <summary>
    /// Each extension has 4 walls, on the 4 directions, called east, south, west and north. Each
    /// wall has one <see cref="GameObject"/> which is active if no adjacent extension is available/
    /// </summary>
    public List<GameObject> WallObjects;

    /// <summary>
    /// There is a button for each wall which can be pressed to unlock the extension. These buttons will be shown
    /// if additional coins are available and a neighbouring extension is unlocked.
    /// </summary>
    public List<GameObject> ExtensionButtons;

    /// <summary>
    /// Each of the four corners has a plane showing a transition between the 2 walls in this corner.
    /// </summary>
    public List<GameObject> EdgeObjects;

    /// <summary>
    /// Each extension has 2 crossing fences which visit the corners. These fences have to be activated and
    /// deactivated an behind as described in <see cref="SetEdgeForPosition(int)"/>.
    /// </summary>
    public List<GameObject> LineObjects;

    /// <summary>
    /// Stored data for the represented extension.
    /// </summary>
    public ExtensionManager.ExtensionData Data { get; set; }

    /// <summary>
    /// Returns true, if this extension is fully enabled.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            // Requires a BoxCollider on this object. The collider is what makes the extension
            // tappable.
            return this.GetComponent<BoxCollider>().enabled;
        }
        set
        {
            this.GetComponent<BoxCollider>().enabled = value;
        }
    }

    /// <summary>
    /// Initializes this extension.
    /// </summary>
    /// <param name="data">The underlying data for this extension.</param>
    public void Initialize(ExtensionManager.ExtensionData data)
    {
        // Centres the object on its area just below y = 0. Example: StartPos (10, 20) and Size (8,
        // 6) give (14, -0.01, 23).
        this.transform.position = new Vector3(data.StartPos.x + data.Size.x / 2f, -0.01f, data.StartPos.y + data.Size.y / 2f);
        this.gameObject.layer = LayerMask.NameToLayer("Building");
        // Random forest turn in steps of 90 degrees, from 0 to 270.
        ForestObject.transform.eulerAngles = new Vector3(270, 90 * UnityEngine.Random.Range(0, 4), 0);
        this.Data = data;
    }

    /// <summary>
    /// Sets up the correct appearance of this extension.
    /// </summary>
    public void SetAppearance()
    {
        // Owned extensions disable their collider, so they are no longer taps for purchase.
        if (Data.Owned)
        {
            // this is an already purchased extension, so we know we will only have the floor 
            this.IsEnabled = false;
            this.FloorObject.SetActive(true);
            this.ForestObject.SetActive(false);
        }
        else if (Data.Neighbours.Exists(obj => obj != null && obj.Owned))
        {
            // There are some neighbouring extensions which are already unlocked. The extension can only be
            // interacted with if it is purchasable.
            IsEnabled = Data.Purchasable;
            this.FloorObject.SetActive(false);
            this.ForestObject.SetActive(false);
        }
        else
        {
            // We have no floor, the forest plane is shown if there is no ruin.
            this.IsEnabled = false;
            this.FloorObject.SetActive(false);
            this.ForestObject.SetActive(Data.RuinIndex == 0);
        }

        // Indices 0 to 3 are the four sides. Neighbours, WallObjects and ExtensionButtons must all
        // use the same order.
        for (int i = 0; i < 4; i++)
        {
            // Sets up each wall.
            SetWallForPosition(i);
        }

        StartCoroutine(SetEdges());
    }

    /// <summary>
    /// This code will be executed after all extensions are instantiated. After that, the walls with the desired
    /// setting can be finished.
    /// </summary>
    /// <returns>Waits one frame, to be sure that the other extensiokns were set up.</returns>
    private IEnumerator SetEdges()
    {
        yield return null;

        for (int i = 0; i < 4; i++)
        {
            // Sets up edges (between 2 walls) and lines (between 2 edges).
            SetEdgeForPosition(i);
        }
    }

    /// <summary>
    /// Sets up the underlying wall (which value is given as a parameter).
    /// </summary>
    /// <param name="wallID">The underlying wall which should be set up.</param>
    private void SetWallForPosition(int wallID)
    {
        // The extension with ID 1 never gets walls, buttons, edges or lines, even when owned.
        if (Data.Owned && Data.ID != 1)
        {
            // Set the wall depending on the neighbouring extension (if it is owned by the player) and if it can be 
            // purchased.
            ExtensionManager.ExtensionData data = Data.Neighbours[wallID];
            // A wall is shown towards a missing or unowned neighbour. The buy button needs a
            // neighbour that exists, is not owned and is purchasable.
            WallObjects[wallID].SetActive(data == null || !data.Owned);
            ExtensionButtons[wallID].SetActive(data != null && !data.Owned && data.Purchasable);
        }
        else
        {
            // The extension is not part of the farm, we are hiding walls and buttons.
            WallObjects[wallID].SetActive(false);
            this.ExtensionButtons[wallID].SetActive(false);
        }
    }

    /// <summary>
    /// Sets up the underlying edge (between two walls, given as a parameter).
    /// </summary>
    /// <param name="edgeID">The given edge which should be set.</param>
    private void SetEdgeForPosition(int edgeID)
    {
        if (Data.Owned && Data.ID != 1)
        {
            // Checks if both walls have to be displayed to that corner. If this is fulfilled, the edge and the
            // (inner) fence lines are displayed.
            int neighbourEdgeID = edgeID == 3 ? 0 : edgeID + 1;
            if (WallObjects[edgeID].activeSelf && WallObjects[neighbourEdgeID].activeSelf)
            {
                EdgeObjects[edgeID].SetActive(true);
                LineObjects[edgeID].SetActive(true);
            }
            else
            {
                // Checks if only one wall is missing but the opposite extension is unlocked. If this is the case, the
                // line has to be displayed but the edge is still hidden.
                if (Data.Neighbours[neighbourEdgeID] != null && Data.Neighbours[neighbourEdgeID].Owned)
                {
                    if (Data.Neighbours[edgeID] == null || !Data.Neighbours[edgeID].Owned)
                    {
                        if (Data.Neighbours[neighbourEdgeID].Neighbours[edgeID] == null || !Data.Neighbours[neighbourEdgeID].Neighbours[edgeID].Owned)
                        {
                            LineObjects[edgeID].SetActive(true);
                            EdgeObjects[edgeID].SetActive(false);
                            return;
                        }
                    }
                }

                // Everything is hidden.
                EdgeObjects[edgeID].SetActive(false);
                LineObjects[edgeID].SetActive(false);
            }
        }
        else
        {
            // The extension is not part of the farm, we are setting everything inactive.
            EdgeObjects[edgeID].SetActive(false);
            LineObjects[edgeID].SetActive(false);
        }
    }

    /// <summary>
    /// Method for showing the extension when purchased.
    /// </summary>
    public void Show()
    {
        // Only the look and the Owned flag change here. Walls and edges are updated by
        // SetAppearance.
        IsEnabled = false;
        FloorObject.SetActive(true);
        ForestObject.SetActive(false);
        Data.Owned = true;
    }

    /// <summary>
    /// Activates the planes which shows, where the place is, so that the extension can be placed.
    /// </summary>
    /// <param name="buildModeActive">True, if the build mode planes should be shown.</param>
    public void SetBuildMode(bool buildModeActive)
    {
        BuildModeObject.SetActive(buildModeActive);
    }
}
