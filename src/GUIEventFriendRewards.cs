using UnityEngine;
using System;
using System.Collections.Generic;
using Alvario.Languages;
using UnityEngine.Analytics;

/// <summary>
/// This class provides the logic for the GUI-Element "GUIEventFriendRewards".
/// </summary>
public class GUIEventFriendRewards : GUIBase
{
    #region UnityEditor Variables

    /// <summary>
    /// The prefab to instantiate the milestone elements.
    /// </summary>
    [SerializeField] private GUIEventFriendRewardsMilestoneElement milestoneElementPrefab;

    /// <summary>
    /// The bar to display the points and the milestones of the event.
    /// </summary>
    [SerializeField] private UISimpleBar bar;

    /// <summary>
    /// The card elements to display the rewards.
    /// </summary>
    [SerializeField] private List<GUIEventFriendRewardCardElement> cardElements;

    /// <summary>
    /// Holds the reward possibilities.
    /// </summary>
    [SerializeField] private List<GUIFriendRewards.FriendRewardPossibilities> rewardPossibilities;

    /// <summary>
    /// The label to display the amount of points the player reached.
    /// </summary>
    [SerializeField] private UILabel labelPoints;

    /// <summary>
    /// The sprite to display the icon of the event while it's active.
    /// </summary>
    [SerializeField] private UISprite spriteIcon;

    #endregion

    /// <summary>
    /// The reward event this GUI is about.
    /// </summary>
    private EventManager.FriendRewardEvent friendRewardEvent;

    /// <summary>
    /// The last clicked card.
    /// </summary>
    private GUIFriendRewardCardElement lastClickedCard;

    /// <summary>
    /// If the player already got info about this event.
    /// </summary>
    private bool alreadyShownInfo;

    /// <summary>
    /// The instantiated milestone elements.
    /// </summary>
    private List<GUIEventFriendRewardsMilestoneElement> instantiatedMilestoneElements = new List<GUIEventFriendRewardsMilestoneElement>();

    /// <summary>
    /// Shows the event and restores flipped cards and bar progress. It needs at least one reward
    /// level, a rewardPossibilities slot for every reward, and an unturned card for every opened
    /// reward.
    /// </summary>
    public void Initialize(EventManager.FriendRewardEvent friendRewardEvent)
    {
        this.friendRewardEvent = friendRewardEvent;

        Open();

        UIAtlas atlas = EventManager.GetEventAtlas(friendRewardEvent);

        // display icon
        spriteIcon.atlas = atlas;

        // initialize GUIs
        ((GUIEventFriendRewardsInfo)GameManager.GetGUIElement(typeof(GUIEventFriendRewardsInfo))).Initialize(atlas);
        ((GUIBuyFriendReward)GameManager.GetGUIElement(typeof(GUIBuyFriendReward))).SetEventAtlas(atlas);

        // initialize card elements
        foreach(GUIEventFriendRewardCardElement cardElement in cardElements)
        {
            // Sprites are set first, then Reset puts each card face down before the opened rewards
            // are turned again below.
            cardElement.SetSprites(atlas, "CardEvent", "CardOpenEvent");
            cardElement.Reset();
        }

        // Slots match rewards by index. Opened rewards go to the first unturned cards in list
        // order, not necessarily the card that was clicked back then.
        for (int i = 0; i < friendRewardEvent.Rewards.Count; i++)
        {
            FriendRewardManager.Reward reward = friendRewardEvent.Rewards[i];
            // The slot keeps the reward ID so UpdateDisplay can find it when a flip result
            // arrives.
            rewardPossibilities[i].ID = reward.ID;
            rewardPossibilities[i].LabelAmount.text = reward.Amount.ToString();
            AtlasManager.SetIconAtlas(FriendRewardManager.GetIconNameFromRewardID(reward.ItemID), ref rewardPossibilities[i].SpriteIcon);
            rewardPossibilities[i].SpriteOpened.gameObject.SetActive(reward.Opened);
            rewardPossibilities[i].SpriteCheck.gameObject.SetActive(reward.Opened);

            // turn card if it was already turned
            if (reward.Opened == true)
                cardElements.Find(obj => obj.IsTurned == false).TurnCard(reward.ItemID, reward.Amount);
        }

        float currentBarMaxSize = bar.SizeMax.x;
        // Each level gets an equal step. For example, a bar of 600 with 3 levels gives 200.
        float distanceBetweenMilestones = currentBarMaxSize / friendRewardEvent.RewardLevels.Count;
        // max amount of points for this event
        int maxPoints = friendRewardEvent.RewardLevels[friendRewardEvent.RewardLevels.Count - 1];
        // points to show on the bar (set to max points if the player already reached the last milestone)
        int visiblePoints = Mathf.Min(friendRewardEvent.Points, maxPoints);
        
        // Milestone elements are reused, and new ones are only created when the event has more
        // levels than any earlier call.
        for (int i = 0; i < friendRewardEvent.RewardLevels.Count; i++)
        {
            GUIEventFriendRewardsMilestoneElement milestoneElement;
            if (i >= instantiatedMilestoneElements.Count)
            {
                milestoneElement = Instantiate(milestoneElementPrefab.gameObject).GetComponent<GUIEventFriendRewardsMilestoneElement>();
                milestoneElement.transform.parent = bar.transform;
                milestoneElement.transform.localScale = Vector3.one;
                instantiatedMilestoneElements.Add(milestoneElement);
            }
            else
            {
                milestoneElement = instantiatedMilestoneElements[i];
            }

            // Milestone i sits at the end of its step, (i + 1) * step, at a fixed height of 13.
            milestoneElement.transform.localPosition = new Vector3((i + 1) * distanceBetweenMilestones, 13f, 0f);
            milestoneElement.Initialize(friendRewardEvent.RewardLevels[i], friendRewardEvent.Points);
        }

        bar.MaxValue = currentBarMaxSize;
        labelPoints.text = friendRewardEvent.Points.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

        // Finds the first level not above Points, so a level exactly equal to Points counts as the
        // current target. For example, with levels 100, 250, 500, step 200 and 175 points: index
        // 1, threshold 100, so 200 + 75 / 150 * 200 = 300.
        int milestoneIndex = friendRewardEvent.RewardLevels.FindIndex(obj => obj >= friendRewardEvent.Points);
        if (milestoneIndex < 0)
        {
            // Player reached the last milestone
            bar.CurrentValue = currentBarMaxSize;
        }
        else
        {
            float heightAtCurrentLevel = milestoneIndex * distanceBetweenMilestones;
            int milestoneThreshold = milestoneIndex > 0 ? friendRewardEvent.RewardLevels[milestoneIndex - 1] : 0;
            bar.CurrentValue = heightAtCurrentLevel + (visiblePoints - milestoneThreshold) / (float)(friendRewardEvent.RewardLevels[milestoneIndex] - milestoneThreshold) * distanceBetweenMilestones;
        }

        // The info popup opens only on the first Initialize of this instance. The flag lives only
        // in this object's memory.
        if (alreadyShownInfo == false)
        {
            alreadyShownInfo = true;
            GameManager.GetGUIElement(typeof(GUIEventFriendRewardsInfo)).Open();
        }
    }

