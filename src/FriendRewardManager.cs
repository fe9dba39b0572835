/*
 * Keeps the friend-reward state (heart count, reward cards, the diamond price to turn a card) and
 * runs the card-turning and reward-accepting flow. Initialize sends the data request, and
 * InitializeCallback stores the hearts and rewards and sets up the rewards GUI. TurnCardRequest
 * must come before TurnCardCallback, because the callback flips the card that the request
 * remembered. AcceptRewardsRequest compares the number of opened cards with the number of heart
 * levels reached. It then either sends the accept directly or first asks the player to confirm.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendRewardManager : MonoBehaviour
{
    public static FriendRewardManager Instance;
    [SerializeField]
    private AudioClip soundAcceptRewards;
    /// <summary>
    /// These are the heart thresholds; the first one means some reward is earned (HasEnoughHearts)
    /// and the last one means all rewards are earned (HasFullHearts).
    /// </summary>
    public static List<int> RewardLevels = new List<int>() { 8, 18, 32 };
    public static bool HasEnoughHearts { get { return HeartAmount >= RewardLevels[0]; } }
    public static bool HasFullHearts { get { return HeartAmount >= RewardLevels[RewardLevels.Count - 1]; } }
    public static List<Reward> Rewards { get; private set; }
    public static int HeartAmount { get; private set; }
    public static int TurnCardDiamondCost { get; private set; }
    /// <summary>
    /// Only one card is remembered, so a second request made before the callback replaces the first
    /// card.
    /// </summary>
    private static GUIFriendRewardCardElement lastClickedCard { get; set; }

    public static void Initialize()
    {
        NetworkRequests.GetFriendRewardData();
    }

    public static void InitializeCallback(int heartAmount, List<Reward> rewards)
    {
        FriendRewardManager.Rewards = rewards;
        FriendRewardManager.HeartAmount = heartAmount;
        ((GUIFriendRewards)GameManager.GetGUIElement(typeof(GUIFriendRewards))).Initialize();
    }

    public static void SetFriendHearts(int heartAmount)
    {
        HeartAmount = heartAmount;
        GameManager.UpdateSpecialOffersDisplay();
    }

    public static void TurnCardRequest(GUIFriendRewardCardElement card)
    {
        lastClickedCard = card;
        NetworkRequests.TurnFriendRewardCard(false);
    }

    public static void TurnCardCallback(int rewardID)
    {
        // An ID that matches no reward is ignored, and no card is flipped.
        Reward reward = Rewards.Find(obj => obj.ID == rewardID);
        if (reward != null)
        {
            reward.Opened = true;
            lastClickedCard.TurnCard(reward.ItemID, reward.Amount);
            ((GUIFriendRewards)GameManager.GetGUIElement(typeof(GUIFriendRewards))).ShowRewardPossibility(rewardID);
        }
    }

    public static void ShowOpenForDiamondsPopup(int cost)
    {
        TurnCardDiamondCost = cost;
        ((GUIBuyFriendReward)GameManager.GetGUIElement(typeof(GUIBuyFriendReward))).Initialize();
    }

    public static void AcceptRewardsRequest()
    {
        // Nothing happens if the reward data has not arrived yet.
        if (Rewards != null)
        {
            int openedRewards = Rewards.FindAll(obj => obj.Opened).Count;
            if (openedRewards > 0)
            {
                // The index of the first level above HeartAmount equals the number of levels
                // reached. With 20 hearts, the index is 2 (32 is the first level above), so 2
                // opened cards send at once and 1 card asks first. With 40 hearts, no level is
                // found, so 3 is used.
                int nextRewardLevelIndex = RewardLevels.FindIndex(obj => obj > HeartAmount);
                if (nextRewardLevelIndex == -1) // if doesnt exist
                    nextRewardLevelIndex = 3;
                if (openedRewards >= nextRewardLevelIndex)
                {
                    Instance.SendAcceptRewardsRequest();
                    return;
                }

                PopupManager.ChangePopupNumber(1);
                // The Yes button names the method by string, so renaming SendAcceptRewardsRequest
                // must also change this string.
                PopupManager.NewPopup(
                    TranslationManager.GetTranslation("friendRewards_warningCardsLeft"), 
                    new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), Instance, "SendAcceptRewardsRequest"),
                    new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty));
                PopupManager.ChangePopupNumber(0);
            }
            else
            {
                PopupManager.NewPopup(TranslationManager.GetTranslation("friendRewards_warningNoReward"), TranslationManager.GetTranslation("Okay"));
                return;
            }
        }
    }

    /// <summary>
    /// This is an instance method so the popup button can call it on Instance. It plays the sound,
    /// closes the rewards GUI and then sends the accept.
    /// </summary>
    public void SendAcceptRewardsRequest()
    {
        AudioManager.PlaySound(Instance.soundAcceptRewards, 1f);
        GameManager.GetGUIElement(typeof(GUIFriendRewards)).Close();
        NetworkRequests.AcceptFriendRewards();
    }

    public static string GetIconNameFromRewardID(int rewardID)
    {
        // Negative IDs map to fixed icon names, and any other ID is appended to "Icon_"; for
        // example, 12 gives "Icon_12".
        switch (rewardID)
        {
            case -3:
                return "Diamant";

            case -2:
                return "upcoin";

            case -1:
                return "Level";

            default:
                return "Icon_" + rewardID;
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    public class Reward
    {
        public int ID;
        public int ItemID;
        public int Amount;
        public bool Opened;
    }
}
