/*
 * Drives one marketplace slot widget by switching its child objects between four layouts: a filled
 * or empty owned slot, a friend's wished item, an inactive slot, and a slot that shows a cost. The
 * Initialize variant that was called decides which state is stored in marketplaceSlot,
 * itemWishedByFriend, friendData and isFriendWish. OnClickActiveSlot later reads that state to
 * route a tap to wish fulfilment, a wish delivery request, product removal or product selection.
 * Every number is formatted with the "N0" pattern in the default culture for the device's system
 * language.
 */
using UnityEngine;

public class GUIMarketplaceSlotElement : MonoBehaviour {
    #region Variablen

    [SerializeField] private GameObject slotActive;
    [SerializeField] private GameObject slotUpgrade;
    [SerializeField] private UISprite slotInactive;

    [SerializeField] private GameObject spriteFulfilled;
    [SerializeField] private UISprite spriteStackyardPositive;
    [SerializeField] private UISprite spriteStackyardNegative;
    [SerializeField] private UISprite spriteIcon;
    [SerializeField] private UISprite spriteInsert;

    [SerializeField] private UILabel labelStackyard;
    [SerializeField] private UILabel labelPrice;
    [SerializeField] private UILabel labelSlotCost;
    [SerializeField] private UIButton buttonUpgrade;
    /// <summary>
    /// Set in the Inspector. On a delivered item it makes a tap request the wish item rather than
    /// start removal, and it is handed to the slot purchase window.
    /// </summary>
    [SerializeField] private bool isWishSlot;
    /// <summary>
    /// Both friend initializers set this to true, and while it is true OnClickActiveSlot takes the
    /// friend branch before checking anything else.
    /// </summary>
    [SerializeField] private bool isFriendWish;

    /// <summary>
    /// The owned slot being shown. It is null after InitializeEmptySlot, and OnClickActiveSlot and
    /// OnClickUpgradeSlot read it.
    /// </summary>
    private MarketplaceManager.MarketplaceSlot marketplaceSlot;
    /// <summary>
    /// Wish data handed to MarketplaceManager.FulfillFriendWish, together with friendData, when the
    /// slot is tapped in friend mode.
    /// </summary>
    private MarketplaceManager.FriendWishItem itemWishedByFriend;
    private MarketplaceManager.FriendWishes friendData;

    #endregion

    #region Methoden

