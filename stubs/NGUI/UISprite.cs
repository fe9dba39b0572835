// Stands in for the UI toolkit's UISprite: a widget that shows one named picture of an atlas. It
// keeps the atlas and the sprite name; nothing is drawn.
using UnityEngine;

/// <summary>
/// A widget showing the sprite <see cref="spriteName"/> of <see cref="atlas"/>.
/// </summary>
public class UISprite : UIWidget
{
    private UIAtlas mAtlas;
    private string mSpriteName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}
