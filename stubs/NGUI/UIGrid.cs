// Stands in for the UI toolkit's UIGrid: lays its active children out in cells of a fixed size, in
// the order of their names, row by row.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Places its active children on a grid of cellWidth x cellHeight cells, maxPerLine to a row
/// (0: one row), sorted by name.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    /// <summary>Cells in one row; 0 puts every child in one row.</summary>
    public int maxPerLine = 0;

    /// <summary>Set to lay the children out again on the next update.</summary>
    public bool repositionNow = false;

    private void Start()
    {
        Reposition();
    }

    private void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>
    /// Places the active children, sorted by name, from left to right and top to bottom.
    /// </summary>
    public void Reposition()
    {
        List<Transform> children = ActiveChildrenByName(transform);

        int x = 0;
        int y = 0;
        foreach (Transform child in children)
        {
            float depth = child.localPosition.z;
            child.localPosition = new Vector3(cellWidth * x, cellHeight * -y, depth);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }

    /// <summary>The active children sorted by name; the sort is stable, so equal names keep their order.</summary>
    internal static List<Transform> ActiveChildrenByName(Transform parent)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        return children.OrderBy(child => child.name, StringComparer.Ordinal).ToList();
    }
}
