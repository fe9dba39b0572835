// Stands in for the UI toolkit's UIAtlas: a texture holding many named sprites, with the list of
// their names.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sprites one atlas holds.
/// </summary>
public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
}
