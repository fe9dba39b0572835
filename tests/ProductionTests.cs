/*
 * Drives a farm on a new device folder through Player.Play and checks the feed mill and the
 * chicken coop show by show. It covers recipes started, waited out and collected, the diamond
 * window for missing inputs, instant-finish prices and the finish-all setting, and aborts that
 * give goods back. Each test cuts the output into shows with Shown and reads windows from them
 * with StartTests.Window. Building lines are matched as text, and timers only on their leading
 * digits, so a test does not depend on the exact second.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Production buildings and stables: producing, feeding, paying missing items with diamonds,
/// finishing at once and aborting.
/// </summary>
public class ProductionTests
{
    /// <summary>The screen from the n-th "show" on (0: the first).</summary>
    private static string Shown(string screen, int n)
    {
        // parts[0] is the output before the first show, hence n + 1, and the header removed by the
        // split is put back in front. An n at or past the number of shows throws
        // IndexOutOfRangeException.
        string[] parts = screen.Split("== windows");
        return "== windows" + parts[n + 1];
    }

    [Fact]
    public void TheFeedMillTurnsGrainIntoChickenFeed()
    {
        string screen = Player.Play(
            "tap Building_30(Clone)", "click GUIRingMenuRecipe.OnClick", "show",
            "wait 300", "click GUIRingMenuProduction.OnClickCollect", "tap Building_2(Clone)", "show");

        // The mill's line lists its running order with the seconds left; matching only 29 accepts
        // any 29x seconds, so the check does not depend on how far the clock has moved.
        Assert.Contains("\"feedmill\" at (8,1)  [chickenfeed 29", Shown(screen, 0));
        string collected = Shown(screen, 1);
        Assert.Contains("labelExperience: 2/10", StartTests.Window(collected, "GUIActionBar"));
        // Against 6 wheat and 4 corn after an abort, the 4 and 3 here show that the order used 2
        // wheat and 1 corn.
        Assert.Contains("Icon_1\n  Text: 4\n  Icon (sprite): Icon_2\n  Text: 3\n  Icon (sprite): Icon_20\n  Text: 3", StartTests.Window(collected, "GUIStorageMenu"));
        // Carriage returns are removed so that the \n right after the name matches on any line
        // ending; the name ending its line means no order is listed.
        Assert.Contains("\"feedmill\" at (8,1)\n", collected.Replace("\r", ""));
    }

    [Fact]
    public void ABusyMillOffersItsUpgradeAndTheLastUnharvestedGrainIsWarnedFor()
    {
        string screen = Player.Play(
            "tap Building_30(Clone)", "click GUIRingMenuRecipe.OnClick", "click GUIRingMenuRecipe.OnClick", "show",
            "click GUIFullQueue.Close", "click GUIRingMenuProduction.OnClickAbort", "click GUICancelProduction.OnClickAbort",
            "tap Building_22(Clone)", "click GUIRingMenuProduction.OnClickCollect",
            "tap Building_2(Clone)", "click GUIStorageMenuItem.OnClickTrash", "type UINumberInput.input 6", "click GUIItemConvert.OnClickDonate",
            "tap Building_30(Clone)", "click GUIRingMenuRecipe.OnClick", "show", "click GUILastItem.OnClickPremium", "show");

        // One slot at level 1: the second order opens the full queue, which offers the upgrade.
        Assert.Contains("spriteHeader: Queue full\n  spriteText: Upgrade this building for one more slot.", StartTests.Window(Shown(screen, 0), "GUIFullQueue"));
        // The wheat field harvested and 6 of its 8 wheat given away: the mill would use the last 2.
        string warned = Shown(screen, 1);
        // The last-item warning names wheat, the good whose stock the order would empty.
        Assert.Contains("spriteIcon (sprite): Icon_1", StartTests.Window(warned, "GUILastItem"));
        Assert.Contains("\"feedmill\" at (8,1)\n", warned.Replace("\r", ""));
        // Accepting the warning through OnClickPremium lets the order start, so the third show
        // lists the running feed.
        Assert.Contains("\"feedmill\" at (8,1)  [chickenfeed 29", Shown(screen, 2));
    }

    [Fact]
    public void FedChickensTurnFatAndLayAnEgg()
    {
        string screen = Player.Play(
            "tap Building_30(Clone)", "click GUIRingMenuRecipe.OnClick", "wait 300", "click GUIRingMenuProduction.OnClickCollect",
            "tap Building_41(Clone)", "click GUIRingMenuRecipe.OnClick", "show",
            "wait 1200", "click GUIRingMenuProduction.OnClickCollect", "show");

        // An egg takes 1200 seconds, so 119 matches its first seconds; one of the two chickens is
        // shown fat while it eats.
        Assert.Contains("\"chickencoop\" at (8,5)  animals=2 (1 fat)  [egg 119", Shown(screen, 0));
        string collected = Shown(screen, 1);
        Assert.Contains("icon (sprite): Icon_30\n  labelAmount: 1", StartTests.Window(collected, "GUIRingMenu"));
        // 5/10 is the feed's 2 experience plus 3 for the egg.
        Assert.Contains("labelExperience: 5/10", StartTests.Window(collected, "GUIActionBar"));
        // Once the egg is collected, the fat count is gone from the coop's line and no order is
        // listed.
        Assert.Contains("\"chickencoop\" at (8,5)  animals=2\n", collected.Replace("\r", ""));
    }

    [Fact]
    public void AStableWithoutAnimalsOffersTheShopsAnimals()
    {
        string screen = Player.Play(true,
            "type GUIDeveloperStart.inputSSID ben-device", "click GUIDeveloperStart.OnStart",
            "tap Building_41(Clone)#1", "show", "click GUIEmptyStable.OnClickYes", "show");

        // The test needs only that tapping this coop opens the question window.
        StartTests.Window(Shown(screen, 0), "GUIEmptyStable");
        string shop = Shown(screen, 1);
        Assert.DoesNotContain("[GUIEmptyStable]", shop);
        // Answering yes replaces the question with the shop on its animals tab.
        Assert.Contains("labelHeader: Animals", StartTests.Window(shop, "GUIBottom"));
    }

    [Fact]
    public void FeedTheStableLacksIsPaidInDiamonds()
    {
        string screen = Player.Play(
            "tap Building_41(Clone)", "click GUIRingMenuRecipe.OnClick", "show",
            "click GUIProduceWithPremium.OnClickProduce", "show");

        string premium = StartTests.Window(Shown(screen, 0), "GUIProduceWithPremium");
        // One diamond pays for the one chicken feed the coop lacks.
        Assert.Contains("labelDiamondAmount: 1", premium);
        Assert.Contains("(sprite): Icon_20\n  UILabel(Clone): 1", premium);
        string fed = Shown(screen, 1);
        // 19 is a new farm's 20 diamonds less the one paid.
        Assert.Contains("labelCoins: 19", StartTests.Window(fed, "GUIActionBar"));
        Assert.Contains("\"chickencoop\" at (8,5)  animals=2 (1 fat)  [egg 119", fed);
    }

    [Fact]
    public void ThePremiumCostIsTheWorthOfEachMissingItemAtLeastOneDiamondEach()
    {
        string screen = Player.Play(
            "tap Building_22(Clone)#2", "click GUIRingMenuRecipe.OnClick", "click GUIRingMenuRecipe.OnClick",
            "click GUIRingMenuRecipe.OnClick", "click GUIRingMenuRecipe.OnClick",
            "tap Building_22(Clone)#3", "click GUIRingMenuRecipe.OnClick", "click GUIRingMenuRecipe.OnClick",
            "click GUIRingMenuRecipe#1.OnClick", "click GUIRingMenuRecipe#1.OnClick",
            "tap Building_22(Clone)", "click GUIRingMenuRecipe#1.OnClick", "click GUIRingMenuRecipe#1.OnClick",
            "tap Building_30(Clone)", "click GUIRingMenuRecipe.OnClick", "show",
            "click GUIProduceWithPremium.OnClickProduce", "show");

        // Wheat and corn are all planted: 2 wheat and 1 corn are missing, worth 4 money each.
        string premium = StartTests.Window(Shown(screen, 0), "GUIProduceWithPremium");
        Assert.Contains("labelDiamondAmount: 2", premium);
        Assert.Contains("(sprite): Icon_1\n  UILabel(Clone): 2\n  UISprite(Clone) (sprite): Icon_2\n  UILabel(Clone): 1", premium);
        string produced = Shown(screen, 1);
        // 18 is 20 less the 2 diamonds asked.
        Assert.Contains("labelCoins: 18", StartTests.Window(produced, "GUIActionBar"));
        Assert.Contains("\"feedmill\" at (8,1)  [chickenfeed 29", produced);
    }

    [Fact]
    public void ARunningProductionFinishesAtOnceForADiamondAStartedMinute()
    {
        string screen = Player.Play(
            "tap Building_41(Clone)", "click GUIRingMenuRecipe.OnClick", "click GUIProduceWithPremium.OnClickProduce",
            "click GUIRingMenuRecipe.OnClick", "click GUIProduceWithPremium.OnClickProduce",
            "wait 870", "click GUIRingMenuProduction.OnClickFinishInstant", "show",
            "click GUIFinishImmediately.OnClickFinish", "show",
            "click GUIRingMenuProduction#1.OnClickFinishInstant", "click GUIFinishImmediately.OnClickFinishAll", "show");

        // 330 s left of each egg: 6 diamonds each, 12 for both.
        string asked = StartTests.Window(Shown(screen, 0), "GUIFinishImmediately");
        // 330 seconds are five full minutes and a sixth minute started, hence 6 diamonds per egg.
        Assert.Contains("labelDiamondAmount: 6\n  labelDiamondFinishAll: 12", asked);
        string one = Shown(screen, 1);
        // 12 is the 20 diamonds less one for each egg's missing feed (18), less 6 to finish the
        // first egg.
        Assert.Contains("labelCoins: 12", StartTests.Window(one, "GUIActionBar"));
        // The first egg is ready; the second still has 3xx seconds left, matched by 3\d\d.
        Assert.Matches(@"""chickencoop"" at \(8,5\)  animals=2 \(2 fat\)  \[egg ready\]  \[egg 3\d\ds\]", one);
        string all = Shown(screen, 2);
        // Finishing all then costs the second egg's 6, leaving 6.
        Assert.Contains("labelCoins: 6", StartTests.Window(all, "GUIActionBar"));
        Assert.Contains("\"chickencoop\" at (8,5)  animals=2 (2 fat)  [egg ready]  [egg ready]", all);
    }

    [Fact]
    public void WithTooFewDiamondsFinishingAndPayingMissingItemsAreRefused()
    {
        string screen = Player.Play(
            "tap Building_41(Clone)", "click GUIRingMenuRecipe.OnClick", "click GUIProduceWithPremium.OnClickProduce",
            "click GUIRingMenuRecipe.OnClick", "click GUIProduceWithPremium.OnClickProduce",
            "wait 120", "click GUIRingMenuProduction.OnClickFinishInstant", "click GUIFinishImmediately.OnClickFinish",
            "click GUIRingMenuProduction#1.OnClickFinishInstant", "click GUIFinishImmediately.OnClickFinish", "show",
            "click GUINotEnoughCurrency.Close", "click GUIRingMenuProduction.OnClickCollect",
            "click GUIRingMenuRecipe.OnClick", "click GUIProduceWithPremium.OnClickProduce", "show");

        // 18 diamonds finish the first egg (1080 s left); the second would cost 18 more.
        string finishRefused = Shown(screen, 0);
        Assert.Contains("labelCoins: 0", StartTests.Window(finishRefused, "GUIActionBar"));
        StartTests.Window(finishRefused, "GUINotEnoughCurrency");
        // The first egg is ready, and the second still counts down from 10xx seconds because its
        // finish was refused.
        Assert.Matches(@"\[egg ready\]  \[egg 10\d\ds\]", finishRefused);
        string premiumRefused = Shown(screen, 1);
        StartTests.Window(premiumRefused, "GUINotEnoughCurrency");
        // Exactly one coop line shows an egg near 1080 seconds: the ready egg was collected, and
        // the refused payment started no new order.
        Assert.Single(premiumRefused.Split('\n'), line => line.Contains("\"chickencoop\"") && line.Contains("[egg 10"));
        Assert.DoesNotContain("[egg ready]", premiumRefused);
    }

    [Fact]
    public void WithFinishAllSwitchedOnTheBuildingsQueueFinishesWithoutAsking()
    {
        string screen = Player.Play(
            "tap Building_41(Clone)", "click GUIRingMenuRecipe.OnClick", "click GUIProduceWithPremium.OnClickProduce",
            "click GUIRingMenuRecipe.OnClick", "click GUIProduceWithPremium.OnClickProduce",
            "click GUIRingMenuProduction.OnClickFinishInstant", "click GUIFinishImmediately.ToggleAllowInstantFinishAll",
            "click GUINoteInstantFinishAll.OnClickYes", "click GUIFinishImmediately.Close",
            "wait 870", "click GUIRingMenuProduction.OnClickFinishInstant", "show");

        // With finish-all allowed, OnClickFinishInstant finishes the whole queue without showing
        // the confirmation.
        Assert.DoesNotContain("[GUIFinishImmediately]", screen);
        // 6 is 18 less 6 for each of the two eggs with 330 seconds left.
        Assert.Contains("labelCoins: 6", StartTests.Window(screen, "GUIActionBar"));
        Assert.Contains("\"chickencoop\" at (8,5)  animals=2 (2 fat)  [egg ready]  [egg ready]", screen);
    }

    [Fact]
    public void AnAbortedProductionGivesItsGoodsBack()
    {
        string screen = Player.Play(
            "tap Building_30(Clone)", "click GUIRingMenuRecipe.OnClick", "wait 10",
            "click GUIRingMenuProduction.OnClickAbort", "show", "click GUICancelProduction.OnClickAbort",
            "tap Building_2(Clone)", "show");

        Assert.Contains("labelDescription: Stop making Chicken feed?", StartTests.Window(Shown(screen, 0), "GUICancelProduction"));
        string aborted = Shown(screen, 1);
        // The 2 wheat and 1 corn come back: 6 wheat and 4 corn, against 4 and 3 when the feed was
        // made.
        Assert.Contains("Icon_1\n  Text: 6\n  Icon (sprite): Icon_2\n  Text: 4", StartTests.Window(aborted, "GUIStorageMenu"));
        Assert.Contains("\"feedmill\" at (8,1)\n", aborted.Replace("\r", ""));
    }

    [Fact]
    public void AProductionWithLessThanFiveSecondsLeftIsNotAborted()
    {
        string screen = Player.Play(
            "tap Building_30(Clone)", "click GUIRingMenuRecipe.OnClick", "wait 288",
            "click GUIRingMenuProduction.OnClickAbort", "wait 8", "click GUICancelProduction.OnClickAbort",
            "wait 5", "show");

        // The abort was confirmed 288 + 8 = 296 seconds into the 300-second order, 4 seconds from
        // its end and so under five; the order ran on and is ready 5 seconds later.
        Assert.Contains("\"feedmill\" at (8,1)  [chickenfeed ready]", screen);
    }
}
