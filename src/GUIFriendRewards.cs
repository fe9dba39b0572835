/*
 * Fills the friend reward board. Initialize resets every card and fills one reward slot per
 * FriendRewardManager reward. It turns a fresh card for each reward already opened and shows one
 * heart per HeartAmount. ShowRewardPossibility marks a slot opened by reward ID, and accepting
 * hands off to FriendRewardManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alvario.Languages;

public class GUIFriendRewards : GUIBase
{
    public void Initialize()
    {
        Open();
        this.cardElements.ForEach(obj => obj.Reset());
        // rewardPossibilities is indexed in step with Rewards, so it needs at least Rewards.Count
        // entries.
        for (int i = 0; i < FriendRewardManager.Rewards.Count; i++)
        {
            FriendRewardManager.Reward _reward = FriendRewardManager.Rewards[i];
            this.rewardPossibilities[i].ID = _reward.ID;
            this.rewardPossibilities[i].LabelAmount.text = _reward.Amount.ToString();
            AtlasManager.SetIconAtlas(FriendRewardManager.GetIconNameFromRewardID(_reward.ItemID), ref this.rewardPossibilities[i].SpriteIcon);
            this.rewardPossibilities[i].SpriteOpened.gameObject.SetActive(_reward.Opened);
            this.rewardPossibilities[i].SpriteCheck.gameObject.SetActive(_reward.Opened);
            if (_reward.Opened)
            {
                // Opened rewards go, in reward order, onto the first card not yet turned, so there
                // must be at least as many cards as opened rewards.
                this.cardElements.Find(obj => !obj.IsTurned).TurnCard(_reward.ItemID, _reward.Amount);
            }
        }

        for (int i = 0; i < this.spriteHearts.Count; i++)
        {
            // Hearts below HeartAmount show; with HeartAmount 3 and five sprites, indices 0 to 2
            // are active.
            this.spriteHearts[i].gameObject.SetActive(i < FriendRewardManager.HeartAmount);
        }
    }

    public void ShowRewardPossibility(int id)
    {
        // Matches the ID copied from the reward in Initialize.
        FriendRewardPossibilities _friendRewardPossibility = this.rewardPossibilities.Find(obj => obj.ID == id);
        _friendRewardPossibility.SpriteOpened.gameObject.SetActive(true);
        _friendRewardPossibility.SpriteCheck.gameObject.SetActive(true);
    }

    public void OnClickAccept()
    {
        FriendRewardManager.AcceptRewardsRequest();
    }

    [Serializable]
    public class FriendRewardPossibilities
    {
        public int ID { get; set; }

        [SerializeField]
        public UILabel LabelAmount;

        [SerializeField]
        public UISprite SpriteOpened;

        [SerializeField]
        public UISprite SpriteIcon;

        [SerializeField]
        public UISprite SpriteCheck;
    }

    [SerializeField]
    private List<FriendRewardPossibilities> rewardPossibilities;

    [SerializeField]
    private List<GUIFriendRewardCardElement> cardElements = new List<GUIFriendRewardCardElement>();

    [SerializeField]
    private List<UISprite> spriteHearts = new List<UISprite>();
}
