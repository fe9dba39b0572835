/*
 * Drives the anna-device farm through TavernTests.As and checks the newspaper's pages: rewards
 * collected only once, the weekly pony ranking and the payment page. Windows are read from chosen
 * shows with TavernTests.Shown and StartTests.Window.
 */
using Xunit;

/// <summary>The newspaper: pages with a reward each, collected once; the week's pony ride ranking; the payment page.</summary>
public class NewspaperTests
{
    [Fact]
    public void EachPagesRewardIsCollectedOnce()
    {
        string screen = TavernTests.As("anna-device",
            "show", "tap BuildingNewspaper", "show", "click GUINewspaper.OnClickCollect", "show",
            "click UINumberInput.OnClickBackwards", "click GUINewspaper.OnClickCollect", "show");

        // The newspaper building carries a badge before it is opened.
        Assert.Contains("BuildingNewspaper  BuildingNewspaper  (badge)", TavernTests.Shown(screen, 4));
        string first = StartTests.Window(TavernTests.Shown(screen, 3), "GUINewspaper");
        Assert.Contains("header01: [434343]Harvest festival[-]", first);
        // Pages count from 1: there is none before the first.
        Assert.Contains("buttonBackwards (button): disabled", first);
        Assert.Contains("labelRewardAmount: 100", first);
        // Collected, the paper turns to its next page.
        string second = TavernTests.Shown(screen, 2);
        // 8,100 is the 8,000 money plus the first page's reward of 100.
        Assert.Contains("labelMoney: 8,100", StartTests.Window(second, "GUIActionBar"));
        Assert.Contains("header01: [434343]Diamond days[-]", StartTests.Window(second, "GUINewspaper"));
        // After turning back and collecting again, the money stays at 8,100, so page one pays only
        // once.
        Assert.Contains("labelMoney: 8,100", StartTests.Window(TavernTests.Shown(screen), "GUIActionBar"));
    }

    [Fact]
    public void TheRankingPageRanksThisWeeksRidersAndThePaymentPageLeadsToThePayment()
    {
        // A ride is hurried with diamonds and paid at the board, which gives Anna her weekly
        // points before the newspaper opens; two steps forward reach the ranking page.
        string screen = TavernTests.As("anna-device",
            "tap BuildingPonyQuestboard", "click GUIPonyCustomerElement#1.OnClickActiveSlot", "click GUIPonyCustomer.OnClickStartRide",
            "click GUIChoosePonyElement.OnClickActiveSlot", "click GUIChoosePony.OnClickStartRide",
            "tap Building_262(Clone)", "click GUIRingMenuPonyProduction#1.OnClickFinishInstant", "click GUIPonyAccelerate.OnClickAccelerate",
            "tap BuildingPonyQuestboard", "wait 61",
            "tap BuildingNewspaper", "click UINumberInput.OnClickForward", "click UINumberInput.OnClickForward", "show",
            "click UINumberInput.OnClickBackwards", "click GUINewspaper.OnClickPayment", "show");

        // Ben leads with 40 points, Anna's 30 from the ride come second, and Clara is third.
        Assert.Contains("labelRank: 1\n  labelName: Ben\n  labelPoints: 40\n  labelRank: 2\n  labelName: Anna\n  labelPoints: 30\n  labelRank: 3\n  labelName: Clara",
            StartTests.Window(TavernTests.Shown(screen, 2), "GUINewspaper"));
        // One step back is the payment page, whose button opens the payment window on the
        // 50-diamond package.
        Assert.Contains("labelAmount: 50 Diamonds", StartTests.Window(TavernTests.Shown(screen), "GUIPayment"));
    }
}
