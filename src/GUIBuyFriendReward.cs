using UnityEngine;
using Alvario.Languages;

/// <summary>
/// Offer to turn one more reward card for diamonds, for the friend-heart cards or the cards of a
/// friend-reward event. The event page passes the price; the friend-heart price comes from
/// FriendRewardManager.
/// </summary>
public class GUIBuyFriendReward : GUIBase
{
    [SerializeField]
    private UILabel labelCost;

    [SerializeField]
    private UISprite spriteCard;

    [SerializeField]
    private UISprite spriteEventCard;

    private int coinsPrice;

    private bool isEventCard;

    /// <summary>
    /// Without a price (-1) the window is for the friend-heart cards.
    /// </summary>
    public void Initialize(int coinsPrice = -1)
    {
        this.isEventCard = coinsPrice >= 0;
        this.coinsPrice = this.isEventCard ? coinsPrice : FriendRewardManager.TurnCardDiamondCost;

        Open();

        spriteCard.gameObject.SetActive(!isEventCard);
        spriteEventCard.gameObject.SetActive(isEventCard);

        labelCost.text = this.coinsPrice.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    /// <summary>
    /// The event card is drawn from the event's own atlas.
    /// </summary>
    public void SetEventAtlas(UIAtlas atlas)
    {
        spriteEventCard.atlas = atlas;
        spriteEventCard.spriteName = "CardEvent";
    }

    public void OnClickBuy()
    {
        Close();

        if (GameManager.Player.Coins < coinsPrice)
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
            return;
        }

        // The card clicked last is the one that turns when the reply arrives.
        if (isEventCard)
        {
            ((GUIEventFriendRewards)GameManager.GetGUIElement(typeof(GUIEventFriendRewards))).TurnCard(true);
        }
        else
        {
            NetworkRequests.TurnFriendRewardCard(true);
        }
    }
}
