using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// This class provides the logic for the GUI-Element "GUIEventGiftOverview".
/// </summary>
public class GUIEventGiftOverview : GUIBase
{
    #region UnityEditor Variables

    /// <summary>
    /// The sprite to display the current event character.
    /// </summary>
    [SerializeField] private UISprite spriteCharacter; 

    /// <summary>
    /// A list of labels to display the percentage value of the price discount if the event is active.
    /// </summary>
    [SerializeField] private List<UILabel> labelsDiscount;

    /// <summary>
    /// A list of all gift elements that are shown in the event over view.
    /// </summary>
    [SerializeField] private List<GUIEventGiftOverviewElement> eventGiftOverviewElements;

    /// <summary>
    /// The label to display the information that the event is not active anymore.
    /// </summary>
    [SerializeField] private UILabel labelInactiveInfo;

    #endregion

    /// <summary>
    /// The possible gifts atlas.
    /// </summary>
    private UIAtlas atlas;

    /// <summary>
    /// Initializes the gift event over view
    /// </summary>
    /// <param name="friendFarmPresents">The possible presents to give.</param>
    /// <param name="priceMulti">The discount on the prices of the presents.</param>
    public void Initialize(List<VisitFriendManager.FriendFarmPresent> friendFarmPresents, float priceMulti)
    {
        // Open is overridden below, so this also switches the player data bar to currency.
        Open();

        // Calculates the discount percentage and prints it out in the labels.
        int discount = Mathf.RoundToInt((1 - priceMulti) * 100);
        // priceMulti is the price factor, not the discount. For example, 0.75 shows 25%.
        labelsDiscount.ForEach(obj =>
        {
            obj.gameObject.SetActive(true);
            obj.text = discount + "%";
        });

        labelInactiveInfo.gameObject.SetActive(false);

        // Initializes all present slots.
        for (int i = 0; i < eventGiftOverviewElements.Count; i++)
        {
            // Slots beyond the number of presents are hidden. Presents beyond the number of slots
            // are not shown.
            if (i < friendFarmPresents.Count)
            {
                eventGiftOverviewElements[i].gameObject.SetActive(true);
                // An element can hide itself again inside Initialize when its reward is not found.
                eventGiftOverviewElements[i].Initialize(friendFarmPresents[i], priceMulti);
            }
            else
            {
                eventGiftOverviewElements[i].gameObject.SetActive(false);
            }
        }

        // The atlas loads only once per instance, and later calls reuse it.
        SetAtlas();
    }

    /// <summary>
    /// Initializes the GUI without any information.
    /// </summary>
    public void Initialize()
    {
        // Used when the event is not active: hides discount labels and presents and shows the
        // inactive notice.
        Open();

        labelsDiscount.ForEach(obj => obj.gameObject.SetActive(false));
        eventGiftOverviewElements.ForEach(obj => obj.gameObject.SetActive(false));

        labelInactiveInfo.gameObject.SetActive(true);

        SetAtlas();
    }

    /// <summary>
    /// Sets the atlas for this GUI.
    /// </summary>
    private void SetAtlas()
    {
        // If the resource is missing, atlas stays null and loading is tried again on the next
        // call, while the character sprite keeps its previous atlas.
        if (atlas == null)
        {
            GameObject atlasGameObject = (GameObject)Resources.Load("Interface/EventAtlas_Weihnachtsaktion 2018");
            if (atlasGameObject != null)
            {
                atlas = atlasGameObject.GetComponent<UIAtlas>();
                spriteCharacter.atlas = atlas;
                spriteCharacter.spriteName = "Eventpage_left";
            }
        }
    }

    /// <summary>
    /// Updates the player data GUI element to the coins/money display mode on open.
    /// </summary>
    public override void Open()
    {
        ((GUIPlayerData)GameManager.GetGUIElement(typeof(GUIPlayerData))).SetDisplayMode(GUIPlayerData.DisplayMode.Currency);
        // Every path that shows this screen passes through this override, so the shared
        // GUIPlayerData switches to currency.
        base.Open();
    }

    /// <summary>
    /// Updates the player data GUI to the nothing display mode on close.
    /// </summary>
    public override void Close()
    {
        ((GUIPlayerData)GameManager.GetGUIElement(typeof(GUIPlayerData))).SetDisplayMode(GUIPlayerData.DisplayMode.Nothing);
        // Closing always sets the player data bar to Nothing, whatever it showed before opening.
        base.Close();
    }
}
