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
        string[] shows = screen.Split("== windows");

        Assert.Contains("spriteIcon (sprite): Icon_1\n  labelCost: 6/2\n  labelMoneyReward: 30", StartTests.Window(shows[1], "GUICustomer"));
        Assert.Contains("BuildingTradingPost  BuildingTradingPost  (badge)", shows[2]);
        Assert.Contains("labelMoney: 530", StartTests.Window(shows[3], "GUIActionBar"));
        Assert.Contains("BuildingTradingPost  BuildingTradingPost\n", shows[3].Replace("\r", ""));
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

        Assert.Contains("button buttonDeliverCustomer is disabled", shows[0]);
        Assert.Contains("labelCost: 0/2", StartTests.Window(shows[1], "GUICustomer"));
        Assert.Contains("labelDiamondAmount: 1", StartTests.Window(shows[2], "GUITruckAccelerate"));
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
        Assert.Contains("buttonDisplayInactiveSlot (button): enabled", dismissed);
        Assert.Contains("labelSkipCustomerCost: 1\n  labelCustomerTime: Next customer in /  / 00:04:5", dismissed);
        string skipped = StartTests.Window(shows[2], "GUICustomer");
        Assert.DoesNotContain("buttonDisplayInactiveSlot", skipped);
        Assert.Contains("labelBuyNewSlotCost: 20", skipped);
        Assert.Contains("labelCoins: 9", StartTests.Window(shows[2], "GUIActionBar"));
    }
}