    /// <summary>
    /// Updates the displayed reward.
    /// </summary>
    /// <param name="reward">The reward flipped.</param>
    public void UpdateDisplay(FriendRewardManager.Reward reward)
    {
        // Looks up the slot by the ID stored in Initialize.
        GUIFriendRewards.FriendRewardPossibilities possibilities = rewardPossibilities.Find(obj => obj.ID == reward.ID);
        possibilities.SpriteOpened.gameObject.SetActive(true);
        possibilities.SpriteCheck.gameObject.SetActive(true);

        // Requires lastClickedCard to have been set by an earlier TurnCard call with a card.
        if (lastClickedCard.IsTurned == false)
        {
            lastClickedCard.TurnCard(reward.ItemID, reward.Amount);
        }
    }

    /// <summary>
    /// Request to turn a card.
    /// </summary>
    /// <param name="withDiamonds">True if diamonds should be use, else false.</param>
    /// <param name="card">The card turned.</param>
    public void TurnCard(bool withDiamonds, GUIFriendRewardCardElement card = null)
    {
        // A call without a card keeps the previously clicked card as the one UpdateDisplay turns.
        if (card != null)
            lastClickedCard = card;

        // No card is turned here; UpdateDisplay turns it.
        NetworkRequests.TurnEventFriendRewardCard(friendRewardEvent.ID, withDiamonds);
    }

    /// <summary>
    /// Collect all cards and close the GUI.
    /// </summary>
    public void OnClickCollect()
    {
        // Nothing happens when Rewards is null.
        if (friendRewardEvent.Rewards != null)
        {
            int revealedCardsAmount = friendRewardEvent.Rewards.FindAll(obj => obj.Opened).Count;

            if (revealedCardsAmount > 0)
            {
                // The index of the next milestone which would be unlocked if the player would reach it. This equals
                // the amount of cards the player may reveal.
                int milestoneIndexNext = friendRewardEvent.RewardLevels.FindIndex(obj => obj > friendRewardEvent.Points);

                // The player reached all milestones, so every milestone grants a card.
                if (milestoneIndexNext == -1)
                    milestoneIndexNext = friendRewardEvent.RewardLevels.Count;

                // This comparison uses >, so points equal to a level count that level as earned.
                // For example, levels 100, 250, 500 with 300 points give index 2, meaning two
                // cards. With 2 opened it accepts at once; with 1 it asks first.
                if (revealedCardsAmount >= milestoneIndexNext)
                {
                    AcceptEventFriendRewards();
                }
                else
                {
                    PopupManager.ChangePopupNumber(1);
                    // The Yes button names AcceptEventFriendRewards as a string, so renaming that
                    // method breaks the button.
                    PopupManager.NewPopup(TranslationManager.GetTranslation("friendRewards_warningCardsLeft"),
                        new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "AcceptEventFriendRewards"),
                        new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty));
                    PopupManager.ChangePopupNumber(0);
                }
            }
            else
            {
                // With no card revealed, only a notice is shown and nothing is accepted.
                PopupManager.NewPopup(TranslationManager.GetTranslation("friendRewards_warningNoReward"), TranslationManager.GetTranslation("Okay"));
            }
        }
    }

    /// <summary>
    /// Accepts the friend reward event settings and closes the gui.
    /// </summary>
    private void AcceptEventFriendRewards()
    {
        // Sends the accept request and closes without waiting for a reply.
        NetworkRequests.AcceptEventFriendRewards(friendRewardEvent.ID);
        Close();
    }
}
