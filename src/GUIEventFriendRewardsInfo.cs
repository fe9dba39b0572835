using UnityEngine;

/// <summary>
/// This class provides the logic for the GUI-Element "GUIEventFriendRewardsInfo".
/// </summary>
public class GUIEventFriendRewardsInfo : GUIBase
{
    #region UnityEditor Variables

    /// <summary>
    /// The sprite to display the current event character.
    /// </summary>
    [SerializeField] private UISprite spriteCharacter;

    /// <summary>
    /// The button to go into the shop.
    /// </summary>
    [SerializeField] private UIButton buttonShop;

    #endregion

    /// <summary>
    /// Initializes the gui.
    /// </summary>
    /// <param name="atlas">The atlas of the active event to display.</param>
    public void Initialize(UIAtlas atlas)
    {
        // Only the atlas changes. The sprite keeps its set name, which must exist in every event
        // atlas passed here.
        spriteCharacter.atlas = atlas;

        // Shop can only be opened from home island
        buttonShop.isEnabled = !GameManager.ActualVisitedFriendID.HasValue;
    }

    /// <summary>
    /// Handles open shop click event.
    /// </summary>
    public void OnClickShop()
    {
        // Closes this info, opens the shop on its event tab, then closes the friend rewards screen
        // as well.
        Close();
        ShopManager.Initialize(ShopManager.ShopTab.Event);
        GameManager.GetGUIElement(typeof(GUIEventFriendRewards)).Close();
    }
}
