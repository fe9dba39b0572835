// Stands in for the UI toolkit's UITable: stacks its active children one below the other, in the
// order of their names, each taking the height of its widget.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places its active children, sorted by name, in one column: each one below the previous one,
/// by the previous one's widget height plus the padding.
/// </summary>
public class UITable : MonoBehaviour
{
    /// <summary>Space around each child, in pixels.</summary>
    public Vector2 padding = Vector2.zero;

    /// <summary>Set to lay the children out again on the next update.</summary>
    public bool repositionNow = false;

    private void Start()
    {
        Reposition();
    }

    private void LateUpdate()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>
    /// Places the active children, sorted by name, from top to bottom.
    /// </summary>
    public void Reposition()
    {
        List<Transform> children = UIGrid.ActiveChildrenByName(transform);

        float y = 0f;
        foreach (Transform child in children)
        {
            UIWidget[] widgets = child.GetComponents<UIWidget>();
            float height = widgets.Length > 0 ? widgets[0].height : 0f;
            child.localPosition = new Vector3(padding.x, y - padding.y, child.localPosition.z);
            y -= height + padding.y * 2f;
        }
    }
}
