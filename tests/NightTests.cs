using Xunit;

/// <summary>The lighthouse's night: started free or for diamonds, ended by its timer or early; night-only dishes wait for it.</summary>
public class NightTests
{
    [Fact]
    public void TheLighthouseTurnsDayIntoNightUntilItsTimeIsOver()
    {
        string screen = TavernTests.As("anna-device",
            "tap Building_186(Clone)", "show", "click GUINightTimeOverview.StartNight", "tap Building_186(Clone)", "show",
            "wait 605", "tap Building_186(Clone)", "show");

        Assert.Contains("Start a night now?", StartTests.Window(TavernTests.Shown(screen, 3), "GUINightTimeOverview"));
        string night = StartTests.Window(TavernTests.Shown(screen, 2), "GUINightTimeOverview");
        Assert.Contains("It is night. End it early?", night);
        Assert.Contains("labelTime: 0h 9m 5", night);
        string over = StartTests.Window(TavernTests.Shown(screen), "GUINightTimeOverview");
        Assert.Contains("labelTurnNightPremiumPrice: 6", over);
        Assert.Contains("labelTime: 0h 59m", over);
    }

    [Fact]
    public void ANightOnlyDishWaitsForTheNightWhichDiamondsBringBeforeItsTime()
    {
        string screen = TavernTests.As("anna-device",
            "tap Building_212(Clone)", "click GUIRingMenuRecipe#1.OnClickDismiss", "click GUITavernCustomerDismiss.OnClickDismiss",
            "click GUIRingMenuRecipe#1.OnClick", "click GUITavernCustomerSkip.OnClickSkip", "click GUIRingMenuRecipe#1.OnClick", "show",
            "click GUINightTimeOverview.StartNight", "tap Building_186(Clone)", "click GUINightTimeOverview.EndNight",
            "tap Building_186(Clone)", "click GUINightTimeOverview.StartNightForPremium",
            "tap Building_212(Clone)", "click GUIRingMenuRecipe#1.OnClick", "show");

        // By day the stew guest sends the player to the lighthouse; the tavern makes nothing.
        string day = TavernTests.Shown(screen, 2);
        Assert.Contains("Start a night now?", StartTests.Window(day, "GUINightTimeOverview"));
        Assert.DoesNotContain("timeText", StartTests.Window(day, "GUIRingMenuTavern"));
        // Ended early, the next night costs diamonds (1 for the skip, 6 for the night); then the stew is on.
        string night = TavernTests.Shown(screen);
        Assert.Contains("labelCoins: 143", StartTests.Window(night, "GUIActionBar"));
        Assert.Contains("icon (sprite): Icon_52\n  timeText: 00:03:5", StartTests.Window(night, "GUIRingMenuTavern"));
    }

    [Fact]
    public void WithoutALighthouseItsLotOffersItFromItsLevelOn()
    {
        Assert.Contains("The lighthouse comes at level 5.", StartTests.Window(Player.Play("tap BuildingLot_186", "show"), "GUINightTimeBuy"));
        Assert.Contains("labelCost: 900", StartTests.Window(TavernTests.As("ben-device", "tap BuildingLot_186", "show"), "GUINightTimeBuy"));
    }
}
