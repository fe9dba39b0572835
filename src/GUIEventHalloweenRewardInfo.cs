/*
 * Opens the reward detail for one milestone of a collect event: a description, a reached or
 * not-reached line, and the rewards. Texts use guild-contest or regular translation keys depending
 * on the event type, and deco-tier or standard-tier wording depending on whether the milestone's
 * reward building has a shop entry. Rewards fill two fixed slot lists, small slots for reward
 * items and big slots for building, money and diamonds, and unused slots are hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Alvario;
using Alvario.Languages;
using UnityEngine;

public class GUIEventHalloweenRewardInfo : GUIBase
{
    [SerializeField]
    private UILabel labelHeader;
    [SerializeField]
    private UILabel labelRewardDescription;
    [SerializeField]
    private UILabel labelRewardInfo;
    [SerializeField]
    private List<GUIItemCount> rewardItemsBig;
    [SerializeField]
    private List<GUIItemCount> rewardItems;
    [SerializeField]
    private UISprite spriteCharacter;

    /// <summary> initialize layout </summary>
    public void Initialize(EventManager.CollectEvent collectEvent, EventManager.CollectEventMilestone collectEventMilestone)
    {        
        // get product item by given item id
        ProductionManager.Item item = ProductionManager.Items.Find(obj => obj.ItemID == collectEvent.ItemID);
        // Without the event's item nothing opens and no field changes.
        if (item == null)
        {
            return;
        }

        Open();

        // get shop entry by building id
        ShopManager.ShopEntry shopEntry = collectEventMilestone.RewardBuildingID > 0 ? ShopManager.ShopEntries.Find(obj => obj.BuildingID == collectEventMilestone.RewardBuildingID) : null;

        // shopEntry is looked up only when RewardBuildingID is positive, and it stays null if no
        // shop entry has that building; null selects the standard-tier texts below.
        string productName = TranslationManager.GetTranslation(item.Name);
        // Amount still missing for this milestone: 250 needed with 175 collected gives 75, while
        // zero or less counts as reached.
        int difference = collectEventMilestone.Amount - collectEvent.AmountCollected;

        if (shopEntry != null)
        {
            string rewardName = TranslationManager.GetTranslation(shopEntry.Name);

            if (collectEvent.Type == "guildcontest")
            {
                // N0 adds group separators for the culture taken from the system language, so 1000
                // shows as 1,000 in English.
                labelRewardDescription.text = TranslationManager.GetTranslation("eventGuildCollect_rewardInfo_rewardDecoTier").Replace("%%VARIABLE%%", collectEventMilestone.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage))).Replace("%%VARIABLE3%%", productName).Replace("%%VARIABLE4%%", rewardName);
            }
            else
            {
                labelRewardDescription.text = TranslationManager.GetTranslation("eventCollect_rewardInfo_rewardDecoTier").Replace("%%VARIABLE%%", collectEventMilestone.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage))).Replace("%%VARIABLE3%%", productName).Replace("%%VARIABLE4%%", rewardName);
            }
        }
        else
        {
            if (collectEvent.Type == "guildcontest")
            {
                labelRewardDescription.text = TranslationManager.GetTranslation("eventGuildCollect_rewardInfo_rewardStandardTier").Replace("%%VARIABLE%%", collectEventMilestone.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage))).Replace("%%VARIABLE3%%", productName);
            }
            else
            {
                labelRewardDescription.text = TranslationManager.GetTranslation("eventCollect_rewardInfo_rewardStandardTier").Replace("%%VARIABLE%%", collectEventMilestone.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage))).Replace("%%VARIABLE3%%", productName);
            }
        }
        
        // header
        labelHeader.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_overview_head");

        // not reached
        if (difference > 0)
        {
            if (collectEvent.Type == "guildcontest")
            {
                // The remaining amount is inserted without N0 formatting, unlike the milestone
                // amount above.
                labelRewardInfo.text = TranslationManager.GetTranslation("eventGuildCollect_rewardInfo_notReached").Replace("%%VARIABLE%%", difference.ToString()).Replace("%%VARIABLE3%%", productName);
            }
            else
            {
                labelRewardInfo.text = TranslationManager.GetTranslation("eventCollect_rewardInfo_notReached").Replace("%%VARIABLE%%", difference.ToString()).Replace("%%VARIABLE3%%", productName);
            }
        }
        // reached
        else 
        {
            if (collectEvent.Type == "guildcontest")
            {
                labelRewardInfo.text = TranslationManager.GetTranslation("eventGuildCollect_rewardInfo_reached").Replace("%%VARIABLE3%%", productName);
            }
            else
            {
                labelRewardInfo.text = TranslationManager.GetTranslation("eventCollect_rewardInfo_reached").Replace("%%VARIABLE3%%", productName);
            }

        }
        
        // If the milestone has no reward item list, the small slots keep whatever state they had
        // from before.
        if (collectEventMilestone.RewardItems != null)
        {
            // show / hide reward items
            for (int i = 0; i < rewardItems.Count; i++)
            {
                // Slots beyond the number of reward items are hidden, and reward items beyond the
                // number of slots are not shown.
                if (i < collectEventMilestone.RewardItems.Count)
                {
                    rewardItems[i].gameObject.SetActive(true);
                    rewardItems[i].Initialize(collectEventMilestone.RewardItems[i]);
                }
                else
                {
                    rewardItems[i].gameObject.SetActive(false);
                }
            }
        }

        // j is the next free big slot. Building, money and diamonds take slots in that order, so a
        // milestone with all three needs at least three big slots, and the loop below hides the
        // rest.
        int j = 0;
        if (shopEntry != null)
        {
            rewardItemsBig[j].gameObject.SetActive(true);
            rewardItemsBig[j].Initialize("Icon_b_" + collectEventMilestone.RewardBuildingID, TranslationManager.GetTranslation(shopEntry.Name));
            j++;
        }

        if (collectEventMilestone.RewardMoney > 0)
        {
            rewardItemsBig[j].gameObject.SetActive(true);
            rewardItemsBig[j].Initialize("upcoin", collectEventMilestone.RewardMoney.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + " " + TranslationManager.GetTranslation("money"));
            j++;
        }

        if (collectEventMilestone.RewardDiamonds > 0)
        {
            rewardItemsBig[j].gameObject.SetActive(true);
            // The singular key is used for exactly one diamond and the plural key otherwise.
            string diamonds = TranslationManager.GetTranslation(collectEventMilestone.RewardDiamonds > 1 ? "diamonds" : "diamond");
            rewardItemsBig[j].Initialize("Diamant", collectEventMilestone.RewardDiamonds.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + " " + diamonds);
            j++;
        }

        for (; j < rewardItemsBig.Count; j++)
        {
            rewardItemsBig[j].gameObject.SetActive(false);
        }

        // atlas holding event assets
        spriteCharacter.atlas = EventManager.GetEventAtlas(collectEvent);
    }
}
