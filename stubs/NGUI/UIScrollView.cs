// Stands in for the UI toolkit's UIScrollView: a clipped area whose content is scrolled by moving
// the scroll view's object. It keeps where it started, to scroll back there.
using UnityEngine;

/// <summary>
/// A scrolled area. Scrolling moves this object; <see cref="ResetPosition"/> moves it back to
/// where it was when the scroll view woke up (the start of its content).
/// </summary>
public class UIScrollView : MonoBehaviour
{
    private Vector3 mStartPosition;

    /// <summary>Local position of the scroll view at the start of its content.</summary>
    internal Vector3 startPosition
    {
        get { return mStartPosition; }
    }

    private void Awake()
    {
        mStartPosition = transform.localPosition;
    }

    /// <summary>
    /// Scrolls back to the start of the content.
    /// </summary>
    public void ResetPosition()
    {
        transform.localPosition = mStartPosition;
    }
}
