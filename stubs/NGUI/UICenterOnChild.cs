// Stands in for the UI toolkit's UICenterOnChild: scrolls the scroll view above it so that one
// child sits in the middle of the view, then reports that the move has finished.
using UnityEngine;

/// <summary>
/// Centers the scroll view above it on a child: on <see cref="CenterOn"/>, or on the child
/// nearest to the middle when enabled or on <see cref="Recenter"/>. The middle of the view is
/// where the scroll view's own origin was at the start of its content. The move is made at once;
/// <see cref="onFinished"/> runs on the next update, when the toolkit's smooth scroll would be done.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnFinished();

    /// <summary>Called when the scroll view has reached the centered child.</summary>
    public OnFinished onFinished;

    private bool mFinishPending;

    private void OnEnable()
    {
        Recenter();
    }

    private void Update()
    {
        if (mFinishPending)
        {
            mFinishPending = false;
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    /// <summary>
    /// Centers the scroll view on the active child of this object nearest to the view's middle.
    /// </summary>
    public void Recenter()
    {
        UIScrollView scrollView = GetComponentInParent<UIScrollView>();
        if (scrollView == null)
        {
            return;
        }
        Transform view = scrollView.transform;
        Transform closest = null;
        float minDistance = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            Vector3 position = view.localPosition + OffsetInView(view, child);
            float distance = Vector3.Distance(position, scrollView.startPosition);
            if (distance < minDistance)
            {
                minDistance = distance;
                closest = child;
            }
        }
        if (closest != null)
        {
            CenterOn(closest);
        }
    }

    /// <summary>
    /// Moves the scroll view above this object so that <paramref name="target"/> is in its middle.
    /// </summary>
    public void CenterOn(Transform target)
    {
        UIScrollView scrollView = GetComponentInParent<UIScrollView>();
        if (scrollView == null || target == null)
        {
            return;
        }
        Transform view = scrollView.transform;
        view.localPosition = scrollView.startPosition - OffsetInView(view, target);
        mFinishPending = true;
    }

    /// <summary>
    /// Position of <paramref name="target"/> (below <paramref name="view"/>) relative to the view's
    /// origin, in the space of the view's parent.
    /// </summary>
    private static Vector3 OffsetInView(Transform view, Transform target)
    {
        Vector3 offset = Vector3.zero;
        for (Transform t = target; t != null && t != view; t = t.parent)
        {
            offset = Vector3.Scale(t.localScale, offset) + t.localPosition;
        }
        return Vector3.Scale(view.localScale, offset);
    }
}
