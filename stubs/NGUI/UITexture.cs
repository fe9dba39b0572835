// Stands in for the UI toolkit's UITexture: a widget that shows a whole texture. It keeps the
// texture; nothing is drawn.
using UnityEngine;

/// <summary>
/// A widget showing <see cref="mainTexture"/>.
/// </summary>
public class UITexture : UIWidget
{
    private Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}
