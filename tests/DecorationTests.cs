/*
 * Plays Clara's farm and checks each show, split at "== windows". Object lines give a timer in
 * seconds and the uses left; the HUD and storage windows give the rewards. A \d in a regex leaves
 * the timer's last digit free, because a few seconds may pass.
 */
using Xunit;

/// <summary>
/// Clara's apple tree, woodpile and flower bed (data file): harvests, speed-up, drops and refills.
/// </summary>
public class DecorationTests
{
    /// <summary>
    /// Wraps ProfileTests.As with Clara's device id, so each test lists only its own commands.
    /// </summary>
    private static string[] AsClara(params string[] commands)
    {
        return ProfileTests.As("clara-device", commands);
    }

    [Fact]
    public void TheAppleTreeIsPickedGrowsAgainAndDiesAfterItsLastHarvest()
    {
        string screen = Player.Play(true, AsClara(
            "tap Building_38(Clone)", "show", "tap Building_38(Clone)", "show",
            "click GUIRingMenuProduction.OnClickFinishInstant", "show", "click GUIFinishImmediately.OnClickFinish", "wait 5",
            "tap Building_38(Clone)", "tap Building_2(Clone)", "show"));

        string[] shows = screen.Split("== windows");
        // After the first pick the tree grows again, with 290 to 299 seconds left and one harvest.
        Assert.Matches(@"""appletree"" at \(10,4\)  \[29\ds, harvests left 1\]", shows[1]);
        Assert.Contains("labelExperience: 82/130", StartTests.Window(shows[1], "GUIActionBar"));
        string menu = StartTests.Window(shows[2], "GUITreeMenu");
        Assert.Contains("labelDescription: Harvests left: 1", menu);
        Assert.Contains("buttonProgressBar (button): disabled", menu);
        // 5 minutes left: 5 diamonds.
        Assert.Contains("labelDiamondAmount: 5", StartTests.Window(shows[3], "GUIFinishImmediately"));
        // Finishing at once cost 5 diamonds, leaving 20. The last pick puts 4 of Icon_8 in
        // storage, and a Building_37 decoration appears.
        Assert.Contains("labelCoins: 20", StartTests.Window(shows[4], "GUIActionBar"));
        Assert.Contains("Icon_8\n  Text: 4", StartTests.Window(shows[4], "GUIStorageMenu"));
        Assert.Contains("Building_37(Clone)  BuildingDecoration  id=103034 type=37", shows[4]);
    }

    [Fact]
    public void DecorationsDropTheirItemsAndRestForTheirTime()
    {
        string screen = Player.Play(true, AsClara("tap Building_61(Clone)", "tap Building_3(Clone)", "show", "tap Building_60(Clone)", "show"));

        // The woodpile always drops a plank; the flower bed drops a tool now and then.
        string[] shows = screen.Split("== windows");
        Assert.Contains("Icon_42\n  Text: 2", StartTests.Window(shows[1], "GUIStorageMenu"));
        // The woodpile rests 50 to 59 seconds after the first of its two uses.
        Assert.Matches(@"""woodpile"" at \(0,0\)  \[5\ds, used 1/2\]", shows[1]);
        Assert.Contains("labelExperience: 83/130", StartTests.Window(shows[2], "GUIActionBar"));
        Assert.Matches(@"""flowerbed"" at \(3,0\)  \[29\ds\]", shows[2]);
    }

    [Fact]
    public void AUsedUpWoodpileIsRefilledForMoneyAndWithoutItTheCoinConversionOpens()
    {
        // Each round is: use, wait 60 for the rest to end, use again, and a third tap opens the
        // used-up menu. The first refill costs 400 and leaves 300, which cannot pay for the
        // second.
        string screen = Player.Play(true, AsClara(
            "tap Building_61(Clone)", "wait 60", "tap Building_61(Clone)", "tap Building_61(Clone)", "show",
            "click GUIDecoration.OnClickRefill", "click GUIDecoration.Close", "show",
            "tap Building_61(Clone)", "wait 60", "tap Building_61(Clone)", "tap Building_61(Clone)", "click GUIDecoration.OnClickRefill", "show"));

        string[] shows = screen.Split("== windows");
        string usedUp = StartTests.Window(shows[1], "GUIDecoration");
        Assert.Contains("labelRefillableUsage: Used: 2/2", usedUp);
        Assert.Contains("labelRefillCost: 400", usedUp);
        Assert.Contains("labelMoney: 300", StartTests.Window(shows[2], "GUIActionBar"));
        Assert.Contains("\"woodpile\" at (0,0)  [ready, used 0/2]", shows[2]);
        // The return value is dropped; the line counts on StartTests.Window to show that the coin
        // conversion menu opened.
        StartTests.Window(shows[3], "GUICoinConvertMenu");
        Assert.Contains("labelMoney: 300", StartTests.Window(shows[3], "GUIActionBar"));
        // The check is split in two because the timer sits between the bracket and the usage.
        Assert.Contains("\"woodpile\" at (0,0)  [", shows[3]);
        Assert.Contains("used 2/2]", shows[3]);
    }
}