    /// <summary>
    /// For a non-null slot this shows the active layer and fills it. For a null slot it only hides
    /// the fulfilled marker, and every other child keeps its previous visibility.
    /// </summary>
    public void Initialize(MarketplaceManager.MarketplaceSlot marketplaceSlot) {
        this.marketplaceSlot = marketplaceSlot;
        if (spriteFulfilled != null)
            spriteFulfilled.SetActive(false);

        if (marketplaceSlot != null) {
            slotActive.SetActive(true);

            if (slotUpgrade != null)
                slotUpgrade.SetActive(false);

            slotInactive.gameObject.SetActive(false);

            // Occupied slot: icon, price and positive stock sprite. With 1200 items in a 2000
            // capacity slot and an English culture, the stock label reads "1,200/2,000".
            if (marketplaceSlot.Item != null) {
                spriteIcon.gameObject.SetActive(true);
                spriteInsert.gameObject.SetActive(false);
                labelPrice.gameObject.SetActive(true);
                spriteStackyardPositive.gameObject.SetActive(true);
                spriteStackyardNegative.gameObject.SetActive(false);

                AtlasManager.SetIconAtlas("Icon_" + marketplaceSlot.Item.ID, ref spriteIcon);

                labelPrice.text = marketplaceSlot.Item.Price.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
                labelStackyard.text = marketplaceSlot.Item.Amount.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) +
                                      "/" + marketplaceSlot.Capacity.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

                // The fulfilled marker appears only when the stored item is flagged as delivered.
                if (spriteFulfilled != null)
                    spriteFulfilled.SetActive(marketplaceSlot.Item.IsDelivered);
            }
            else {
                // Empty slot: shows the insert sprite and the negative stock sprite, hides the
                // price, and the stock label reads "0/" followed by the capacity.
                spriteIcon.gameObject.SetActive(false);
                spriteInsert.gameObject.SetActive(true);
                labelPrice.gameObject.SetActive(false);
                spriteStackyardPositive.gameObject.SetActive(false);
                spriteStackyardNegative.gameObject.SetActive(true);

                labelStackyard.text = "0/" + marketplaceSlot.Capacity.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            }

            // The upgrade button appears only when a larger capacity is offered.
            // GUIMarketplaceUpgradeSlot.Open tests the same UpgradeNewCapacity > 0 condition.
            buttonUpgrade.gameObject.SetActive(marketplaceSlot.UpgradeNewCapacity > 0);
        }
    }

    /// <summary>
    /// Shows only the inactive layer, whose tap goes through OnClickInactiveSlot. Clearing
    /// marketplaceSlot means OnClickUpgradeSlot would then pass null.
    /// </summary>
    public void InitializeEmptySlot() {
        marketplaceSlot = null;

        slotActive.SetActive(false);
        if (slotUpgrade != null)
            slotUpgrade.SetActive(false);
        slotInactive.gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds wish data from a slot of the marketplace being visited, so slot.Item must be
    /// non-null. WishID is the building ID of MarketplaceManager.ActualMarketplace. The friend ID
    /// is the visited friend when one is set, otherwise the player's own ID, while avatar and level
    /// always come from the local player.
    /// </summary>
    public void InitializeFriendSlotDuringFriendVisit(MarketplaceManager.MarketplaceSlot slot) {
        isFriendWish = true;
        itemWishedByFriend = new MarketplaceManager.FriendWishItem() {
            Amount = slot.Item.Amount,
            ItemID = slot.Item.ID,
            ItemPrice = slot.Item.Price,
            SlotID = slot.ID,
            WishID = MarketplaceManager.ActualMarketplace.BuildingID
        };
        friendData = new MarketplaceManager.FriendWishes() {
            Avatar = GameManager.Player.Avatar,
            ID = GameManager.ActualVisitedFriendID != null ? GameManager.ActualVisitedFriendID.Value : GameManager.Player.ID,
            Level = GameManager.Player.Level
        };

        slotActive.SetActive(true);
        if (slotUpgrade != null)
            slotUpgrade.SetActive(false);
        slotInactive.gameObject.SetActive(false);

        spriteIcon.gameObject.SetActive(true);
        spriteInsert.gameObject.SetActive(false);
        labelPrice.gameObject.SetActive(true);
        spriteStackyardPositive.gameObject.SetActive(true);
        // The matching ProductionManager entry must exist, because Amount is read straight from
        // the result of Find. With 5 in stock and 3 wished, the positive sprite shows unless
        // IsLastAgricultureItem returns true, and the negative sprite always takes the opposite
        // state.
        int itemAmountBefore = ProductionManager.Items.Find(obj => obj.ItemID == itemWishedByFriend.ItemID).Amount;
        spriteStackyardPositive.gameObject.SetActive(itemAmountBefore >= itemWishedByFriend.Amount && !ProductionManager.IsLastAgricultureItem(itemWishedByFriend));
        spriteStackyardNegative.gameObject.SetActive(!spriteStackyardPositive.gameObject.activeSelf);

        AtlasManager.SetIconAtlas("Icon_" + itemWishedByFriend.ItemID, ref spriteIcon);

        labelPrice.text = itemWishedByFriend.ItemPrice.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        // In friend mode the stock label shows only the wished amount, with no capacity part.
        labelStackyard.text = itemWishedByFriend.Amount.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    /// <summary>
    /// Same layout as the friend-visit variant, but it stores the wish and friend data exactly as
    /// passed in instead of building them.
    /// </summary>
    public void InitializeFriendSlot(MarketplaceManager.FriendWishItem wishedItem, MarketplaceManager.FriendWishes friend) {
        isFriendWish = true;
        itemWishedByFriend = wishedItem;
        friendData = friend;

        slotActive.SetActive(true);
        if (slotUpgrade != null)
            slotUpgrade.SetActive(false);
        slotInactive.gameObject.SetActive(false);

        spriteIcon.gameObject.SetActive(true);
        spriteInsert.gameObject.SetActive(false);
        labelPrice.gameObject.SetActive(true);
        spriteStackyardPositive.gameObject.SetActive(true);
        int itemAmountBefore = ProductionManager.Items.Find(obj => obj.ItemID == wishedItem.ItemID).Amount;
        spriteStackyardPositive.gameObject.SetActive(itemAmountBefore >= wishedItem.Amount && !ProductionManager.IsLastAgricultureItem(wishedItem));
        spriteStackyardNegative.gameObject.SetActive(!spriteStackyardPositive.gameObject.activeSelf);

        AtlasManager.SetIconAtlas("Icon_" + wishedItem.ItemID, ref spriteIcon);

        labelPrice.text = wishedItem.ItemPrice.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelStackyard.text = wishedItem.Amount.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    /// <summary>
    /// Shows the slotUpgrade layer with the formatted cost. It leaves marketplaceSlot and the wish
    /// fields unchanged.
    /// </summary>
    public void Initialize(int slotCost) {
        slotActive.SetActive(false);
        if (slotUpgrade != null)
            slotUpgrade.SetActive(true);

        slotInactive.gameObject.SetActive(false);

        labelSlotCost.text = slotCost.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    /// <summary>
    /// Routing order: friend wish first, then a delivered item in a wish slot, then removal for an
    /// occupied slot or selection for an empty one. Apart from the friend branch, marketplaceSlot
    /// must be non-null.
    /// </summary>
    public void OnClickActiveSlot() {
        if (isFriendWish) {
            MarketplaceManager.FulfillFriendWish(itemWishedByFriend, friendData, this);
        }
        else if (isWishSlot && marketplaceSlot.Item != null && marketplaceSlot.Item.IsDelivered) {
            // Empties the cached list of fulfilled wish marketplaces when one exists, then
            // requests the item by building ID and slot ID.
            if (MarketplaceManager.WishFulfilledMarketplaces != null) MarketplaceManager.WishFulfilledMarketplaces.Clear();
            NetworkRequests.ReceiveMarketplaceWishItem(MarketplaceManager.ActualMarketplace.BuildingID, marketplaceSlot.ID);
        }
        else {
            if (marketplaceSlot.Item != null)
                MarketplaceManager.InitializeProductRemoval(marketplaceSlot);
            else
                MarketplaceManager.InitializeProductSelection(marketplaceSlot);
        }
    }

    public void OnClickInactiveSlot() {
        // Passes isWishSlot so the purchase window is initialized for the same kind of slot.
        GameManager.GetGUIElement<GUIMarketplaceBuySlot>().Inititalize(isWishSlot);
    }

    public void OnClickUpgradeSlot() {
        // Hands over the slot stored by the last Initialize call.
        MarketplaceManager.InitializeSlotUpgrade(marketplaceSlot);
    }

    #endregion
}
