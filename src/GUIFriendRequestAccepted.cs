/*
 * Each time it opens, the notice puts the related player's name into the %%VARIABLE%% slot of its
 * text and sets the icon to that player's Kunde_ avatar sprite.
 */
using UnityEngine;

public class GUIFriendRequestAccepted : GUIBase
{
    [SerializeField]
    private UILabel labelDescription;

    [SerializeField]
    private UISprite spriteIcon;

    public override void Open()
    {
        base.Open();
        this.labelDescription.text = TranslationManager.GetTranslation("relations_popup_friendRequestAccepted").Replace("%%VARIABLE%%", RelationsManager.ActualChosenRelatedPlayer.Name);
        AtlasManager.SetIconAtlas("Kunde_" + RelationsManager.ActualChosenRelatedPlayer.Avatar, ref this.spriteIcon);
    }
}
