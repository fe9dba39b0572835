/*
 * These tests cover the marketplace building, on Anna's farm and on Ben's, the other seller.
 * Offers and wishes are placed through the slot, storage and number-input windows. A fee of a
 * tenth of the price is paid at once. After waits past five minutes, the buyer has bought or
 * delivered. Some tests switch accounts to Ben afterwards to check his side. Money figures start
 * from Anna's 8,000, and each step is traced in the assertions.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Marketplaces: Anna's (empty, on her farm) where she offers goods and wishes for some, and
/// Ben's (data file) with his offers and a wish for 3 corn. Clara buys and delivers at the
/// marketplace five minutes after an offer or a wish is put in.
/// </summary>
public class MarketplaceTests
{
    /// <summary>
    /// These steps open the first active slot, pick the first storage item and raise the amount
    /// twice, to the three wheat the fee comment counts.
    /// </summary>
    private static readonly string[] OfferThreeWheat =
    {
        "tap Building_230(Clone)", "click GUIMarketplaceSlotElement.OnClickActiveSlot", "click GUIStorageMenuItem.OnClickTrash",
        "click UINumberInput.OnClickForward", "click UINumberInput.OnClickForward"
    };

    /// <summary>
    /// These steps change the account to Ben from the profile window. Steps appended after these
    /// run as Ben, so later captures show his farm.
    /// </summary>
    private static readonly string[] AsBen =
    {
        "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangeAccount", "type GUIChangeAccount.inputName Ben",
        "type GUIChangeAccount.inputPassword tractor", "click GUIChangeAccount.OnClickChangeAccount"
    };

    [Fact]
    public void AnOfferPaysItsFeeSellsAndItsMoneyIsCollectedFromTheBadge()
    {
        // The 360-second wait passes the five minutes after which the offer is bought. The badge
        // is then collected through the building's Action.
        string screen = Player.Play(true, Player.Join(FriendTests.AsAnna, OfferThreeWheat, new[]
        {
            "show", "click GUIMarketplaceProductInsert.OnClickInsert", "show", "click GUIMarketplaceOverview.OnClickClose",
            "wait 360", "show", "click BuildingMarketplace.Action", "show"
        }));

        string[] shows = FriendTests.Shows(screen);
        // 3 wheat at their worth (2 each), a tenth of it as the fee, rounded up.
        string insert = StartTests.Window(shows[0], "GUIMarketplaceProductInsert");
        // The price is 3 wheat × 2 = 6, and the fee is 6 / 10 = 0.6, rounded up to 1.
        Assert.Contains("labelChargeAmount: 1\n  labelItem: Wheat (6x)\n  labelPrice: 6", insert);
        Assert.Contains("spriteIcon (sprite): Icon_1\n  labelStackyard: 3/10\n  labelPrice: 6", StartTests.Window(shows[1], "GUIMarketplaceOverview"));
        // The fee is paid when the offer is inserted: 8,000 − 1 = 7,999.
        Assert.Contains("labelMoney: 7,999", StartTests.Window(shows[1], "GUIActionBar"));
        Assert.Contains("getMoneyDisplayPrefab(Clone)  over Building_230(Clone)", shows[2]);
        // Collecting the sale adds the price: 7,999 + 6 = 8,005. The money badge over the building
        // is then gone.
        Assert.Contains("labelMoney: 8,005", StartTests.Window(shows[3], "GUIActionBar"));
        Assert.DoesNotContain("getMoneyDisplayPrefab", shows[3]);
    }

    [Fact]
    public void AnOfferTakenBackReturnsItsItemsAndASoldOneWarns()
    {
        // The first offer is removed at once, before any sale. The second is placed at the default
        // amount and removed after the 360-second wait, by which time it has sold.
        string screen = Player.Play(true, Player.Join(FriendTests.AsAnna, OfferThreeWheat, new[]
        {
            "click GUIMarketplaceProductInsert.OnClickInsert", "click GUIMarketplaceSlotElement.OnClickActiveSlot",
            "click GUIMarketplaceProductRemove.OnClickRemove", "show",
            "click GUIMarketplaceSlotElement.OnClickActiveSlot", "click GUIStorageMenuItem.OnClickTrash", "click GUIMarketplaceProductInsert.OnClickInsert",
            "wait 360", "click GUIMarketplaceSlotElement.OnClickActiveSlot", "click GUIMarketplaceProductRemove.OnClickRemove", "show"
        }));

        string[] shows = FriendTests.Shows(screen);
        // The fee stays paid; the wheat is back in the storage the next selection shows.
        Assert.Contains("labelMoney: 7,999", StartTests.Window(shows[0], "GUIActionBar"));
        Assert.Contains("labelStackyard: 0/10", StartTests.Window(shows[0], "GUIMarketplaceOverview"));
        // Removing a sold offer gives only the warning, and the slot is left empty.
        Assert.Contains("[Popup] Someone was faster: this offer is sold.", shows[1]);
        Assert.Contains("labelStackyard: 0/10", StartTests.Window(shows[1], "GUIMarketplaceOverview"));
    }

    [Fact]
    public void SlotsAreBoughtAndEnlargedForDiamondsAndMissingItemsCostDiamondsToo()
    {
        // A second slot is bought with diamonds and a note is typed before closing. Upgrading all
        // three slots needs a nail each, and the missing third nail opens the premium window,
        // where it is bought.
        string screen = Player.Play(true, Player.Join(FriendTests.AsAnna, new[]
        {
            "tap Building_230(Clone)", "click GUIMarketplaceSlotElement#2.OnClickInactiveSlot", "click GUIMarketplaceBuySlot.OnClickBuy",
            "type GUIMarketplaceOverview.inputMessage Carrots soon", "click GUIMarketplaceOverview.OnClickClose",
            "tap Building_230(Clone)", "show",
            "click GUIMarketplaceSlotElement.OnClickUpgradeSlot", "click GUIMarketplaceUpgradeSlot.OnClickUpgrade",
            "click GUIMarketplaceSlotElement#1.OnClickUpgradeSlot", "click GUIMarketplaceUpgradeSlot.OnClickUpgrade",
            "click GUIMarketplaceSlotElement#2.OnClickUpgradeSlot", "click GUIMarketplaceUpgradeSlot.OnClickUpgrade", "show",
            "click GUIProduceWithPremium.OnClickProduce", "show"
        }));

        string[] shows = FriendTests.Shows(screen);
        string overview = StartTests.Window(shows[0], "GUIMarketplaceOverview");
        Assert.Contains("label: Carrots soon", overview);
        // Three free slots of 10 each show: the two already active and the one just bought.
        Assert.Equal(3, overview.Split("labelStackyard: 0/10").Length - 1);
        Assert.Contains("labelSlotCost: 10", overview);
        // Coins are diamonds here, and the diamond balance after buying the slot is 145.
        Assert.Contains("labelCoins: 145", StartTests.Window(shows[0], "GUIActionBar"));
        // Two stalls enlarged (2 diamonds, 100 money and a nail each); the third lacks its nail.
        Assert.Equal(2, StartTests.Window(shows[1], "GUIMarketplaceOverview").Split("labelStackyard: 0/20").Length - 1);
        Assert.Contains("UISprite(Clone) (sprite): Icon_41", StartTests.Window(shows[1], "GUIProduceWithPremium"));
        // Two upgrades at 2 diamonds each give 145 − 4 = 141.
        Assert.Contains("labelCoins: 141", StartTests.Window(shows[1], "GUIActionBar"));
        // The nail for one diamond, with the upgrade's two.
        Assert.Equal(3, StartTests.Window(shows[2], "GUIMarketplaceOverview").Split("labelStackyard: 0/20").Length - 1);
        // The nail costs 1 and the third upgrade 2, so 141 − 3 = 138.
        Assert.Contains("labelCoins: 138", StartTests.Window(shows[2], "GUIActionBar"));
        // Three upgrades at 100 money each give 8,000 − 300 = 7,700.
        Assert.Contains("labelMoney: 7,700", StartTests.Window(shows[2], "GUIActionBar"));
    }

    [Fact]
    public void AWishIsPaidAtOnceDeliveredLaterAndItsItemsReceived()
    {
        // In the wish tab, the storage item #2 is the carrot, with 0 owned. After the 360-second
        // wait, the slot is clicked once to receive the delivery and once more to reopen the
        // selection.
        string screen = Player.Play(true, Player.Join(FriendTests.AsAnna, new[]
        {
            "tap Building_230(Clone)", "click GUIMarketplaceOverview.OnClickTabWishMarket", "click GUIMarketplaceSlotElement.OnClickActiveSlot", "show",
            "click GUIStorageMenuItem#2.OnClickTrash", "click GUIMarketplaceProductInsert.OnClickInsert", "show",
            "click GUIMarketplaceOverview.OnClickClose", "wait 360", "show", "tap Building_230(Clone)",
            "click GUIMarketplaceSlotElement.OnClickActiveSlot", "show", "click GUIMarketplaceSlotElement.OnClickActiveSlot", "show"
        }));

        string[] shows = FriendTests.Shows(screen);
        // Any crop or product of the player's level may be wished for, owned or not.
        Assert.Contains("Icon (sprite): Icon_3\n  Text: 0", StartTests.Window(shows[0], "GUIMarketplaceProductSelection"));
        Assert.Contains("spriteIcon (sprite): Icon_3\n  labelStackyard: 1/10\n  labelPrice: 6", StartTests.Window(shows[1], "GUIMarketplaceOverview"));
        // Price and fee are both paid up front: 8,000 − 6 − 1 = 7,993.
        Assert.Contains("labelMoney: 7,993", StartTests.Window(shows[1], "GUIActionBar"));
        Assert.Contains("marketPlaceWishFulfilledDisplay(Clone)  over Building_230(Clone)", shows[2]);
        // Received: the slot is free, and the carrot is in the storage the wish list shows.
        Assert.Contains("labelStackyard: 0/10", StartTests.Window(shows[3], "GUIMarketplaceOverview"));
        Assert.DoesNotContain("marketPlaceWishFulfilledDisplay", shows[3]);
        Assert.Contains("Icon (sprite): Icon_3\n  Text: 1", StartTests.Window(shows[4], "GUIMarketplaceProductSelection"));
    }

    [Fact]
    public void AWishTakenBackReturnsItsPriceButNotTheFee()
    {
        string screen = Player.Play(true, Player.Join(FriendTests.AsAnna, new[]
        {
            "tap Building_230(Clone)", "click GUIMarketplaceOverview.OnClickTabWishMarket", "click GUIMarketplaceSlotElement.OnClickActiveSlot",
            "click GUIStorageMenuItem#2.OnClickTrash", "click GUIMarketplaceProductInsert.OnClickInsert",
            "click GUIMarketplaceSlotElement.OnClickActiveSlot", "show", "click GUIMarketplaceProductRemove.OnClickRemove", "show"
        }));

        string[] shows = FriendTests.Shows(screen);
        // The remove dialog names the fee that is kept.
        Assert.Contains("labelDescription: Take the wish back? The fee of 1 stays paid.", StartTests.Window(shows[0], "GUIMarketplaceProductRemove"));
        // Only the price comes back: 7,993 + 6 = 7,999.
        Assert.Contains("labelMoney: 7,999", StartTests.Window(shows[1], "GUIActionBar"));
        Assert.Contains("labelStackyard: 0/10", StartTests.Window(shows[1], "GUIMarketplaceOverview"));
    }

    [Fact]
    public void AFriendsWishDeliveredPaysAndFillsTheFriendsSlot()
    {
        // Anna opens Ben's wishes through the friend slot and delivers them. She then closes the
        // window and switches to Ben, whose single capture is the last one.
        string screen = Player.Play(true, Player.Join(FriendTests.AsAnna, new[]
        {
            "tap Building_230(Clone)", "click GUIMarketplaceOverview.OnClickTabWishMarket", "show",
            "click GUIMarketplaceFriendSlot.OnClickFriend", "click GUIMarketplaceSlotElement.OnClickActiveSlot", "show",
            "click MarketplaceManager.OnFulfillFriendWish", "show", "click GUIMarketplaceOverview.OnClickClose"
        }, AsBen, new[] { "show" }));

        string[] shows = FriendTests.Shows(screen);
        Assert.Contains("labelName: Ben\n  labelLevel: 6\n  spriteHeart (sprite): heart2", StartTests.Window(shows[0], "GUIMarketplaceOverview"));
        Assert.Contains("spriteIcon (sprite): Icon_2\n  labelStackyard: 3\n  labelPrice: 15", StartTests.Window(shows[1], "GUIMarketplaceFriendWishes"));
        Assert.Contains("[Popup] Deliver for 15 money?", shows[1]);
        // Delivering pays the wish's price: 8,000 + 15 = 8,015.
        Assert.Contains("labelMoney: 8,015", StartTests.Window(shows[2], "GUIActionBar"));
        Assert.Contains("labelNoWishes: Ben wishes for nothing now.", StartTests.Window(shows[2], "GUIMarketplaceFriendWishes"));
        // Ben finds his wish delivered.
        Assert.Contains("marketPlaceWishFulfilledDisplay(Clone)  over Building_230(Clone)", shows[3]);
    }

    [Fact]
    public void AWishNeedsTheWholeAmountInStorage()
    {
        // Anna has 4 corn; offering 2 leaves too few for Ben's wish of 3.
        string screen = Player.Play(true, Player.Join(FriendTests.AsAnna, new[]
        {
            "tap Building_230(Clone)", "click GUIMarketplaceSlotElement.OnClickActiveSlot", "click GUIStorageMenuItem#1.OnClickTrash",
            "click UINumberInput.OnClickForward", "click GUIMarketplaceProductInsert.OnClickInsert",
            "click GUIMarketplaceOverview.OnClickTabWishMarket", "click GUIMarketplaceFriendSlot.OnClickFriend",
            "click GUIMarketplaceSlotElement.OnClickActiveSlot", "show"
        }));

        string[] shows = FriendTests.Shows(screen);
        // Two of the four corn are locked in the offer, so the wish for 3 is refused before any
        // delivery prompt.
        Assert.Contains("[Popup] You have too few of these.", shows[0]);
        Assert.DoesNotContain("Deliver for", shows[0]);
    }

    [Fact]
    public void AFriendsOfferBoughtOnTheirFarmWaitsAsMoneyForThemAndASoldOneWarns()
    {
        // Anna visits Ben and buys his first offer. She waits 600 seconds, by which time the wheat
        // offer has sold, then tries it, goes home and switches to Ben to collect.
        string screen = Player.Play(true, Player.Join(FriendTests.AsAnna, new[]
        {
            "click GUIActionBar.OnClickRelations", "click GUIRelationsElement.OnClickVisitFriend", "click GUIVisitFriendStart.Close",
            "tap Building_230(Clone)", "show", "click GUIMarketplaceFriendFarmSlotElement.OnClickBuy", "show",
            "click GUIMarketplaceFriendFarmSlotElement.OnConfirm", "show", "wait 600",
            "click GUIMarketplaceFriendFarmSlotElement#1.OnClickBuy", "click GUIMarketplaceFriendFarmSlotElement#1.OnConfirm", "show",
            "click GUIVisitFriendBar.OnClickHome"
        }, AsBen, new[] { "show", "click BuildingMarketplace.Action", "show" }));

        string[] shows = FriendTests.Shows(screen);
        string market = StartTests.Window(shows[0], "GUIMarketplaceFriendFarmOverview");
        Assert.Contains("labelName: Ben", market);
        Assert.Contains("labelDescription: Bread and eggs every day!", market);
        Assert.Contains("spriteIcon (sprite): Icon_21\n  labelAmount: 2\n  labelPrice: 45", market);
        Assert.Contains("[Popup] Buy 2 for 45 money?", shows[1]);
        Assert.DoesNotContain("labelAmount: 2", StartTests.Window(shows[2], "GUIMarketplaceFriendFarmOverview"));
        // The purchase is shown in the visiting player-data window: 8,000 − 45 = 7,955.
        Assert.Contains("labelMoney: 7,955", StartTests.Window(shows[2], "GUIPlayerData"));
        // Clara bought the wheat meanwhile.
        Assert.Contains("[Popup] Someone was faster: this offer is sold.", shows[3]);
        Assert.DoesNotContain("labelAmount: 5", StartTests.Window(shows[3], "GUIMarketplaceFriendFarmOverview"));
        // The failed purchase leaves Anna's money unchanged.
        Assert.Contains("labelMoney: 7,955", StartTests.Window(shows[3], "GUIPlayerData"));
        // Ben collects Anna's 45 and Clara's 12.
        Assert.Contains("getMoneyDisplayPrefab(Clone)  over Building_230(Clone)", shows[4]);
        // Ben receives 45 + 12 = 57, so the expected 1,257 means he had 1,200 before.
        Assert.Contains("labelMoney: 1,257", StartTests.Window(shows[5], "GUIActionBar"));
    }

}
