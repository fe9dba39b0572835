/*
 * Tests the trading post, the ship at the wholesale building and the campaign plane by scripting
 * taps, clicks and waits, then splitting the output at "== windows". Element 0 of that split holds
 * whatever was printed before the first show, such as a notice that a disabled button was clicked,
 * and element k holds the k-th show. Most tests use the default player; those that need Ben's
 * truck lease or Anna's campaign log in through the developer start first. Order amounts read as
 * in stock over needed, and rewards are checked through the action bar's money, experience and
 * diamonds.
 */
using Xunit;

/// <summary>The trading post: customers' orders go out on the truck, whose money is collected once it is back.</summary>
public class TradingTests
{
    [Fact]
    public void AServedCustomerSendsTheTruckWhoseMoneyIsCollectedWhenItIsBack()
    {
        string screen = Player.Play(
            "tap BuildingTradingPost", "show",
            "click GUICustomerElement.OnClickActiveSlot", "click GUICustomer.OnClickDeliver",
            "wait 61", "show", "tap BuildingTradingPost", "show");
        // shows[0] is the output before the first show, so the three shows are at 1, 2 and 3.
        string[] shows = screen.Split("== windows");

        // The order needs 2 of Icon_1 with 6 in stock, and pays 30 money.
        Assert.Contains("spriteIcon (sprite): Icon_1\n  labelCost: 6/2\n  labelMoneyReward: 30", StartTests.Window(shows[1], "GUICustomer"));
        // After 61 seconds the truck is back, and the post carries a badge until it is tapped.
        Assert.Contains("BuildingTradingPost  BuildingTradingPost  (badge)", shows[2]);
        // 500 + 30 = 530. The money is booked on the tap that also clears the badge.
        Assert.Contains("labelMoney: 530", StartTests.Window(shows[3], "GUIActionBar"));
        Assert.Contains("BuildingTradingPost  BuildingTradingPost\n", shows[3].Replace("\r", ""));
    }

    [Fact]
    public void ALeasedTruckCarriesTheNextOrderWhileTheOwnIsAway()
    {
        string screen = Player.Play(true, "type GUIDeveloperStart.inputSSID ben-device", "click GUIDeveloperStart.OnStart",
            "tap BuildingTradingPost", "click GUICustomer.OnClickLeaseTruck", "click GUILeaseTruck.OnClickLease",
            "click GUICustomerElement.OnClickActiveSlot", "click GUICustomer.OnClickDeliver",
            "tap BuildingTradingPost", "click GUICustomerElement#1.OnClickActiveSlot", "click GUICustomer.OnClickDeliver", "tap BuildingTradingPost", "show");

        // The second order went out on the leased truck, so no dialog to hurry the busy own truck
        // came up.
        Assert.DoesNotContain("[GUITruckAccelerate]", screen);
        // Leasing is paid in diamonds: Ben's 30, as the wildlife tests start him, less 15.
        // Splitting the window on the phrase below gives one more piece than there are
        // occurrences, so Length - 1 counts the waiting slots.
        Assert.Contains("labelCoins: 15", StartTests.Window(screen, "GUIActionBar"));
        // Both customers served: their slots wait for the next.
        Assert.Equal(2, StartTests.Window(screen, "GUICustomer").Split("labelCustomerTime: Next customer in").Length - 1);
    }

