// Stands in for the UI toolkit's UIWidget: the base of every drawn UI element (label, sprite,
// texture). It keeps its colour, size, depth and pivot; nothing is drawn.
using UnityEngine;

/// <summary>
/// A UI element with a colour, a size in pixels, a drawing depth and a pivot.
/// </summary>
public class UIWidget : MonoBehaviour
{
    /// <summary>Point of the widget that sits on its transform's position.</summary>
    public enum Pivot
    {
        Center,
        Bottom,
    }

    private Color mColor = Color.white;
    private Pivot mPivot = Pivot.Center;
    private int mWidth = 100;
    private int mHeight = 100;
    private int mDepth = 0;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    /// <summary>The colour's alpha.</summary>
    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }
}
