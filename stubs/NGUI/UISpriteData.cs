// Stands in for the UI toolkit's UISpriteData: one sprite's entry in an atlas.
using System;

/// <summary>
/// A sprite of an atlas, known by its name.
/// </summary>
[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
}