    [Fact]
    public void AnOrderNotInStockCannotBeDeliveredAndABusyTruckIsHurriedForADiamond()
    {
        string screen = Player.Play(
            "tap BuildingTradingPost", "click GUICustomerElement#2.OnClickActiveSlot", "click GUICustomer.OnClickDeliver", "show",
            "click GUICustomerElement.OnClickActiveSlot", "click GUICustomer.OnClickDeliver",
            "tap BuildingTradingPost", "click GUICustomerElement#1.OnClickActiveSlot", "click GUICustomer.OnClickDeliver", "show",
            "click GUITruckAccelerate.OnClickAccelerate", "show");
        string[] shows = screen.Split("== windows");

        // The deliver click on the order that was not in stock printed its disabled notice before
        // the first show, hence shows[0].
        Assert.Contains("button buttonDeliverCustomer is disabled", shows[0]);
        // 0/2 means none of the two needed items is in stock.
        Assert.Contains("labelCost: 0/2", StartTests.Window(shows[1], "GUICustomer"));
        // The own truck was still away when the third order was delivered, so the accelerate
        // dialog asks for 1 diamond.
        Assert.Contains("labelDiamondAmount: 1", StartTests.Window(shows[2], "GUITruckAccelerate"));
        // 20 - 1 = 19 diamonds. Once hurried, the truck is back and the post shows its badge.
        Assert.Contains("labelCoins: 19", StartTests.Window(shows[3], "GUIActionBar"));
        Assert.Contains("BuildingTradingPost  BuildingTradingPost  (badge)", shows[3]);
    }

    [Fact]
    public void ADismissedCustomersSlotWaitsUntilItsCooldownIsSkippedAndASlotIsBoughtForDiamonds()
    {
        string screen = Player.Play(
            "tap BuildingTradingPost", "click GUICustomerElement.OnClickActiveSlot", "click GUICustomer.OnClickDismiss",
            "click GUIDeleteQuest.OnClickDelete", "show",
            "click GUICustomerElement.OnClickInactiveSlot", "click GUISkipCustomerCooldown.OnClickAddQuestSlot",
            "click GUICustomerElement#3.OnClickEmptySlot", "click GUIAddQuestSlot.OnClickAddQuestSlot", "show");
        string[] shows = screen.Split("== windows");

        string dismissed = StartTests.Window(shows[1], "GUICustomer");
        // The dismissed customer's slot is inactive and offers to skip its cooldown for 1 diamond,
        // with 4:5x left.
        Assert.Contains("buttonDisplayInactiveSlot (button): enabled", dismissed);
        Assert.Contains("labelSkipCustomerCost: 1\n  labelCustomerTime: Next customer in /  / 00:04:5", dismissed);
        string skipped = StartTests.Window(shows[2], "GUICustomer");
        // After the skip the slot holds a customer again. The diamonds went 20 - 1 (skip) - 10
        // (the bought slot) = 9, and the next slot is offered at 20.
        Assert.DoesNotContain("buttonDisplayInactiveSlot", skipped);
        Assert.Contains("labelBuyNewSlotCost: 20", skipped);
        Assert.Contains("labelCoins: 9", StartTests.Window(shows[2], "GUIActionBar"));
    }

    [Fact]
    public void TheShipTakesItsOrderForExperienceAndMoneyAsSplitAndSailsAway()
    {
        string screen = Player.Play(
            "tap BuildingWholesaleCustomer", "click UIValueShift.OnClickButtonLeft", "click UIValueShift.OnClickButtonLeft", "show",
            "click GUIWholesaleCustomer.OnClickDeliver", "show");
        string[] shows = screen.Split("== windows");

        string anchored = StartTests.Window(shows[1], "GUIWholesaleCustomer");
        // Two clicks to the left moved two units of the reward to the experience side: 2
        // experience and 56 money.
        Assert.Contains("labelLeft: 2\n  labelRight: 56", anchored);
        // Two items are ordered: 3 of Icon_1 with 6 in stock, and 2 of Icon_2 with 4 in stock.
        Assert.Contains("spriteIcon (sprite): Icon_1\n  labelCost: 6/3\n  spriteIcon (sprite): Icon_2\n  labelCost: 4/2", anchored);
        // 500 + 56 = 556 money, and the 2 experience of the split.
        Assert.Contains("labelMoney: 556", StartTests.Window(shows[2], "GUIActionBar"));
        Assert.Contains("labelExperience: 2/10", StartTests.Window(shows[2], "GUIActionBar"));
        // After the delivery the ship sails away and counts down to its return.
        Assert.Contains("labelTimeRemainingDescription: Back in", StartTests.Window(shows[2], "GUIWholesaleCustomer"));
    }

