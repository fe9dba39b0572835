// Stands in for the UI toolkit's UILabel: a text widget. It keeps its text and text settings;
// nothing is drawn.
using UnityEngine;

/// <summary>
/// A widget that shows a text.
/// </summary>
public class UILabel : UIWidget
{
    /// <summary>What the label does with a text larger than its size.</summary>
    public enum Overflow
    {
        ShrinkContent,
        ResizeFreely,
    }

    private string mText = "";
    private Overflow mOverflow = Overflow.ShrinkContent;
    private int mMaxLineCount = 0;
    private Vector2 mEffectDistance = Vector2.one;

    public string text
    {
        get { return mText; }
        set { mText = value; }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set { mOverflow = value; }
    }

    /// <summary>Lines the text may take; 0 is any number.</summary>
    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set { mMaxLineCount = value; }
    }

    /// <summary>Offset of the shadow or outline effect, in pixels.</summary>
    public Vector2 effectDistance
    {
        get { return mEffectDistance; }
        set { mEffectDistance = value; }
    }

    /// <summary>
    /// Makes the box colliders on this object, if any, cover the label's size.
    /// </summary>
    public void ResizeCollider()
    {
        foreach (BoxCollider box in GetComponents<BoxCollider>())
        {
            box.size = new Vector3(width, height, 0f);
        }
    }
}
