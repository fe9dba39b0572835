/*
 * Lets the player pick up a placed building, drag it across the grid, rotate it and drop it again.
 * Select raises it, shows a tinted ground tile and the shared direction arrows, and saves the spot
 * to return to. Translate and Rotate change the data, and the tile colour shows whether the
 * footprint is free. Place lowers the building and sends the move to the server, while Cancel
 * restores the saved spot. IsValidPosition is static, so it can test a footprint without any
 * building instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingMoveable : Building
{
    public List<Transform> Models;
    /// <summary>
    /// Coords and rotation that Cancel restores; Initialize, Select and Place refresh them.
    /// </summary>
    private Vector2 lastValidPosition;
    private int lastValidRotation;
    private GameObject groundTile;
    /// <summary>
    /// Set by Select and cleared by Cancel; ShowSelectedBuildingAnimationCoroutine keeps looping
    /// only while it is true.
    /// </summary>
    private bool chosen;

    public override void Initialize(BuildingManager.BuildingData buildingData)
    {
        base.Initialize(buildingData);

        // The tile is created only once per instance, so a later Initialize reuses it; it sits
        // 0.025 below the building's origin and is scaled to Size.
        if (groundTile == null)
        {
            groundTile = Instantiate(BuildingManager.BuildingGroundTilePrefab);
            groundTile.transform.parent = transform;
            groundTile.transform.localPosition = Vector3.zero - new Vector3(0, 0.025f, 0);
            groundTile.transform.localScale = buildingData.Size;
        }

        // Where Cancel puts it back until it is selected or placed.
        lastValidPosition = data.Coords;
        lastValidRotation = data.Rotation;
        groundTile.gameObject.SetActive(false);
        PlaceBuildingArrows(false);
        UpdateMaterials(BuildingManager.Colors[0]);
    }

    public void UpdateData(BuildingManager.BuildingData newData)
    {
        // The incoming data keeps the current position and rotation, so only its other fields
        // replace the old ones before Place sends the move.
        newData.Coords = data.Coords;
        newData.Rotation = data.Rotation;
        data = newData;

        Place();
    }

    public void Select()
    {
        PlayTween();
        transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);
        lastValidPosition = data.Coords;
        lastValidRotation = data.Rotation;
        groundTile.gameObject.SetActive(true);
        PlaceBuildingArrows(true);
        UpdateMaterials(BuildingManager.Colors[1]);
        gameObject.layer = LayerMask.NameToLayer("SelectedBuilding");
        chosen = true;
    }

    public void Translate(Vector2 pos)
    {
        data.Coords = pos;
        UpdatePositionIngame();

        // The lift to 0.1 runs after UpdatePositionIngame, so the building stays raised while it
        // is dragged.
        transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);

        // Passing this instance keeps its own cells from counting as a clash; Colors[1] marks a
        // free footprint and Colors[2] a blocked one.
        if (IsValidPosition(pos, data.SizeWithRotation, this))
            UpdateMaterials(BuildingManager.Colors[1]);
        else
            UpdateMaterials(BuildingManager.Colors[2]);
    }

    public void Place()
    {
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        lastValidPosition = data.Coords;
        lastValidRotation = data.Rotation;

        // The request truncates coordinates to int, so (4.7, 2.2) is sent as 4 and 2.
        NetworkRequests.MoveBuilding(data.ID.Value, (int)data.Coords.x, (int)data.Coords.y, data.Rotation);
    }

    public void Rotate()
    {
        data.Rotation++;

        // Rotation cycles through 0..3: after 3 it becomes 4 and wraps to 0.
        if (data.Rotation > 3)
            data.Rotation = 0;

        UpdatePositionIngame();
    }

    public void Cancel()
    {
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        gameObject.layer = LayerMask.NameToLayer("Building");
        groundTile.gameObject.SetActive(false);
        PlaceBuildingArrows(false);
        UpdateMaterials(BuildingManager.Colors[0]);

        // Coords and rotation return to the values saved by the last Initialize, Select or Place;
        // clearing chosen afterwards ends the lift animation loop.
        data.Coords = lastValidPosition;
        data.Rotation = lastValidRotation;

        UpdatePositionIngame();

        chosen = false;
    }

    public virtual void Delete()
    {
        if (finishedDisplay)
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);

        NetworkRequests.DestroyBuilding(data.ID.Value);
    }

    private void UpdateMaterials(Color color)
    {
        var materials = groundTile.GetComponent<Renderer>().materials;

        for (int i = 0; i < materials.Length; i++)
            materials[i].color = color;

        groundTile.GetComponent<Renderer>().materials = materials;
    }

    private void PlaceBuildingArrows(bool active)
    {
        for (int i = 0; i < BuildingManager.BuildingArrows.Count; i++)
        {
            var arrow = BuildingManager.BuildingArrows[i];
            arrow.SetActive(active);

            if (active)
            {
                // The arrows are shared through BuildingManager and are reparented to whichever
                // building shows them; hiding them leaves their parent unchanged.
                arrow.transform.parent = transform;
                arrow.transform.localScale = Vector3.one;
                arrow.transform.eulerAngles = new Vector3(0, 90 * i, 0);

                // Arrow i is turned 90*i degrees and placed one Size step out: 0 toward +z, 1
                // toward +x, 2 toward -z, 3 toward -x. An arrow past index 3 is rotated but not
                // moved.
                switch (i)
                {
                    case 0:
                        arrow.transform.position = new Vector3(transform.position.x, 0, transform.position.z + data.Size.y);
                        break;

                    case 1:
                        arrow.transform.position = new Vector3(transform.position.x + data.Size.x, 0, transform.position.z);
                        break;

                    case 2:
                        arrow.transform.position = new Vector3(transform.position.x, 0, transform.position.z - data.Size.y);
                        break;

                    case 3:
                        arrow.transform.position = new Vector3(transform.position.x - data.Size.x, 0, transform.position.z);
                        break;
                }
            }
        }
    }

    public static bool IsValidPosition(Vector2 pos, Vector2 size, Building building = null)
    {
        if (IsInArea(pos, size))
        {
            var exists = BuildingManager.Buildings.Exists(obj =>
            {
                if (building == null || obj != building)
                {
                    // The cells of every other building are walked from its truncated Coords
                    // across SizeWithRotation, and any cell inside [pos, pos + size) is a clash.
                    // For example, pos (2,2) with size (2,2) covers x 2..3 and y 2..3, so a 1x1
                    // building at (3,3) makes the result false.
                    for (int x = (int)obj.Data.Coords.x; x < (int)obj.Data.Coords.x + (int)obj.Data.SizeWithRotation.x; x++)
                    {
                        for (int y = (int)obj.Data.Coords.y; y < (int)obj.Data.Coords.y + (int)obj.Data.SizeWithRotation.y; y++)
                        {
                            if (x >= pos.x && x < pos.x + size.x && y >= pos.y && y < pos.y + size.y)
                                return true;
                        }
                    }
                }

                return false;
            });

            return exists ? false : true;
        }

        return false;
    }

    private IEnumerator ShowSelectedBuildingAnimationCoroutine()
    {
        // The timer starts at -1.5, which gives a 1.5 s delay. It then bounces between 0 and 0.3,
        // stretching Y up to 1 + 0.15 / Size.x (1.05 for width 3) and back down. When chosen is
        // cleared, the loop ends and the scale resets.
        float timer = -1.5f;
        var factor = 1f;

        while (chosen)
        {
            timer += Time.deltaTime * factor;

            if (timer > 0f && timer < 0.3f)
                transform.localScale = new Vector3(1f, 1 + (timer * 0.5f / data.Size.x), 1f);
            else if (timer < 0f)
                factor = 1f;
            else if (timer > 0.3f)
                factor = -1f;

            yield return null;
        }

        transform.localScale = Vector3.one;
    }
}
