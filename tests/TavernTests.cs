/*
 * Drives the tavern through scripted player commands and checks the text screen that each "show"
 * adds, which is marked by "== windows". As starts a session for a given device id, Shown picks
 * one of those sections counted from the end, and StartTests.Window reads single windows out of
 * it. All the asserted amounts follow from one set of starting balances, so together the tests
 * show what a dish, a tip, a seat and a skip each cost or pay.
 */
using Xunit;

/// <summary>The tavern: guests are served dishes and pay with a tip; seats, waits and the lot before it is built.</summary>
public class TavernTests
{
    /// <summary>Plays as a player of the data file, logged in through the developer start.</summary>
    public static string As(string ssid, params string[] commands)
    {
        return Player.Play(true, ProfileTests.As(ssid, commands));
    }

    /// <summary>The lines after the last "show" but one (n = 1 the last).</summary>
    public static string Shown(string screen, int n = 1)
    {
        // Searches backward n times, each search starting one character before the previous hit so
        // that marker is not found again. With n = 2 on a screen of three shows, start lands on
        // the second marker. If there are fewer than n markers, an index of -1 reaches LastIndexOf
        // or Substring, and the call throws an ArgumentOutOfRangeException.
        int start = screen.Length;
        for (int i = 0; i < n; i++)
        {
            start = screen.LastIndexOf("== windows", start - 1);
        }
        // Starting at start + 1 skips the section's own marker. Carriage returns are stripped so
        // asserts can match "\n".
        int end = screen.IndexOf("== windows", start + 1);
        return (end < 0 ? screen.Substring(start) : screen.Substring(start, end - start)).Replace("\r", "");
    }

    [Fact]
    public void AServedGuestPaysForHisDish()
    {
        string screen = As("anna-device",
            "tap Building_212(Clone)", "show", "click GUIRingMenuRecipe.OnClick", "wait 125",
            "click GUIRingMenuProduction.OnClickCollect", "show");

        // Shown(screen, 2) is the first show, taken while the tavern's ring menu is open. The last
        // show comes after the collect.
        string opened = StartTests.Window(Shown(screen, 2), "GUIRingMenuTavern");
        Assert.Contains("icon (sprite): Icon_50", opened);
        Assert.Contains("icon (sprite): Icon_51", opened);
        Assert.Contains("labelAddSlot: 15", opened);
        string paid = StartTests.Window(Shown(screen), "GUIActionBar");
        // From the same start that reaches 8,143 in the tip test below, which is 8,000, the first
        // paying guest adds 60 money and no tip.
        Assert.Contains("labelMoney: 8,060", paid);
        Assert.Contains("labelExperience: 1,054/", paid);
    }

    [Fact]
    public void MissingIngredientsArePaidInDiamondsAndEachPayingGuestRaisesTheTip()
    {
        string screen = As("anna-device",
            "tap Building_212(Clone)", "click GUIRingMenuRecipe#1.OnClick", "show",
            "click GUIProduceWithPremium.OnClickProduce", "wait 185", "click GUIRingMenuProduction.OnClickCollect",
            "click GUIRingMenuRecipe.OnClick", "wait 125", "click GUIRingMenuProduction.OnClickCollect", "show");

        // The missing ingredients cost 1 diamond, which is why the coins end at 149.
        Assert.Contains("labelDiamondAmount: 1", StartTests.Window(Shown(screen, 2), "GUIProduceWithPremium"));
        // The omelette pays 80 and no tip yet; the soup after it 60 and 5% on top.
        string paid = StartTests.Window(Shown(screen), "GUIActionBar");
        // 8,000 + 80 + 60 + 3 (5% of 60) = 8,143.
        Assert.Contains("labelMoney: 8,143", paid);
        Assert.Contains("labelCoins: 149", paid);
    }

    [Fact]
    public void ADishIsFinishedForDiamondsAndASeatIsBoughtForTheNextGuest()
    {
        string screen = As("anna-device",
            "tap Building_212(Clone)", "click GUIRingMenuRecipe.OnClick", "click GUIRingMenuProduction.OnClickFinishInstant",
            "click GUIFinishImmediately.OnClickFinish", "click GUIRingMenuProduction.OnClickCollect",
            "click GUIRingMenuRecipe#2.OnClickAddSlot", "click GUITavernCustomerAddSlot.OnClickBuy", "show");

        string shown = Shown(screen);
        // Finishing for diamonds still pays the dish's 60. The coins fall from 150 to 134: 1 for
        // the finish and 15 for the seat, the price the first test showed.
        Assert.Contains("labelMoney: 8,060", StartTests.Window(shown, "GUIActionBar"));
        Assert.Contains("labelCoins: 134", StartTests.Window(shown, "GUIActionBar"));
        // Three guests now, the new one on his way; the next seat costs more.
        Assert.Contains("labelAddSlot: 30", StartTests.Window(shown, "GUIRingMenuTavern"));
    }

    [Fact]
    public void ADismissedGuestMakesWayForTheNextWhoseWaitCanBeSkipped()
    {
        string screen = As("anna-device",
            "tap Building_212(Clone)", "click GUIRingMenuRecipe#1.OnClickDismiss", "click GUITavernCustomerDismiss.OnClickDismiss",
            "click GUIRingMenuRecipe#1.OnClick", "show", "click GUITavernCustomerSkip.OnClickSkip", "show");

        string waiting = Shown(screen, 2);
        // Only the tens digit of the seconds is matched, so any wait from 4:50 to 4:59 passes
        // whatever the run's timing.
        Assert.Contains("labelAmount: 00:04:5", StartTests.Window(waiting, "GUIRingMenuTavern"));
        Assert.Contains("labelDiamondCost: 1", StartTests.Window(waiting, "GUITavernCustomerSkip"));
        string arrived = Shown(screen);
        Assert.Contains("icon (sprite): Icon_52", StartTests.Window(arrived, "GUIRingMenuTavern"));
        // The skip cost one diamond, 150 to 149.
        Assert.Contains("labelCoins: 149", StartTests.Window(arrived, "GUIActionBar"));
    }

    [Fact]
    public void TheTavernsLotSellsItFromItsLevelOn()
    {
        // Without the developer start, the default player is too low in level for the lot.
        Assert.Contains("[GUITavernLevelTooLow]", Player.Play("tap BuildingLot_212", "show"));
        string screen = As("ben-device", "tap BuildingLot_212", "show", "click GUITavernBuy.Buy", "tap Building_212(Clone)", "show");
        // The lot costs 1,000. With 200 left afterwards, Ben started at 1,200.
        Assert.Contains("labelCost: 1,000", StartTests.Window(Shown(screen, 2), "GUITavernBuy"));
        // Bought, the tavern stands on its lot and its guests come.
        Assert.Contains("labelMoney: 200", StartTests.Window(Shown(screen), "GUIActionBar"));
        Assert.Contains("icon (sprite): Icon_50", StartTests.Window(Shown(screen), "GUIRingMenuTavern"));
        Assert.DoesNotContain("BuildingLot_212", Shown(screen));
    }
}
