/*
 * One slot of the multi-element special-offer layout: an icon, a label and a set of NPC objects
 * that GUISpecialOffer shows in place of the icon for servant rewards.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUISpecialOfferLayout1Element : MonoBehaviour 
{
    #region UI VARIABLES

    public UISprite SpriteIcon;
    public UILabel Label;
    [SerializeField]
    public List<GameObject> NPCsElements;
    #endregion

    #region METHODS

    /// <summary>
    /// A null or empty icon name keeps the current sprite, while the label text is set every time.
    /// </summary>
    public void Initialize(string iconName, string text)
    {
        if (!string.IsNullOrEmpty(iconName))
        {
            AtlasManager.SetIconAtlas(iconName, ref SpriteIcon);
        }

        Label.text = text;
    }

    #endregion
}
