// Stands in for the UI toolkit's UIDragDropItem: a UI item that can be dragged and dropped on a
// surface. The drag steps are virtual, for items that add their own behaviour.
using UnityEngine;

/// <summary>
/// A draggable item. A drag starts with <see cref="OnDragStart"/>, which starts the drag-drop
/// (<see cref="OnDragDropStart"/>); each move shifts the item (<see cref="OnDragDropMove"/>) and
/// the drop on a surface ends it (<see cref="OnDragDropRelease"/>), putting the item back.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
    /// <summary>Whether a drag moves a copy of the item rather than the item itself.</summary>
    public bool cloneOnDrag;

    private bool mDragging;
    private Vector3 mStartPosition;

    /// <summary>Starts dragging this item.</summary>
    protected virtual void OnDragStart()
    {
        if (!enabled || mDragging)
        {
            return;
        }
        OnDragDropStart();
    }

    /// <summary>The item is picked up: its place is remembered.</summary>
    protected virtual void OnDragDropStart()
    {
        mDragging = true;
        mStartPosition = transform.localPosition;
    }

    /// <summary>The item follows the pointer by <paramref name="delta"/>.</summary>
    protected virtual void OnDragDropMove(Vector3 delta)
    {
        transform.localPosition += delta;
    }

    /// <summary>The item is dropped on <paramref name="surface"/> and goes back to its place.</summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        mDragging = false;
        transform.localPosition = mStartPosition;
    }
}