    [Fact]
    public void TheShipComesBackAfterItsCooldownWithANewOrderThatMayLackItems()
    {
        string screen = Player.Play(
            "tap BuildingWholesaleCustomer", "click GUIWholesaleCustomer.OnClickDeliver", "wait 880", "show",
            "wait 20", "show", "click GUIWholesaleCustomer.OnClickDeliver");
        string[] shows = screen.Split("== windows");

        // At 880 seconds, 00:00:1x is left, so the cooldown ends within the 20 seconds waited
        // next.
        Assert.Contains("labelTimeRemaining: 00:00:1", StartTests.Window(shows[1], "GUIWholesaleCustomer"));
        string back = StartTests.Window(shows[2], "GUIWholesaleCustomer");
        Assert.Contains("labelTimeRemainingDescription: Leaves in", back);
        // The new order needs 4 of an item the player has none of, so delivery is disabled.
        Assert.Contains("labelCost: 0/4", back);
        Assert.Contains("buttonDeliver (button): disabled", back);
        // The closing deliver click comes after the last show, so its disabled notice lands in
        // that same section.
        Assert.Contains("button buttonDeliver is disabled", shows[2]);
    }

    [Fact]
    public void ThePlaneOfTheRunningCampaignTakesItsOrderAndComesBackWhenItsCooldownIsSkipped()
    {
        string screen = Player.Play(true,
            "type GUIDeveloperStart.inputSSID anna-device", "click GUIDeveloperStart.OnStart",
            "tap BuildingPeriodicCustomer", "show", "click GUIPeriodicCustomer.OnClickDeliver", "show",
            "click GUIPeriodicCustomer.OnClickSkipCooldown", "show", "click GUISkipPeriodicCustomerCooldown.OnClickSkipCooldown", "show");
        string[] shows = screen.Split("== windows");

        Assert.Contains("labelCost: 6/2\n  spriteIcon (sprite): Icon_2\n  labelCost: 4/1", StartTests.Window(shows[1], "GUIPeriodicCustomer"));
        // Anna's 8,000 money rises by the plane's 40, and the plane flies off to land again later.
        Assert.Contains("labelMoney: 8,040", StartTests.Window(shows[2], "GUIActionBar"));
        Assert.Contains("labelTimeRemainingDescription: The plane lands in", StartTests.Window(shows[2], "GUIPeriodicCustomer"));
        Assert.Contains("labelDiamondAmount: 1", StartTests.Window(shows[3], "GUISkipPeriodicCustomerCooldown"));
        // Skipping the cooldown cost 1 diamond, 150 to 149, and the plane is back and counting
        // down to leave.
        Assert.Contains("labelCoins: 149", StartTests.Window(shows[4], "GUIActionBar"));
        Assert.Contains("labelTimeRemainingDescription: Leaves in", StartTests.Window(shows[4], "GUIPeriodicCustomer"));
    }

    [Fact]
    public void ThePlaneComesOnlyDuringACampaignAndLandsWhenADismissedCustomersCooldownIsOver()
    {
        // Without the developer start no campaign runs, so no plane is coming.
        Assert.Contains("labelNotAvailableDescription: No plane is coming.",
            StartTests.Window(Player.Play("tap BuildingPeriodicCustomer", "show"), "GUIPeriodicCustomer"));

        string screen = Player.Play(true,
            "type GUIDeveloperStart.inputSSID anna-device", "click GUIDeveloperStart.OnStart",
            "tap BuildingPeriodicCustomer", "click GUIPeriodicCustomer.OnClickDismiss", "click GUIPeriodicCustomer.OnClickDismissConfirmation",
            "wait 580", "show", "wait 20", "show");
        string[] shows = screen.Split("== windows");

        // 580 seconds after the dismissal the plane is still coming; 20 seconds later it has
        // landed, so the cooldown ends in between.
        Assert.Contains("labelTimeRemainingDescription: The plane lands in", StartTests.Window(shows[1], "GUIPeriodicCustomer"));
        Assert.Contains("labelTimeRemainingDescription: Leaves in", StartTests.Window(shows[2], "GUIPeriodicCustomer"));
    }
}
