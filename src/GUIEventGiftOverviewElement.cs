using UnityEngine;
using System;
using Alvario.Languages;

/// <summary>
/// This class provides the functionality for a gift element in the gift event over view.
/// </summary>
public class GUIEventGiftOverviewElement : MonoBehaviour
{

    #region UnityEditor Variables

    /// <summary>
    /// The label to display the name of the present.
    /// </summary>
    [SerializeField] private UILabel labelName;

    /// <summary>
    /// The icon of the present.
    /// </summary>
    [SerializeField] private UISprite spriteIcon;

    /// <summary>
    /// The label to display the amount of present that is rewarded.
    /// </summary>
    [SerializeField] private UILabel labelAmount;

    /// <summary>
    /// The label to display the new price after applying the discount.
    /// </summary>
    [SerializeField] private UILabel labelPrice;

    /// <summary>
    /// The label to display the old price without the discount.
    /// </summary>
    [SerializeField] private UILabel labelPriceOld;

    /// <summary>
    /// The icon of the payment currency.
    /// </summary>
    [SerializeField] private UISprite spritePriceIcon;

    /// <summary>
    /// The icon of the payment currency for the label with the old price.
    /// </summary>
    [SerializeField] private UISprite spritePriceOldIcon;

    #endregion

    /// <summary>
    /// A reference to the friend farm present shown in this slot.
    /// </summary>
    private VisitFriendManager.FriendFarmPresent friendFarmPresent;

