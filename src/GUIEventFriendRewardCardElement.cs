using UnityEngine;

/// <summary>
/// This class provides the functionality for the card elements in the friend reward event.
/// </summary>
public class GUIEventFriendRewardCardElement : GUIFriendRewardCardElement
{
    #region UnityEditor Variables

    /// <summary>
    /// The sprite to show if the card is not flipped.
    /// </summary>
    [SerializeField] private UISprite spriteCardForeground;

    #endregion

    /// <summary>
    /// Sets the atlas and sprites for this card element.
    /// </summary>
    /// <param name="atlas"> The atlas to set for this element.</param>
    /// <param name="backgroundImage">The background image to set for this element.</param>
    /// <param name="foregroundImage">The foreground image to set for this element.</param>
    public void SetSprites(UIAtlas atlas, string backgroundImage, string foregroundImage)
    {
        // spriteBackground is inherited. Both faces take the same atlas, so both sprite names must
        // exist in it. GUIEventFriendRewards calls this before Reset.
        this.spriteBackground.atlas = atlas;
        this.spriteBackground.spriteName = backgroundImage;
        this.spriteCardForeground.atlas = atlas;
        this.spriteCardForeground.spriteName = foregroundImage;
    }

    /// <summary>
    /// Handles the click event for a friend reward card element.
    /// </summary>
    protected override void OnClick ()
    {
        ((GUIEventFriendRewards)GameManager.GetGUIElement(typeof(GUIEventFriendRewards))).TurnCard(false, this);
    }
}