    /// <summary>
    /// Initializes the gift element with all needed information.
    /// </summary>
    /// <param name="friendFarmPresent">The present to display in this element.</param>
    /// <param name="priceMulti">The discount multiplier applied to the price of the present.</param>
    public void Initialize(VisitFriendManager.FriendFarmPresent friendFarmPresent, float priceMulti)
    {
        // Kept for BuyPresent. It is stored before the type checks, so even a hidden element holds
        // it.
        this.friendFarmPresent = friendFarmPresent;

        // Prints information about the icon and name of the present in this element.
        // Checks for all different rewardTypes.
        // Hides the element when the presnet id is not valid.
        if (friendFarmPresent.RewardType == "items")
        {
            ProductionManager.Item item = ProductionManager.Items.Find(obj => obj.ItemID == friendFarmPresent.RewardID);
            if (item != null)
            {
                labelName.text = TranslationManager.GetTranslation(item.Name);
                AtlasManager.SetIconAtlas("Icon_" + item.ItemID, ref spriteIcon);
            }
            else
            {
                // Hiding here undoes the SetActive(true) done by GUIEventGiftOverview just before
                // this call.
                this.gameObject.SetActive(false);
            }
        }
        else if (friendFarmPresent.RewardType == "structure")
        {
            // Structures only match shop entries in Buildings, Decoration or Fields, so the same
            // BuildingID in another tab is not picked.
            ShopManager.ShopEntry entry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == friendFarmPresent.RewardID && (obj.Category == ShopManager.ShopTab.Buildings || obj.Category == ShopManager.ShopTab.Decoration || obj.Category == ShopManager.ShopTab.Fields));
            if(entry != null)
            {
                labelName.text = TranslationManager.GetTranslation(entry.Name);
                AtlasManager.SetIconAtlas("Icon_b_" + entry.BuildingID, ref spriteIcon);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
        else if (friendFarmPresent.RewardType == "toolbox")
        {
            // Toolboxes only match the Tools tab. Their icon uses the Icon_t_ prefix, while
            // structures use Icon_b_.
            ShopManager.ShopEntry entry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == friendFarmPresent.RewardID && obj.Category == ShopManager.ShopTab.Tools);
            if (entry != null)
            {
                labelName.text = TranslationManager.GetTranslation(entry.Name);
                AtlasManager.SetIconAtlas("Icon_t_" + entry.BuildingID, ref spriteIcon);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
        else if (friendFarmPresent.RewardType == "diamonds")
        {
            // Diamonds need no lookup, so this branch never hides the element.
            labelName.text = TranslationManager.GetTranslation("diamonds");
            AtlasManager.SetIconAtlas("Diamant", ref spriteIcon);
        }

        // Runs for every reward type. A type that matches no branch keeps the previous name and
        // icon. The amount text is set even when the label is hidden for an amount of 1.
        labelAmount.gameObject.SetActive(friendFarmPresent.RewardAmount > 1);
        labelAmount.text = "x" + friendFarmPresent.RewardAmount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

        // Calculates the prices shown in this element.
        // Checks for all different payment types.
        if (friendFarmPresent.CostMoney > 0)
        {
            // Any CostMoney above zero selects money. Only otherwise is CostDiamonds shown, even
            // when it is zero.
            AtlasManager.SetIconAtlas("upcoin", ref spritePriceIcon);
            AtlasManager.SetIconAtlas("upcoin", ref spritePriceOldIcon);

            labelPrice.text = friendFarmPresent.CostMoney.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            // The old price is rebuilt by dividing by the factor and rounding; for example, 750 at
            // 0.75 shows 1,000. [s] and [/s] are NGUI strikethrough markup.
            labelPriceOld.text = "[s]" + Mathf.Round(friendFarmPresent.CostMoney / priceMulti).ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "[/s]";
        }
        else
        {
            AtlasManager.SetIconAtlas("Diamant", ref spritePriceIcon);
            AtlasManager.SetIconAtlas("Diamant", ref spritePriceOldIcon);

            labelPrice.text = friendFarmPresent.CostDiamonds.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            labelPriceOld.text = "[s]" + Mathf.Round(friendFarmPresent.CostDiamonds / priceMulti).ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "[/s]";
        }
    }

    /// <summary>
    /// Gets called when the player clicks on the buy button with this present element.
    /// </summary>
    public void OnClickBuy()
    {
        // Gets the related player to check if he is a friend.
        RelationsManager.RelatedPlayer visitedFriend = RelationsManager.PlayersFriend.Find(obj => obj.ID == GameManager.ActualVisitedFriendID.Value);
        // The lookup above reads ActualVisitedFriendID.Value, which throws when no friend is being
        // visited. A visited player missing from PlayersFriend gets no popup.
        if (visitedFriend != null)
        {
            PopupManager.ChangePopupNumber(1);
            // The placeholders are the friend's name, the shown present name, the shown price text
            // and the currency word, so the popup matches the labels.
            string translatedConfirmText = TranslationManager.GetTranslation("friendPresent_confirm").Replace("%%VARIABLE1%%", visitedFriend.Name);
            translatedConfirmText = translatedConfirmText.Replace("%%VARIABLE2%%", labelName.text);
            translatedConfirmText = translatedConfirmText.Replace("%%VARIABLE3%%", labelPrice.text);
            translatedConfirmText = translatedConfirmText.Replace("%%VARIABLE4%%", friendFarmPresent.CostMoney > 0 ? TranslationManager.GetTranslation("money") : TranslationManager.GetTranslation("diamonds"));
            // The Yes button names BuyPresent as a string, so renaming that method breaks the
            // button.
            PopupManager.NewPopup(translatedConfirmText,
            new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "BuyPresent"),
            new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty));
            PopupManager.ChangePopupNumber(0);
        }
    }

    /// <summary>
    /// Method which gets called when the player confirms to buy the clicked present.
    /// </summary>
    public void BuyPresent()
    {
        // Do nothing if reward element isn't initialized.
        if (friendFarmPresent == null)
            return;

        // Prints out the no enough diamonds popup if the player does not have enough coins.
        if (friendFarmPresent.CostDiamonds > GameManager.Player.Coins)
        {

            // The diamond check runs first, so when both costs are set the money check is only
            // reached if it passes.
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
        // Prints out the no enough coins popup if the player does not have enough money.
        else if (friendFarmPresent.CostMoney > GameManager.Player.Money)
        {
            CoinConvertManager.InitializeRequest();
        }
        // Request to buy the present if the player has enough coins or money to do it.
        else
        {
            VisitFriendManager.GiveFriendPresentRequest(friendFarmPresent.ID);
        }
    }
}
